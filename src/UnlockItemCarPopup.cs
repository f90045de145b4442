using UnityEngine.UI;

/// <summary>
/// Confirms unlocking a car, or one of its skins, for blueprints. Unlocked, it can then be bought
/// for coins at its regular price. skinIndex -1 means the car itself.
/// </summary>
public class UnlockItemCarPopup : PopupTemplate
{
    public Image carImage;
    public Text blueprintsText;

    int carIndex;
    int skinIndex;
    int blueprints;

    public void Show(int carIndex, int skinIndex, int blueprints)
    {
        this.carIndex = carIndex;
        this.skinIndex = skinIndex;
        this.blueprints = blueprints;

        CarSettings car = GameSettings.Instance.CarPreferences.carSettings[carIndex];
        carImage.sprite = skinIndex < 0 ? car.uiSprite : car.skinSettings[skinIndex].uiSprite;
        blueprintsText.text = blueprints.ToString();
        Show();
    }

    public void ExecuteConfirm()
    {
        GameSettings gs = GameSettings.Instance;

        if (gs.UnlockForBlueprints(blueprints))
        {
            CarPreferences carPreferences = gs.CarPreferences;
            if (skinIndex < 0)
            {
                carPreferences.carSettings[carIndex].state = CarState.unlocked;
                carPreferences.CheckAndSetStates();
                // As after a purchase in the store: the cards show the new states at once.
                gs.data.carIconNotification.show = false;
            }
            else
            {
                carPreferences.carSettings[carIndex].skinSettings[skinIndex].state = SkinState.unlocked;
            }

            gs.SaveAll();
            Singleton<UiManagerMenu>.Instance.uiScreenStoreCars.UpdateVisual();
            MusicManager.Instance.PlayOneShotSound(MusicManager.SoundType.Buy);
        }
        else
        {
            MusicManager.Instance.PlayOneShotSound(MusicManager.SoundType.NoCoins);
        }

        Hide();
    }

    public void ExecuteCancel()
    {
        Hide();
        MusicManager.Instance.PlayOneShotSound(MusicManager.SoundType.Click);
    }
}
