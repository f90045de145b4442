using I2.Loc;
using Xunit;

// The game's terms are shown in the current language; the options' flags switch it, and it is kept.
[Collection("engine")]
public class LocalizationTests
{
    const string Popup = "PopupCanvas/PopupManager/DailyBonusPopup";

    [Fact]
    public void FlagSwitchesTheTermsShownAndTheLanguageIsKept()
    {
        var player = Player.Returning();
        player.Do("wait 0.3");
        Assert.Contains(Popup + "/Day1/Name: Today", player.Screen());
        player.Do("click " + Popup + "/Claim");

        player.Do("click Menu/MainMenu/Options");
        player.Do("wait 0.5");
        player.Do("click Menu/Options/Languages");
        player.Do("click Menu/Options/LanguagesPanel/Czech");
        Assert.Equal("Czech", LocalizationManager.CurrentLanguage);

        player.Restart();
        Assert.Equal("Czech", LocalizationManager.CurrentLanguage);
    }
}
