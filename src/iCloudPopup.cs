using UnityEngine.UI;

/// <summary>
/// Keeps the save in the phone's cloud, or replaces the save on this phone with the one kept there.
/// </summary>
public class iCloudPopup : PopupTemplate
{
    const string CLOUD_KEY = "savedata";

    public Button loadButton;

    public override void Show()
    {
        base.Show();

        loadButton.interactable = CloudKeyValueStore.GetString(CLOUD_KEY) != string.Empty;
    }

    public void ExecuteSave()
    {
        GameSettings gs = GameSettings.Instance;
        // SaveAll first copies the preferences into data, so the cloud gets the whole save.
        gs.SaveAll();
        CloudKeyValueStore.SetString(CLOUD_KEY, Serializer.SerializeObject<SaveData>(gs.data));

        Hide();
        MusicManager.Instance.PlayOneShotSound(MusicManager.SoundType.Click);
    }

    public void ExecuteLoad()
    {
        string save = CloudKeyValueStore.GetString(CLOUD_KEY);
        if (save != string.Empty)
        {
            GameSettings gs = GameSettings.Instance;
            gs.LoadAllWithData(save);
            gs.SaveAll();

            UiManagerMenu menu = Singleton<UiManagerMenu>.Instance;
            menu.uiMainBar.UpdateCoins(false, false);
            menu.uiMainBar.UpdateBlueprints(false, false);
            menu.uiMainBar.UpdateBattery();
            // The options screen shows the old toggles, so the menu starts again from its main screen.
            menu.SwitchToScreen(UiManagerMenu.Screens.MainMenu);
        }

        Hide();
        MusicManager.Instance.PlayOneShotSound(MusicManager.SoundType.Click);
    }

    public void ExecuteClose()
    {
        Hide();
        MusicManager.Instance.PlayOneShotSound(MusicManager.SoundType.Click);
    }
}
