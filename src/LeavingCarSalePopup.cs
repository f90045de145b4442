/*
 * Asks whether to leave a car sale: ExecuteYes rejects the offer through carSaleManager and
 * returns to the lobby, while ExecuteNo only closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeavingCarSalePopup : PopupTemplate
{
    GameSettings gs;

    public override void Show()
    {
        base.Show();

        gs = GameSettings.Instance;
    }

    public void ExecuteYes()
    {
        GameSettings.Instance.CarPreferences.carSaleManager.RejectOffer();

        UiManagerMenu.Instance.SwitchToScreen(UiManagerMenu.Screens.Lobby);

        Hide();

        MusicManager.Instance.PlayOneShotSound(MusicManager.SoundType.Click, 0, 0);
    }

    public void ExecuteNo()
    {
        Hide();

        MusicManager.Instance.PlayOneShotSound(MusicManager.SoundType.Click, 0, 0);
    }
}
