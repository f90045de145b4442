/*
 * Drives the main menu screen. Its button handlers play a click sound and switch screens or open
 * popups through shared singletons. Activation and deactivation need no setup, and focus starts on
 * the single-player button.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiScreenMainMenu : UiScreen
{
    public Button mpButton;
    public Button singleplayerButton;

    protected override void ScreenActivation()
    {

    }

    protected override void ScreenDeactivation()
    {

    }

    public override void SelectFocusOnScreen()
    {
        // Gives initial focus to the single-player button.
        Controller.selectedGameObject = singleplayerButton.gameObject;
    }

    /*
        BUTTONS
    */

    public void ExecuteButtonPlay()
    {
        Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click, 0f, 0f);

        // Play goes to the lobby screen, not straight into a level.
        Singleton<UiManagerMenu>.Instance.SwitchToScreen(UiManagerMenu.Screens.Lobby, 0.3f); 
    }

    public void ExecuteButtonStore()
    {
        Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click, 0f, 0f);

        Singleton<UiManagerMenu>.Instance.SwitchToScreen(UiManagerMenu.Screens.StoreCars, 0.3f);
    }

    public void ExecuteButtonOptions()
    {
        Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click, 0f, 0f);

        Singleton<UiManagerMenu>.Instance.SwitchToScreen(UiManagerMenu.Screens.Options, 0.3f);
    }

    public void ExecuteButtonLeaderboard()
    {
        // Opens the leaderboard before the click sound plays.
        Singleton<SocialManager>.Instance.ShowLeaderboard();
        Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click, 0f, 0f);
    }

    public void ExecuteButtonDailyBonus()
    {
        // justLooking is set before SetVisualData and the popup, so the daily bonus popup opens in
        // viewing mode.
        Singleton<DailyBonusPreferences>.Instance.justLooking = true;
        Singleton<DailyBonusPreferences>.Instance.SetVisualData();
        Singleton<PopupManager>.Instance.ShowDailyBonusPopup();
        Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click, 0f, 0f);
    }

    /// <summary>
    /// Runs the same connection, server and version checks as the lobby banner handler. Here the
    /// click sound plays first, before the checks.
    /// </summary>
    public void ExecuteMPButton()
    {
        Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click, 0f, 0f);
        OnlineSettings onlineSettings = FindObjectOfType<OnlineSettings>();
        if (InternetConnectionStatus.IsInternetConnection() && InternetConnectionStatus.IsBrarozoServerOnline())
        {
            // A version above 5 shows a popup linking to the store page instead of opening the
            // multiplayer screen.
            if (onlineSettings.mpVersionAndroid > 5)
            {
                Singleton<PopupManager>.Instance.ShowSimplePopup(
                    I2.Loc.ScriptLocalization.Get("MP VERSION POPUP TITLE"),
                    I2.Loc.ScriptLocalization.Get("MP VERSION POPUP DESC"),
                    delegate
                    {
                        Application.OpenURL("market://details?id=com.brarozo.artdrive");
                    }
                    );
            }
            else
            {
                Singleton<UiManagerMenu>.Instance.SwitchToScreen(UiManagerMenu.Screens.MpMain, 0.3f);
            }
        }
        else
        {
            Singleton<UiManagerMenu>.Instance.quickPopUpWifiWarning.Show(I2.Loc.ScriptLocalization.Get("NO INTERNET"), 1.5f);
        }
    }

    public void ExecuteButtonWebaccountDebug()
    {
        // Toggles a static flag, so each press flips the web account GUI between shown and hidden.
        WebAccount.Operations.WebAccount.showGui = !WebAccount.Operations.WebAccount.showGui;
    }
}
