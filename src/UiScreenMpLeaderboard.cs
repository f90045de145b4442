/*
 * Runs the full multiplayer leaderboard screen, where the player moves between three leagues.
 * Activation picks a start league, loads it at once with fresh data and shows the panel without a
 * fade. Later league changes go through the fader: a button stores the target in
 * shouldSwitchToLeaderboard and hides the panel, and the fader's hiding-finished callback loads
 * that league and shows it again. selectedLeaderboard is the shared state: Update reads it for the
 * round timer, SelectFocusOnScreen uses it to pick a toggle, and the asynchronous player-count
 * callbacks compare against it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using WebAccount;
using Action = System.Action;

public class UiScreenMpLeaderboard : UiScreen
{
    /// <summary>
    /// Only Common and Special get a round timer and a notification icon on this screen; Legendary
    /// hides the timer and leaves both icons untouched.
    /// </summary>
    public enum LeaderboardType
    {
        Common,
        Special,
        Legendary,
    }

    public UiLeaderboardController leaderboardController;
    public UiTierRewardController tierRewardController;

    public Text timer;
    public Text leaderboardPeopleCount;

    public UiCanvasGroupFader leaderboardFader;

    public Toggle toggleCommon;
    public Toggle toggleSpecial;
    public Toggle toggleLegendary;
    public ToggleGroup toggleGroup;

    public GameObject nextButtonObject;

    public GameObject notificationIconCommon;
    public GameObject notificationIconSpecial;

    public Text leaderboardName;

    /// <summary>
    /// League shown first on activation. Other screens set it before switching here, as
    /// UiScreenMpMain.ExecuteButtonLeaderboardPanel does, but ScreenActivation overwrites it when
    /// the previous screen was MpAfter.
    /// </summary>
    public LeaderboardType startLeaderboardType { get; set; }

    /// <summary>
    /// League whose data is loaded. SwitchToLeaderboard assigns it only after it has started all
    /// loads, so during that call it still holds the previous league.
    /// </summary>
    private LeaderboardType selectedLeaderboard;
    /// <summary>
    /// Target league waiting for the fade-out to finish; only OnLeaderboardHidingFinished reads it.
    /// </summary>
    private LeaderboardType shouldSwitchToLeaderboard;

    protected override void ScreenActivation()
    {
        // On a return from MpAfter the saved flag is inverted and then picks the league, so visits
        // from there alternate. A flag of true becomes false and gives Special; on the next visit
        // false becomes true and gives Common. From any other screen the externally set start
        // league is kept.
        if (Singleton<UiManagerMenu>.Instance.PreviousScreen == UiManagerMenu.Screens.MpAfter)
        {
            // Switch leaderboards 
            Singleton<GameSettings>.Instance.data.shouldShowLeaderboardCommon = !Singleton<GameSettings>.Instance.data.shouldShowLeaderboardCommon;
            if (Singleton<GameSettings>.Instance.data.shouldShowLeaderboardCommon)
            {
                startLeaderboardType = LeaderboardType.Common;
            }
            else
            {
                startLeaderboardType = LeaderboardType.Special;
            }
        }

        // The callback is assigned on every activation, so the fader's hide completion always
        // leads into this screen's switch step.
        leaderboardFader.onHidingFinished = OnLeaderboardHidingFinished;

        // Rows left from an earlier visit are cleared before the start league loads.
        leaderboardController.ClearData();

        // All toggles are turned off first so that the single toggle set below ends up as the only
        // one on.
        toggleGroup.SetAllTogglesOff();
        // This is the only path that passes freshData true; the league buttons pass false through
        // OnLeaderboardHidingFinished.
        SwitchToLeaderboard(startLeaderboardType, true);
        leaderboardFader.Show(true);

        // If a toggle's change event is wired to an ExecuteButtonLeaderboard method, setting isOn
        // here does nothing, because selectedLeaderboard already equals that league. The icon is
        // lit for whichever of Common or Special is not shown.
        switch (startLeaderboardType)
        {
            case LeaderboardType.Common:
                toggleCommon.isOn = true;
                notificationIconCommon.SetActive(false);
                notificationIconSpecial.SetActive(true);
                break;

            case LeaderboardType.Special:
                toggleSpecial.isOn = true;
                notificationIconCommon.SetActive(true);
                notificationIconSpecial.SetActive(false);
                break;

            case LeaderboardType.Legendary:
                toggleLegendary.isOn = true;
                break;
        }

        // When the next button is hidden, SelectFocusOnScreen falls back to the toggle of the
        // current league.
        if (Singleton<UiManagerMenu>.Instance.IsPreviousScreenMpMain)
        {
            nextButtonObject.SetActive(false);
        }
        else
        {
            nextButtonObject.SetActive(true);
        }
    }

    protected override void ScreenDeactivation()
    {
        // Both stored progress values are reset to 0 on leaving, so the next activation does not
        // see them.
        leaderboardController.scrollRectSnap.Stop();

        Singleton<MultiplayerData>.Instance.leaderboardProgressCommon = 0;
        Singleton<MultiplayerData>.Instance.leaderboardProgressSpecial = 0;
    }

    /// <summary>
    /// Focus goes to the next button when the controller reports it as selectable. Otherwise it
    /// goes to the toggle of the selected league.
    /// </summary>
    public override void SelectFocusOnScreen()
    {
        if (Controller.isSelectable(nextButtonObject.GetComponent<Selectable>()))
        {
            Controller.selectedGameObject = nextButtonObject;
        }
        else
        {
            switch (selectedLeaderboard)
            {
                case LeaderboardType.Common:
                    Controller.selectedGameObject = toggleCommon.gameObject;
                    break;
                case LeaderboardType.Special:
                    Controller.selectedGameObject = toggleSpecial.gameObject;
                    break;
                case LeaderboardType.Legendary:
                    Controller.selectedGameObject = toggleLegendary.gameObject;
                    break;
            }
        }
    }

    /// <summary>
    /// Each frame the timer shows the time until the selected league's next round: nextRoundStarts
    /// minus the server's UTC now. For Legendary the text is not updated, and SwitchToLeaderboard
    /// hides the timer object.
    /// </summary>
    private void Update()
    {
        switch (selectedLeaderboard)
        {
            case LeaderboardType.Common:
                timer.text = Functions.GetTimeFormat(Singleton<MultiplayerData>.Instance.commonSettings.nextRoundStarts - WebAccount.WebAccount.ServerUtcNow());
                break;

            case LeaderboardType.Special:
                timer.text = Functions.GetTimeFormat(Singleton<MultiplayerData>.Instance.specialSettings.nextRoundStarts - WebAccount.WebAccount.ServerUtcNow());
                break;
        }

        // Input is blocked while the fader animates. While the menu manager is switching screens,
        // its own input state is left alone.
        if (Singleton<UiManagerMenu>.Instance.isSwitching == false)
        {
            Singleton<UiManagerMenu>.Instance.allowInputs = !leaderboardFader.isAnimating;
        }
    }

    #region PublicMethods

    /// <summary>
    /// Both properties only forward the leaderboard controller's state.
    /// </summary>
    public bool isLoadedLeaderboard
    {
        get { return leaderboardController.isLoaded; }
    }

    public int myRank
    {
        get { return leaderboardController.myRank; }
    }

    /// <summary>
    /// While a car sale is active, this goes to the car store and rebuilds the screen stack with
    /// MainMenu as its only entry. Otherwise it returns to MpMain.
    /// </summary>
    public void ExecuteNextButton()
    {
        Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click);

        if (Singleton<GameSettings>.Instance.CarPreferences.carSaleManager.IsActive)
        {
            Singleton<UiManagerMenu>.Instance.SwitchToScreen(UiManagerMenu.Screens.StoreCars, 0.3f);
            Singleton<UiManagerMenu>.Instance.ClearScreenStack(0.4f);
            Singleton<UiManagerMenu>.Instance.AddToScreenStack(UiManagerMenu.Screens.MainMenu, 0.4f);
        }
        else
        {
            Singleton<UiManagerMenu>.Instance.SwitchToScreen(UiManagerMenu.Screens.MpMain, 0.3f);
        }

        // An interstitial is requested only when coinsBought is 0 or less and the build
        // preferences enable interstitials.
        if (Singleton<GameSettings>.Instance.data.coinsBought <= 0 && Singleton<BuildPreferences>.Instance.showInterstitial == true)
        {
            Singleton<AdsController>.Instance.requestInterstitialSponsorPay();
        }
    }

    /// <summary>
    /// Stops scrolling, starts loading the rows, tier rewards, player count and localized name for
    /// the given league, then records the league as selected. Each count callback shows "N/A" on
    /// error and the formatted count otherwise.
    /// </summary>
    public void SwitchToLeaderboard(LeaderboardType type, bool freshData)
    {
        leaderboardController.scrollRectSnap.Stop();

        switch (type)
        {
            case LeaderboardType.Common:
                notificationIconCommon.SetActive(false);

                // Common and Special show the timer, which Update fills from their own settings.
                timer.gameObject.SetActive(true);
                leaderboardController.LoadLeaderboardCommon();
                // freshData is passed only to the tier rewards; the Legendary load takes no such
                // flag.
                tierRewardController.LoadCommon(freshData);
                // Example: the player picks Common, then chooses Special before the Common count
                // returns. selectedLeaderboard is Special by then, so the Common answer is
                // dropped.
                Operations.GetInstance().GetPlayerCountLeaderboardCommon((error, count) =>
                {
                    // A count that comes after another league was chosen is not shown.
                    if (selectedLeaderboard != type)
                    {
                        return;
                    }
                    if (error != null)
                    {
                        leaderboardPeopleCount.text = "N/A";
                    }
                    else
                    {
                        leaderboardPeopleCount.text = Functions.GetNumberFormat(count);
                    }
                });
                leaderboardName.text = I2.Loc.ScriptLocalization.Get("COMMON LEAGUE");

                break;

            case LeaderboardType.Special:
                notificationIconSpecial.SetActive(false);

                timer.gameObject.SetActive(true);
                leaderboardController.LoadLeaderboardSpecial();
                tierRewardController.LoadSpecial(freshData);
                Operations.GetInstance().GetPlayerCountLeaderboardSpecial((error, count) =>
                {
                    if (selectedLeaderboard != type)
                    {
                        return;
                    }
                    if (error != null)
                    {
                        leaderboardPeopleCount.text = "N/A";
                    }
                    else
                    {
                        leaderboardPeopleCount.text = Functions.GetNumberFormat(count);
                    }
                });

                leaderboardName.text = I2.Loc.ScriptLocalization.Get("SPECIAL LEAGUE");
                break;

            case LeaderboardType.Legendary:
                // Legendary has no round timer, so the object is hidden and Update skips it.
                timer.gameObject.SetActive(false);
                leaderboardController.LoadLeaderboardLegendary();
                tierRewardController.LoadLegendary();
                Operations.GetInstance().GetPlayerCountLeaderboardLegendary((error, count) =>
                {
                    if (selectedLeaderboard != type)
                    {
                        return;
                    }
                    if (error != null)
                    {
                        leaderboardPeopleCount.text = "N/A";
                    }
                    else
                    {
                        leaderboardPeopleCount.text = Functions.GetNumberFormat(count);
                    }
                });

                leaderboardName.text = I2.Loc.ScriptLocalization.Get("LEGENDARY LEAGUE");
                break;
        }

        // Assigned last, after every load for the league has been requested.
        selectedLeaderboard = type;
    }

    /// <summary>
    /// Each league button does nothing for the league already shown, so there is no sound and no
    /// fade. A second click before the fade-out ends overwrites the target, so only the last choice
    /// gets loaded.
    /// </summary>
    public void ExecuteButtonLeaderboardCommon()
    {
        if (selectedLeaderboard != LeaderboardType.Common)
        {
            Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click);

            shouldSwitchToLeaderboard = LeaderboardType.Common;
            leaderboardFader.Hide();   
        }
    }

    public void ExecuteButtonLeaderboardSpecial()
    {
        if (selectedLeaderboard != LeaderboardType.Special)
        {
            Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click);

            shouldSwitchToLeaderboard = LeaderboardType.Special;
            leaderboardFader.Hide();   
        }
    }

    public void ExecuteButtonLeaderboardLegendary()
    {
        if (selectedLeaderboard != LeaderboardType.Legendary)
        {
            Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click);

            shouldSwitchToLeaderboard = LeaderboardType.Legendary;
            leaderboardFader.Hide();
        }
    }

    /// <summary>
    /// The fader calls this when hiding ends, through the hook set in ScreenActivation. It loads
    /// the stored target without fresh data, then shows the panel again.
    /// </summary>
    public void OnLeaderboardHidingFinished()
    {
        SwitchToLeaderboard(shouldSwitchToLeaderboard, false);
        leaderboardFader.Show();
    }

    #endregion

    /// <summary>
    /// Opens MpAfter with its testMode flag set. Coming back from there flips the start league as
    /// described in ScreenActivation.
    /// </summary>
    public void ExecuteTestButtonAfter()
    {
        Singleton<UiManagerMenu>.Instance.uiScreenMpAfter.testMode = true;
        Singleton<UiManagerMenu>.Instance.SwitchToScreen(UiManagerMenu.Screens.MpAfter, 0.3f);
    }
}
