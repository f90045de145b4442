/*
 * The test builds its own scene with a UiQuickPopUp wired to a label and a CanvasGroup. It then
 * shows a message and steps the engine's clock to see the message appear and then vanish.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The quick popup shown over the multiplayer hub: the message shows, then fades out on the simulated clock.
[Collection("engine")]
public class QuickPopUpTests
{
    [Fact]
    public void MessageShowsThenFadesAfterItsDelay()
    {
        Engine.Reset();
        UiQuickPopUp popUp = null;
        Engine.RegisterScene("Test", () =>
        {
            var root = new GameObject("QuickPopUp");
            var label = new GameObject("Label");
            label.transform.SetParent(root.transform);
            popUp = root.AddComponent<UiQuickPopUp>()
                .Set("text", label.AddComponent<Text>())
                .Set("canvasGroup", root.AddComponent<CanvasGroup>());
        });
        Engine.LoadSceneNow("Test");
        // One frame lets the new components start before Show is called.
        Engine.Frames(1);

        popUp.Show("No connection");
        Engine.Wait(1f);
        Assert.Contains("QuickPopUp/Label: No connection", Commands.Screen());

        // After 2.1 s in all, the message is gone, so its fade ends between 1 s and 2.1 s after
        // Show.
        Engine.Wait(1.1f);
        Assert.DoesNotContain("No connection", Commands.Screen());
        Assert.Empty(Engine.Errors);
    }
}
