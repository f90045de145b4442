/*
 * Drives the first start's overscan set-up with pad commands and reads the result from the canvas
 * scalers, the canvas camera's viewport, OverscanManager and the save. One test applies a size and
 * checks that a restart keeps it; the other checks the size's bounds and that closing restores
 * full size.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The "Overscan" scene sizes the TV safe area with the pad; apply keeps it, close drops it.
[Collection("engine")]
public class OverscanTests
{
    static SaveData Data { get { return Player.Find<GameSettings>().data; } }

    /// <summary>
    /// The popup canvas's reference resolution, which the set-up scales as the safe area changes.
    /// </summary>
    static Vector2 PopupCanvasResolution()
    {
        return GameObject.Find("PopupCanvas").GetComponent<CanvasScaler>().referenceResolution;
    }

    [Fact]
    public void PadSizesTheScreenAndApplyKeepsItAcrossARestart()
    {
        var player = Player.FirstStart();
        player.Do("pad left");
        player.Do("pad left");
        player.Do("pad down");
        // Two lefts take the width from 1 to 0.9 and one down takes the height to 0.95. The
        // reference width stays 1600, the height becomes 960 / 0.95, and the viewport is centred,
        // so x = (1 − 0.9) / 2 = 0.05.
        Assert.Equal(1600f, PopupCanvasResolution().x, 1);
        Assert.Equal(960f / 0.95f, PopupCanvasResolution().y, 1);
        var view = GameObject.Find("PopupCanvas/CanvasCamera").GetComponent<Camera>().rect;
        Assert.Equal(0.05f, view.x, 3);
        Assert.Equal(0.9f, view.width, 3);

        player.Do("pad submit");
        Assert.True(Data.overscanShowed);
        Assert.Equal(0.9f, Data.overscanPercentWidth, 3);
        Assert.Equal(0.95f, Data.overscanPercentHeight, 3);

        // The tutorial's camera and canvas take the size; once shown, a start goes on past the set-up and the
        // menu is sized too.
        player.Do("wait 1");
        Assert.Equal(0.9f, GameObject.Find("City/Main Camera").GetComponent<Camera>().rect.width, 3);
        Assert.Equal(1600f, GameObject.Find("Canvas").GetComponent<CanvasScaler>().referenceResolution.x, 1);
        // Set before the restart, so the quit writes it and the next start goes to the menu.
        Data.tutorial.state = GameSettings.TutorialState.Done;
        player.Restart();
        Assert.DoesNotContain("[Overscan]", player.Screen());
        Assert.Equal(0.9f, Player.Find<OverscanManager>().percentWidth, 3);
        Assert.Equal(1600f, GameObject.Find("Menu").GetComponent<CanvasScaler>().referenceResolution.x, 1);
    }

    [Fact]
    public void CloseDropsTheChangeAndTheSizeStaysWithinItsBounds()
    {
        var player = Player.FirstStart();
        player.Do("pad right");
        player.Do("pad up");
        // At full size, right and up change nothing, so 1 is the upper bound.
        Assert.Equal(1f, Player.Find<OverscanManager>().percentWidth);
        Assert.Equal(1f, Player.Find<OverscanManager>().percentHeight);
        // At 0.05 a press, as the first test shows, fifteen lefts would reach 0.25, so landing
        // between 0.4 and 0.45 shows a lower bound.
        for (int i = 0; i < 15; i++) player.Do("pad left");
        Assert.InRange(Player.Find<OverscanManager>().percentWidth, 0.4f, 0.45f);

        player.Do("click Canvas/Close");
        Assert.True(Data.overscanShowed);
        Assert.Equal(1f, Player.Find<OverscanManager>().percentWidth);
        Assert.Equal(1f, Data.overscanPercentWidth);
    }
}
