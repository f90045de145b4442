/*
 * Options screen that copies saved settings into toggles on activation and writes each toggle back
 * to GameSettings data when it changes. It also switches between a language list and credits
 * through animator triggers, moving controller focus to match. Other buttons open the iCloud
 * popup, load the overscan screen, or start a support mail prefilled with device details.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using SystemInfo = UnityEngine.SystemInfo;

public class UiScreenOptions : UiScreen
{
    public Toggle toggleSound;
    public Toggle toggleMusic;
    public Toggle toggleZoomSize;
    public Toggle toggleEnablePopupNotifs;

    public GameObject iCloudButton;

    public Animator languageCreditsAnimatior;
    public CanvasGroup canvasFlags;

    public Button backButton;
    public Button overscanButton;

    public GameObject mailObject;

    protected override void ScreenActivation()
    {
        toggleSound.isOn = Singleton<GameSettings>.Instance.data.options.sound;
        toggleMusic.isOn = Singleton<GameSettings>.Instance.data.options.music;
        toggleZoomSize.isOn = Singleton<GameSettings>.Instance.data.options.zoomSize;
        // If the toggles' change events call the handlers below, they only write back the values
        // just read.
        toggleEnablePopupNotifs.isOn = Singleton<GameSettings>.Instance.data.notificationsEnabled;

		// The overscan button is visible only while the overscan manager is enabled.
		overscanButton.gameObject.SetActive(Singleton<OverscanManager>.Instance.isEnabled);

        mailObject.SetActive(Singleton<BuildPreferences>.Instance.showOptionMail);

        iCloudButton.SetActive(true);
    }

    protected override void ScreenDeactivation()
    {
    }

    public override void SelectFocusOnScreen()
    {
        Controller.selectedGameObject = backButton.gameObject;
    }

    public void OnToggleValueChangedSound()
    {
        Singleton<GameSettings>.Instance.data.options.sound = toggleSound.isOn;
    }

    public void OnToggleValueChangedMusic()
    {
        Singleton<GameSettings>.Instance.data.options.music = toggleMusic.isOn;
    }

    public void OnToggleValueChangedZoomSize()
    {
        Singleton<GameSettings>.Instance.data.options.zoomSize = toggleZoomSize.isOn;
    }

    /// <summary>
    /// Turning notifications off also clears local notifications. Turning them on schedules nothing
    /// here.
    /// </summary>
    public void OnToggleValueChangedNotifs()
    {
        Singleton<GameSettings>.Instance.data.notificationsEnabled = toggleEnablePopupNotifs.isOn;
        if (toggleEnablePopupNotifs.isOn == false)
        {
            Notifications.ClearLocalNotifications();
        }
    }

    public void ExecuteButtonMenu()
    {
        Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click);
        Singleton<UiManagerMenu>.Instance.SwitchToScreen(UiManagerMenu.Screens.MainMenu, 0.3f);
    }

    public void ExecuteButtoniCloud()
    {
        Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click);
        Singleton<PopupManager>.Instance.ShowiCloudPopup();
    }

    public void ExecuteButtonOverscan()
    {
        Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click);
        Singleton<UiLoader>.Instance.LoadOverscan();
    }

    /// <summary>
    /// The flags stop taking clicks while the credits are shown, and focus returns to the back
    /// button.
    /// </summary>
    public void ShowCredits()
    {
        languageCreditsAnimatior.SetTrigger("ShowCredits");
        canvasFlags.blocksRaycasts = false;
        SelectFocusOnScreen();
    }

    /// <summary>
    /// Focus goes to the button whose language equals the current one, or to the first entry if
    /// none matches, so setLanguage must not be empty.
    /// </summary>
    public void ShowLanguages()
    {
        languageCreditsAnimatior.SetTrigger("ShowLanguages");
        canvasFlags.blocksRaycasts = true;
        bool isSelected = false;
        for(int i = 0; i < setLanguage.Length; i++)
        {
            if(LocalizationManager.CurrentLanguage.Equals(setLanguage[i]._Language))
            {
                Controller.selectedGameObject = setLanguage[i].gameObject;
                isSelected = true;
                break;
            }
        }
        if(!isSelected)
        {
            Controller.selectedGameObject = setLanguage[0].gameObject;
        }
    }

    /// <summary>
    /// Language buttons scanned by ShowLanguages; their _Language is compared with the current
    /// language.
    /// </summary>
    public SetLanguage[] setLanguage;

	/// <summary>
	/// Device name, model and OS text are escaped with Uri.EscapeDataString before going into the
	/// mailto body, so spaces and commas stay valid in the link.
	/// </summary>
	public void ExecuteButtonMail()
	{
		Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click);

		string deviceInfo = SystemInfo.deviceName + ", model: " + SystemInfo.deviceModel;
		string OSInfo = SystemInfo.operatingSystem;

		Application.OpenURL(string.Format("mailto:support@help.example?subject=Splash%20Cars%20Feedback&body=%0ADevice:{0}%20iOS:{1}", System.Uri.EscapeDataString(deviceInfo), System.Uri.EscapeDataString(OSInfo)));
	}
}
