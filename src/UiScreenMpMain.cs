/*
 * Drives the multiplayer hub screen: car selection, nickname editing, a switch between a mini
 * leaderboard and a news panel, sale and battery banners, and reactions to lost connections.
 * Activation registers the screen as a connection listener, fills the UI from settings, shows
 * pending disconnect messages once and starts in the leaderboard view. Deactivation unregisters it
 * and deactivates the selector, news and tips. Update refreshes the round timers and the sale
 * countdown each frame, restores menu input once both faders stop, and decides which banner is
 * shown. Switching views blocks input until Update sees both fades finished.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using WebAccount;
using Action = System.Action;

public class UiScreenMpMain : UiScreen, InternetConnectionStatus.Listener
{
    public UiLeaderboardControllerMini leaderboardController;

    public UiCanvasGroupFader leaderboardsFader;
    public UiCanvasGroupFader newsFader;

    public UiCarSelector uiCarSelector;

    public GameObject everyplayObject;
    public Text everyplayOnOffText;
    public Image everyplayeBackground;
    public Color everyplayeColorOn;
    public Color everyplayeColorOff;

    public UiQuickPopUp uiQuickPopUp;

    public UiQuickPopUp uiQuickPopUpWifiWarning;

    public InputField nameInputField;
    public GameObject nickNameNotification;
    public Text peopleOnline;

    public UiNews uiNews;
    public UiTips tips;

    public ToggleGroup toggleGroup;
    public Toggle toggleLeaderboards;
    public Toggle toggleNews;

    public GameObject inApp1SaleBanner;
    public Text inApp1SaleTime;

    public GameObject bestDealBanner;

    public GameObject singleplayerBanner;
    public Text singleplayerBannerText;
    public Animator singleplayerAnimator;
    public Button playButton;

    /// <summary>
    /// Tracks whether the sale banner is shown, so Update toggles it only when the condition
    /// changes and not on every frame.
    /// </summary>
    private bool inApp1SaleBannerActive;
    /// <summary>
    /// Set true the first time Update shows the battery banner, and reset only on activation;
    /// Update never hides that banner.
    /// </summary>
    private bool isSingleplayerBannerActive;
    /// <summary>
    /// Seconds until the next animation trigger: the first fires after 2 seconds, then one every 8
    /// seconds. It is not reset on activation, so a later visit continues from whatever time
    /// remains.
    /// </summary>
    private float singleplayerBannerAnimDelay = 2.0f;

    /// <summary>
    /// False while a leaderboard or news fade runs. Update sets it back to true and re-allows menu
    /// input once neither fader animates.
    /// </summary>
    private bool isRaycastAllowed = true;

    private bool isNewsVisible;

    /// <summary>
    /// Clears the local player's network custom properties once, when the component starts.
    /// </summary>
    private void Start()
    {
        PhotonController.ClearPlayerCustomProperties();
    }

    private void Update()
    {
        // Timers are written only after the multiplayer settings have loaded, because
        // nextRoundStarts comes from them.
        if (Singleton<MultiplayerData>.Instance.multiplayerSettingsLoaded == true)
        {
            leaderboardController.panelCommon.timeText.text = Functions.GetTimeFormat(Singleton<MultiplayerData>.Instance.commonSettings.nextRoundStarts - WebAccount.WebAccount.ServerUtcNow());
            leaderboardController.panelSpecial.timeText.text = Functions.GetTimeFormat(Singleton<MultiplayerData>.Instance.specialSettings.nextRoundStarts - WebAccount.WebAccount.ServerUtcNow());
        }

        // Example: the player switches to news, both faders start, and input is blocked. On the
        // first frame where neither fader animates, input is allowed again.
        if (isRaycastAllowed == false && leaderboardsFader.isAnimating == false && newsFader.isAnimating == false)
        {
            isRaycastAllowed = true;
            Singleton<UiManagerMenu>.Instance.allowInputs = true;
        }

        var inAppSales = Singleton<InAppSales>.Instance;

        if (inAppSales.IsInApp1Available)
        {
            // Each part is shown with two digits. TimeSpan.Hours excludes whole days, so 1 day 2 h
            // 3 min 4 s shows as 02:03:04.
            inApp1SaleTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}",
                inAppSales.InApp1RemainingTime.Hours,
                inAppSales.InApp1RemainingTime.Minutes,
                inAppSales.InApp1RemainingTime.Seconds);
        }

        // The sale banner is shown while the sale is available and the multiplayer-banner flag is
        // off, and hidden when either stops holding. Showing it also hides the best-deal and
        // battery banners. Focus is reselected after each change.
        if (inAppSales.IsInApp1Available && false == Singleton<GameSettings>.Instance.data.shouldShowMultiplayerBanner && false == inApp1SaleBannerActive)
        {
            inApp1SaleBannerActive = true;
            inApp1SaleBanner.SetActive(true);
            bestDealBanner.SetActive(false);
            singleplayerBanner.SetActive(false);
            SelectFocusOnScreen();
        }
        else if (false == inAppSales.IsInApp1Available || Singleton<GameSettings>.Instance.data.shouldShowMultiplayerBanner)
        {
            if (inApp1SaleBannerActive)
            {
                inApp1SaleBannerActive = false;
                inApp1SaleBanner.SetActive(false);
                SelectFocusOnScreen();
            }
        }

        // The battery banner appears once no sale banner is shown and the battery, cut to int, has
        // reached its maximum. Example: battery 5.7 with maxBattery 5 compares 5 >= 5 and shows "5
        // / 5".
        if (inApp1SaleBannerActive == false &&
            (int)Singleton<GameSettings>.Instance.data.battery >= (int)Singleton<GameSettings>.Instance.data.maxBattery &&
            isSingleplayerBannerActive == false)
        {
            isSingleplayerBannerActive = true;
            bestDealBanner.SetActive(false);
            singleplayerBanner.SetActive(true);
            singleplayerBannerText.text = string.Format("{0} / {1}",
                (int)Singleton<GameSettings>.Instance.data.battery, (int)Singleton<GameSettings>.Instance.data.maxBattery);
            SelectFocusOnScreen();
        }

        if (isSingleplayerBannerActive)
        {
            // Counts down by frame time and triggers the animation each time the delay reaches 0.
            singleplayerBannerAnimDelay -= Time.deltaTime;
            if (singleplayerBannerAnimDelay <= 0.0f)
            {
                singleplayerBannerAnimDelay = 8.0f;
                singleplayerAnimator.SetTrigger("Anim");
            }
        }
    }

    protected override void ScreenActivation()
    {
        // Paired with UnregisterListener in ScreenDeactivation, so the connection callbacks below
        // reach this screen only while it is active.
        InternetConnectionStatus.RegisterListener(this);

        uiCarSelector.InitAsSelector(Singleton<GameSettings>.Instance.CarPreferences.selectedCarIndex);

        // The toggle is shown only if the build enables it. Its label and colour follow the saved
        // flag, the same way as in ExecuteButtonEveryplay.
        if (Singleton<BuildPreferences>.Instance.everyplay == true)
        {
            everyplayObject.SetActive(true);
            if (Singleton<GameSettings>.Instance.data.isEveryplayEnabled == false)
            {
                everyplayOnOffText.text = ScriptLocalization.Get("OFF");
                everyplayeBackground.color = everyplayeColorOff;
            }
            else
            {
                everyplayOnOffText.text = ScriptLocalization.Get("ON");
                everyplayeBackground.color = everyplayeColorOn;
            }
        }
        else
        {
            everyplayObject.SetActive(false);
        }

        // The online count is the value already held in MultiplayerData at activation; Update does
        // not refresh it.
        peopleOnline.text = Functions.GetNumberFormat(Singleton<MultiplayerData>.Instance.onlinePlayerCount);
        // The stored nickname fills the field, decides the notification icon and becomes the
        // network player name.
        nameInputField.text = LoginInfo.getInstance().GetPlayerNickname();
        SetNicknameNotification(nameInputField.text);
        PhotonNetwork.playerName = nameInputField.text;

        uiQuickPopUp.Hide();
        uiQuickPopUpWifiWarning.Hide();

        // Pending disconnect flags are shown and cleared before ResetMultiplayerData runs.
        CheckDisconnectionFlags();
        Singleton<MultiplayerData>.Instance.ResetMultiplayerData();
        leaderboardController.ClearLeaderboards();
        leaderboardController.LoadLeaderboardCommon();
        leaderboardController.LoadLeaderboardSpecial();
        // The screen always starts in the leaderboard view, although news and tips are activated
        // here as well.
        leaderboardsFader.Show(true);
        newsFader.Hide(true);
        isNewsVisible = false;
        uiNews.Activate();
        tips.Activate();

        toggleGroup.SetAllTogglesOff();
        toggleLeaderboards.isOn = true;

        // Runs after the field holds the stored nickname, since it inspects that text.
        TryAutoSetNickname();

        Singleton<InAppSales>.Instance.Check();
        bestDealBanner.SetActive(false);
        singleplayerBanner.SetActive(false);
        // Best deal appears only after the first sale has finished and more than 3 games have been
        // played since then, so from the 4th game on. Update hides it again when the sale or
        // battery banner appears.
        if (Singleton<InAppSales>.Instance.IsInApp1SaleFinished && Singleton<GameSettings>.Instance.data.gameCountAfterInApp1Sale > 3)
        {
            bestDealBanner.SetActive(true);
        }
        // Lets Update show the battery banner again on this visit if the battery is full.
        isSingleplayerBannerActive = false;

        Singleton<RateAppManager>.Instance.Check();

        Singleton<MultiplayerData>.Instance.LoadPlayersWithCrown();
    }

    protected override void ScreenDeactivation()
    {
        InternetConnectionStatus.UnregisterListener(this);

        uiCarSelector.Deactivate();
        uiNews.Deactivate();
        tips.Deactivate();
    }

    public override void SelectFocusOnScreen()
    {
        Controller.selectedGameObject = playButton.gameObject;
    }

    /// <summary>
    /// Each flag produces its message once and is then cleared. A lost or failed connection uses
    /// the wifi popup, for 3 and 5 seconds; full servers use the general popup for 5 seconds.
    /// </summary>
    private void CheckDisconnectionFlags()
    {
        if (Singleton<MultiplayerData>.Instance.wasDisconnected)
        {
            Singleton<MultiplayerData>.Instance.wasDisconnected = false;

            uiQuickPopUpWifiWarning.Show(string.Format("<color=red>{0}</color>", ScriptLocalization.Get("CONNECTION LOST")), 3.0f);
        }

        if (Singleton<MultiplayerData>.Instance.cannotConnect)
        {
            Singleton<MultiplayerData>.Instance.cannotConnect = false;

            uiQuickPopUpWifiWarning.Show(string.Format("<color=red>{0}</color>", ScriptLocalization.Get("CANNOT CONNECT")), 5.0f);
        }

        if (Singleton<MultiplayerData>.Instance.maxCcuReached)
        {
            Singleton<MultiplayerData>.Instance.maxCcuReached = false;

            uiQuickPopUp.Show(string.Format("<color=red>{0}</color>", ScriptLocalization.Get("SERVERS ARE FULL")), 5.0f);
        }
    }

    #region PublicMethods

    /// <summary>
    /// Logs a screen event, then hands over to the loader for the multiplayer lobby.
    /// </summary>
    public void ExecuteMPButton()
    {
        Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click);
        GAController.Instance.logScreenEvent("LobbyMP");
        Singleton<UiLoader>.Instance.LoadMpLobby();
    }

    /// <summary>
    /// Flips the saved flag and updates the label and colour with the same rule used on activation.
    /// </summary>
    public void ExecuteButtonEveryplay()
    {
        Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click);
        Singleton<GameSettings>.Instance.data.isEveryplayEnabled = !Singleton<GameSettings>.Instance.data.isEveryplayEnabled;
        if (Singleton<GameSettings>.Instance.data.isEveryplayEnabled == false)
        {
            everyplayOnOffText.text = ScriptLocalization.Get("OFF");
            everyplayeBackground.color = everyplayeColorOff;
        }
        else
        {
            everyplayOnOffText.text = ScriptLocalization.Get("ON");
            everyplayeBackground.color = everyplayeColorOn;
        }
    }

    /// <summary>
    /// Stops for good once isGCNicknameAutoSet is true. A nickname whose first two characters are
    /// not SC in any case marks it done at once; a name shorter than 2 is compared whole, so "S"
    /// does not match. A nickname starting with SC is replaced by GetGameCenterNickname when that
    /// is ready and not empty. Otherwise the flag stays false and the attempt repeats on the next
    /// activation.
    /// </summary>
    private void TryAutoSetNickname()
    {
        if (Singleton<GameSettings>.Instance.data.isGCNicknameAutoSet == false)
        {
            var subname = nameInputField.text.Length >= 2 ? nameInputField.text.Substring(0, 2) : nameInputField.text;
            if (subname.ToUpper() == "SC")
            {
                if (LoginInfo.getInstance().IsGameCenterPrepared() == true)
                {
                    var gcName = LoginInfo.getInstance().GetGameCenterNickname();
                    if (gcName.Length > 0)
                    {
                        nameInputField.text = gcName;
                        OnNameInputEndEdit();
                        Singleton<GameSettings>.Instance.data.isGCNicknameAutoSet = true;
                    }
                }
            }
            else
            {
                Singleton<GameSettings>.Instance.data.isGCNicknameAutoSet = true;
            }
        }
    }

    /// <summary>
    /// A change is sent only when the field differs from the stored nickname. For every result, the
    /// callback sets the field back from GetPlayerNickname and sets isNicknameChanged, which hides
    /// the notification even after a rejected name. The network player name is updated only on ok.
    /// </summary>
    public void OnNameInputEndEdit()
    {
        if (LoginInfo.getInstance().GetPlayerNickname() != nameInputField.text)
        {
            Operations.GetInstance().ChangeNickname(nameInputField.text, (e, result) =>
            {
                switch (result)
                {
                    case Operations.ChangeNicknameResult.ok:
                        uiQuickPopUp.Show("NICKNAME SUCCESSFULLY CHANGED", 1.5f);
                        PhotonNetwork.playerName = nameInputField.text;
                        break;

                    case Operations.ChangeNicknameResult.error:
                        uiQuickPopUp.Show("ERROR!\n\nCHARACTERS NOT ALLOWED", 1.5f);
                        break;

                    case Operations.ChangeNicknameResult.duplicate_nickname:
                        uiQuickPopUp.Show("ERROR!\n\nNICKNAME ALREADY TAKEN", 1.5f);
                        break;

                    case Operations.ChangeNicknameResult.wrong_nickname:
                        uiQuickPopUp.Show("ERROR!\n\nCHARACTERS NOT ALLOWED", 1.5f);
                        break;
                }
                nameInputField.text = LoginInfo.getInstance().GetPlayerNickname();
                Singleton<GameSettings>.Instance.data.isNicknameChanged = true;
                SetNicknameNotification(nameInputField.text);
            });
        }
    }

    /// <summary>
    /// Acts only while news is shown. It swaps the faders, reloads both mini leaderboards,
    /// deactivates news and tips, and blocks input until Update sees both fades done.
    /// </summary>
    public void ExecuteToggleButtonLeaderboards()
    {
        Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click);
        if (isNewsVisible)
        {
            leaderboardsFader.Show();
            newsFader.Hide();

            leaderboardController.ClearLeaderboards();
            leaderboardController.LoadLeaderboardCommon();
            leaderboardController.LoadLeaderboardSpecial();

            isRaycastAllowed = false;
            Singleton<UiManagerMenu>.Instance.allowInputs = false;
            uiNews.Deactivate();
            tips.Deactivate();
            isNewsVisible = false;
        }
    }

    /// <summary>
    /// The counterpart of the leaderboards toggle: it acts only while leaderboards are shown, and
    /// blocks input in the same way until the fades end.
    /// </summary>
    public void ExecuteToggleButtonNews()
    {
        Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click);
        if (isNewsVisible == false)
        {
            leaderboardsFader.Hide();
            newsFader.Show();
            uiNews.Show();

            isRaycastAllowed = false;
            Singleton<UiManagerMenu>.Instance.allowInputs = false;
            uiNews.Activate();
            tips.Activate();
            isNewsVisible = true;
        }
    }

    /// <summary>
    /// startCommon picks Common or Special; Legendary cannot be the start league from here. The
    /// start type is set before the switch because ScreenActivation on that screen reads it.
    /// </summary>
    public void ExecuteButtonLeaderboardPanel(bool startCommon)
    {
        Singleton<UiManagerMenu>.Instance.uiScreenMpLeaderboard.startLeaderboardType =
        startCommon ? UiScreenMpLeaderboard.LeaderboardType.Common : UiScreenMpLeaderboard.LeaderboardType.Special;
        Singleton<UiManagerMenu>.Instance.SwitchToScreen(UiManagerMenu.Screens.MpLeaderboard, 0.3f);
        Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click);
    }

    /// <summary>
    /// The sale popup and the best-deal banner both lead to the coin store.
    /// </summary>
    public void ExecuteButtonInApp1SalePopUp()
    {
        Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click);
        Singleton<UiManagerMenu>.Instance.SwitchToScreen(UiManagerMenu.Screens.StoreCoins, 0.3f);
    }

    public void ExecuteButtonBestDealBanner()
    {
        Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click);
        Singleton<UiManagerMenu>.Instance.SwitchToScreen(UiManagerMenu.Screens.StoreCoins, 0.3f);
    }

    public void ExecuteButtonSingleplayer()
    {
        Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click);
        Singleton<UiManagerMenu>.Instance.SwitchToScreen(UiManagerMenu.Screens.Lobby, 0.3f);
    }

    /// <summary>
    /// The icon shows only when the nickname was never changed and its first two characters are SC
    /// in any case. A null nickname leaves the icon as it is, and names shorter than 2 hide it.
    /// </summary>
    public void SetNicknameNotification(string nick)
    {
        if (nick != null)
        {
            if (!Singleton<GameSettings>.Instance.data.isNicknameChanged && nick.Length >= 2)
            {
                var subname = nick.Substring(0, 2);
                if (subname.ToUpper() == "SC")
                {
                    nickNameNotification.SetActive(true);
                }
                else
                {
                    nickNameNotification.SetActive(false);
                }
            }
            else
            {
                nickNameNotification.SetActive(false);
            }
        }
    }
    #endregion

    #region InternetConnectionStatus.Listener

    /// <summary>
    /// Only a change from online to offline sends the player to MainMenu with a warning; any other
    /// change does nothing.
    /// </summary>
    public void BrarozoServerOnlineChanged(bool oldBrarozoServerOnline, bool newBrarozoServerOnline)
    {
        if (oldBrarozoServerOnline && false == newBrarozoServerOnline)
        {
            Singleton<UiManagerMenu>.Instance.SwitchToScreen(UiManagerMenu.Screens.MainMenu, 0.3f);
            Singleton<UiManagerMenu>.Instance.quickPopUpWifiWarning.Show(ScriptLocalization.Get("NO INTERNET"), 1.5f);
        }
    }

    public void InternetConnectionChanged(bool oldInternetConnection, bool newInternetConnection)
    {
        if (oldInternetConnection && false == newInternetConnection)
        {
            Singleton<UiManagerMenu>.Instance.SwitchToScreen(UiManagerMenu.Screens.MainMenu, 0.3f);
            Singleton<UiManagerMenu>.Instance.quickPopUpWifiWarning.Show(ScriptLocalization.Get("NO INTERNET"), 1.5f);
        }
    }

    /// <summary>
    /// Reachability changes have no effect on this screen.
    /// </summary>
    public void InternetReachabilityChanged(NetworkReachability oldInternetReachability, NetworkReachability newInternetReachability)
    {

    }

    #endregion
}
