/*
 * Drives the lobby screen, where the player picks a car and level and starts a run.
 * ScreenActivation rebuilds the state each time the screen opens: car selector, achievement badge,
 * the old-levels hint, and whether the multiplayer banner or the best-deal object is shown. Update
 * then runs every frame to tick the sale countdown, swap the sale object in or out, pulse the
 * banner and fill in the online count. The button handlers spend battery and load a level, or move
 * to other screens. The shared flag shouldShowMultiplayerBanner ties the activation logic to the
 * per-frame sale logic.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UiScreenLobby : UiScreen
{
    // Battery
    public GameObject decreaseBattery;

    public Button playButton;

    public UiCarSelector uiCarSelector;
    public UiLevelScrollController uiLevelScrollController;

    // ACHIEVEMENT
    public Text achievementMeters;
    public Text achievementReward;
    public GameObject achievementNotificationIcon;
    public Text achievementNotificationNumber;
    public Animation achievementAnimation;
    public GameObject achievementCompleted;

    public GameObject tryOldLevels;
    public UiRewards uiRewards;

    public GameObject inApp1SaleObject;
    public Text inApp1SaleTime;

    public GameObject bestDealObject;

    // MULTIPLAYER BANNER
    public GameObject multiplayerBannerObject;
    public Animator multiplayerBannerAnimator;
    public Text multiplayerBannerOnline;

    /// <summary>
    /// Seconds left before a tap may stop the rewards warning animation. It starts at -1, so taps
    /// count at once until ExecuteButtonTryOldLevels sets it to 2.
    /// </summary>
    private float delay = -1;

    /// <summary>
    /// Mirrors whether inApp1SaleObject is shown, so Update changes it and moves focus only when
    /// the state flips, not every frame.
    /// </summary>
    private bool inApp1SaleObjectActive = false;

    /// <summary>
    /// Countdown in seconds to the next banner animation trigger. Update resets it to 8 each time
    /// it fires.
    /// </summary>
    private float multiplayerBannerAnimDelay = 8f;
    private bool isMultiplayerBannerActive = false;

    protected override void ScreenActivation()
    {
        // Car states are checked before UpdateVisual builds the selector from the selected car
        // index.
        Singleton<GameSettings>.Instance.CarPreferences.CheckAndSetStates();

        UpdateVisual();

        // The online count is cleared here so Update fills it in again once per opening of the
        // screen.
        multiplayerBannerOnline.text = string.Empty;

        Singleton<RateAppManager>.Instance.Check();

        // ACHIEVEMENT
        uiLevelScrollController.Activate();
        {
            int achievementsNotClaimedCount = Singleton<AchievementsPreferences>.Instance.GetNotClaimedCount();

            // Any unclaimed achievement shows the badge icon.
            if (achievementsNotClaimedCount > 0)
            {
                achievementNotificationIcon.SetActive(true);
            }
            else
            {
                achievementNotificationIcon.SetActive(false);
            }

            // The animation plays only with two or more unclaimed achievements. With one or none
            // the scale is set back to 1, so the icon does not keep a scale left by an earlier
            // run.
            if (achievementsNotClaimedCount > 1)
            {
                achievementAnimation.Play();
            }
            else
            {
                achievementAnimation.transform.localScale = new Vector3(1, 1, 1);
            }

            AchievementSettings achievementInProgress = Singleton<AchievementsPreferences>.Instance.AchievementInProgress();
            if (achievementInProgress != null)
            {
                achievementMeters.text = Functions.GetMetersFormat(achievementInProgress.unlockMeters);
                achievementReward.text = achievementInProgress.GetRewardString();
            }

            // With every achievement done, the completed marker replaces the meters and reward
            // texts. The else branch hides the marker but does not show those texts again.
            if (Singleton<AchievementsPreferences>.Instance.IsAllAchievementCompleted())
            {
                achievementCompleted.SetActive(true);
                achievementMeters.gameObject.SetActive(false);
                achievementReward.gameObject.SetActive(false);
            }
            else
            {
                achievementCompleted.SetActive(false);
            }
        }

        // TRY OLD LEVELS
        {
            // The loop below scans levels from index 0 and stops at the first index at or above
            // selectedLevelIndex. It shows the hint if any earlier level still has a reward not
            // yet given. For example, with selectedLevelIndex 3 it checks levels 0 to 2 and stops
            // at the first reward found with isRewarded false.
            tryOldLevels.SetActive(false);
            bool isWarningOn = false;
            if (Singleton<GameSettings>.Instance.data.showTryOldLevels)
            {
                for (int i = 0; i < Singleton<GameSettings>.Instance.LevelPreferences.levelSettingsCount; i++)
                {
                    if (i < Singleton<GameSettings>.Instance.LevelPreferences.selectedLevelIndex && !isWarningOn)
                    {
                        for (int j = 0; j < Singleton<GameSettings>.Instance.LevelPreferences.levelSettings[i].rewards.Length; j++)
                        {
                            if (!Singleton<GameSettings>.Instance.LevelPreferences.levelSettings[i].rewards[j].isRewarded)
                            {
                                tryOldLevels.SetActive(true);
                                isWarningOn = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        Singleton<InAppSales>.Instance.Check();

        bestDealObject.SetActive(false);

        // MULTIPLAYER BANNER
        multiplayerBannerObject.SetActive(false);

        isMultiplayerBannerActive = false;

        // The flag flips on every activation, so the banner and the best-deal object take turns
        // from one lobby opening to the next.
        Singleton<GameSettings>.Instance.data.shouldShowMultiplayerBanner = !Singleton<GameSettings>.Instance.data.shouldShowMultiplayerBanner;

        // The flag is forced off until the level at index 4 has unlockingAnimation set and there
        // have been at least two app sessions.
        if (!Singleton<GameSettings>.Instance.LevelPreferences.levelSettings[4].unlockingAnimation || Singleton<GameSettings>.Instance.data.appSessionCount < 2)
        {
            Singleton<GameSettings>.Instance.data.shouldShowMultiplayerBanner = false;
        }

        // Once the first sale has ended and more than 3 games have been played since, the screen
        // shows either the banner or the best deal, per the flag. Otherwise the banner shows
        // whenever the index-4 and session conditions hold, whatever the flag's value.
        if (Singleton<InAppSales>.Instance.IsInApp1SaleFinished && Singleton<GameSettings>.Instance.data.gameCountAfterInApp1Sale > 3)
        {
            if (Singleton<GameSettings>.Instance.data.shouldShowMultiplayerBanner)
            {
                multiplayerBannerObject.SetActive(true);
                isMultiplayerBannerActive = true;
            }
            else
            {
                bestDealObject.SetActive(true);
            }
        }
        else if (Singleton<GameSettings>.Instance.LevelPreferences.levelSettings[4].unlockingAnimation && Singleton<GameSettings>.Instance.data.appSessionCount >= 2)
        {
            multiplayerBannerObject.SetActive(true);
            isMultiplayerBannerActive = true;
        }

        // showedFreeCarLevel10 is set before the popup, so the free-car popup appears on one
        // activation only.
        if (Singleton<GameSettings>.Instance.data.gotFreeCarLevel10 && !Singleton<GameSettings>.Instance.data.showedFreeCarLevel10)
        {
            Singleton<GameSettings>.Instance.data.showedFreeCarLevel10 = true;
            Singleton<PopupManager>.Instance.ShowFreeCarPopup();
        }
    }

    protected override void ScreenDeactivation()
    {
        uiCarSelector.Deactivate();
        // The play button is made interactable again when the screen is left.
        playButton.interactable = true;
        uiLevelScrollController.Deactivate();
    }

    public override void SelectFocusOnScreen()
    {
        Controller.selectedGameObject = playButton.gameObject;
    }

    void Update()
    {
        if (delay > 0)
        {
            delay -= Time.deltaTime;
        }

        // A touch or a mouse release stops the rewards warning animation and resets its scale, but
        // only once the delay has run out.
        if ((Input.touchCount > 0 || Input.GetMouseButtonUp(0)))
        {
            if (delay <= 0)
            {
                if (uiRewards.warningAnimation.isPlaying)
                {
                    uiRewards.warningAnimation.Stop();
                    uiRewards.warningAnimation.transform.localScale = new Vector3(1, 1, 1);
                }
            }
        }

        InAppSales inAppSales = Singleton<InAppSales>.Instance;

        if (inAppSales.IsInApp1Available)
        {
            // Shows the remaining sale time as hours, minutes and seconds with two digits each.
            // For example, 1 h 5 min 9 s gives 01:05:09. TimeSpan.Hours runs 0 to 23, so whole
            // days are not shown.
            inApp1SaleTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", inAppSales.InApp1RemainingTime.Hours, inAppSales.InApp1RemainingTime.Minutes, inAppSales.InApp1RemainingTime.Seconds);
        }

        // The sale object shows only when the sale is available and the banner flag is off.
        // Showing it also hides the banner and stops its animation timer.
        if (inAppSales.IsInApp1Available && !Singleton<GameSettings>.Instance.data.shouldShowMultiplayerBanner && !inApp1SaleObjectActive)
        {
            inApp1SaleObjectActive = true;
            inApp1SaleObject.SetActive(true);

            multiplayerBannerObject.SetActive(false);
            isMultiplayerBannerActive = false;

            SelectFocusOnScreen();
        }
        else if (!inAppSales.IsInApp1Available || Singleton<GameSettings>.Instance.data.shouldShowMultiplayerBanner)
        {
            if (inApp1SaleObjectActive)
            {
                inApp1SaleObjectActive = false;
                inApp1SaleObject.SetActive(false);
                SelectFocusOnScreen();
            }
        }

        // While the banner is active it fires the "Anim" trigger every 8 seconds.
        if (isMultiplayerBannerActive)
        {
            multiplayerBannerAnimDelay -= Time.deltaTime;
            if (multiplayerBannerAnimDelay <= 0)
            {
                multiplayerBannerAnimDelay = 8;
                multiplayerBannerAnimator.SetTrigger("Anim");
            }
        }

        if (Singleton<MultiplayerData>.Instance.multiplayerSettingsLoaded)
        {
            // The count is written once, after the multiplayer settings load and the count is
            // nonzero. The empty-text check stops it being reformatted every frame.
            if (Singleton<MultiplayerData>.Instance.onlinePlayerCount != 0 && multiplayerBannerOnline.text == string.Empty)
            {
                multiplayerBannerOnline.text = string.Format(I2.Loc.ScriptLocalization.Get("ONLINE NUMBER"), Functions.GetNumberFormat(Singleton<MultiplayerData>.Instance.onlinePlayerCount));
            }
        }
    }

    public void UpdateVisual()
    {
        // Builds the car selector around the currently selected car. The other arguments are
        // passed as fixed values.
        uiCarSelector.InitAsSelector(Singleton<GameSettings>.Instance.CarPreferences.selectedCarIndex, -2, string.Empty, 0);
    }

    /*
        BUTTONS
    */

    public void ExecuteButtonPlay()
    {
        // Battery is cast to int before the check, so a fractional value such as 0.7 counts as 0
        // and opens the refill popup, unless batteries are unlimited.
        if (((int)Singleton<GameSettings>.Instance.data.battery > 0 || Singleton<GameSettings>.Instance.UnlimitedBatteries))
        {
            Singleton<GameSettings>.Instance.UseBattery();
            Singleton<UiManagerMenu>.Instance.uiMainBar.UpdateBattery();
            if (!Singleton<GameSettings>.Instance.UnlimitedBatteries)
            {
                decreaseBattery.SetActive(true);
            }

            // Menu input is turned off so nothing else can be triggered while IE_Play waits before
            // loading.
            Singleton<UiManagerMenu>.Instance.allowInputs = false;

            Singleton<MusicManager>.Instance.AdjustVolume(Singleton<MusicManager>.Instance.defaultGameplayMusicVolume, 1.5f);
            Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click, 0f, 0f);
            StartCoroutine(IE_Play());
        }
        else
        {
            Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.NoBatts, 0f, 0f);
            Singleton<PopupManager>.Instance.ShowEnergyRefillPopup();
        }
    }

    /// <summary>
    /// Waits 0.5 s with unlimited batteries, or 1.5 s when the battery-decrease object was shown,
    /// and then loads the level.
    /// </summary>
    IEnumerator IE_Play()
    {
        if (Singleton<GameSettings>.Instance.UnlimitedBatteries)
        {
            yield return new WaitForSeconds(0.5f);
        }
        else
        {
            yield return new WaitForSeconds(1.5f);
        }

        Singleton<UiLoader>.Instance.LoadLevel();
    }

    public void ExecuteButtonFreeBattery()
    {
        // Fills the battery to its maximum and refreshes the main bar display.
        Singleton<GameSettings>.Instance.data.battery = Singleton<GameSettings>.Instance.data.maxBattery;
        Singleton<UiManagerMenu>.Instance.uiMainBar.UpdateBattery();
    }

    public void ExecuteButtonAchievements()
    {
        Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click, 0f, 0f);

        Singleton<UiManagerMenu>.Instance.SwitchToScreen(UiManagerMenu.Screens.Achievements, 0.3f);
    }

    public void ExecuteButtonTryOldLevels()
    {
        tryOldLevels.SetActive(false);
        bool isWarningOn = false;
        // Uses the same scan as the activation hint. It centres the scroll on the first earlier
        // level with a reward not yet given, clears the notification and plays the warning. It
        // also sets delay to 2 s, so taps in Update do not stop the warning at once.
        for (int i = 0; i < Singleton<GameSettings>.Instance.LevelPreferences.levelSettingsCount; i++)
        {
            if (i < Singleton<GameSettings>.Instance.LevelPreferences.selectedLevelIndex && !isWarningOn)
            {
                for (int j = 0; j < Singleton<GameSettings>.Instance.LevelPreferences.levelSettings[i].rewards.Length; j++)
                {
                    if (!Singleton<GameSettings>.Instance.LevelPreferences.levelSettings[i].rewards[j].isRewarded)
                    {
                        uiLevelScrollController.scrollRectCenter.CenterOn(i, 13f);
                        tryOldLevels.SetActive(false);
                        Singleton<GameSettings>.Instance.ResetTryOldLevelsNotification();

                        uiRewards.warningAnimation.Play();
                        delay = 2f;

                        isWarningOn = true;
                        SelectFocusOnScreen();
                        break;
                    }
                }
            }
            else
            {
                break;
            }
        }
    }

    public void ExecuteButtonInApp1SalePopUp()
    {
        Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click, 0f, 0f);

        Singleton<UiManagerMenu>.Instance.SwitchToScreen(UiManagerMenu.Screens.StoreCoins, 0.3f);
    }

    public void ExecuteButtonMultiplayerBanner()
    {
        // The connection and server checks run first. The version above 5 then decides between a
        // popup linking to the store page and the multiplayer screen. With no connection, a short
        // wifi warning shows for 1.5.
        OnlineSettings onlineSettings = FindObjectOfType<OnlineSettings>();
        if (InternetConnectionStatus.IsInternetConnection() && InternetConnectionStatus.IsBrarozoServerOnline())
        {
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

        // The click sound plays last, after whichever branch ran.
        Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click, 0f, 0f);
    }
}
