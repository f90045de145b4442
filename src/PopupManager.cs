/*
 * Opens each menu popup by forwarding to the popup component assigned to its field, with no state
 * of its own. The plain calls go straight to Show. The unlock calls share one popup, and the
 * multiplayer reward calls fill the chosen popup's PopupData with the reward type, rank and reward
 * text before showing it.
 */
using UnityEngine;

/// <summary>
/// Opens the menu popups. The popups are children of this object, so InAppSales.Check finds the
/// coin-pack sale popup among them.
/// </summary>
public class PopupManager : Singleton<PopupManager>
{
    public DailyBonusPopup dailyBonusPopup;
    public EnergyRefillPopup energyRefillPopup;
    public FreeCarPopup freeCarPopup;
    public LeavingCarSalePopup leavingCarSalePopup;
    public SimplePopup simplePopup;
    public UnlockItemCarPopup unlockItemCarPopup;
    public iCloudPopup iCloudPopup;
    public MpRewardPopup mpRewardCommonPopup;
    public MpRewardPopup mpRewardSpecialPopup;

    public void ShowDailyBonusPopup()
    {
        dailyBonusPopup.Show();
    }

    public void ShowEnergyRefillPopup()
    {
        energyRefillPopup.Show();
    }

    public void ShowFreeCarPopup()
    {
        freeCarPopup.Show();
    }

    public void ShowLeavingCarSalePopup()
    {
        leavingCarSalePopup.Show();
    }

    public void ShowSimplePopup(string title, string text, System.Action onOk)
    {
        simplePopup.Show(title, text, onOk);
    }

    public void ShowUnlockItemCarPopup(int carIndex, int blueprints)
    {
        // Skin index -1 makes UnlockItemCarPopup show the car's own sprite and unlock the car
        // rather than a skin, since it tests skinIndex < 0.
        unlockItemCarPopup.Show(carIndex, -1, blueprints);
    }

    public void ShowUnlockItemCarSkinPopup(int carIndex, int skinIndex, int blueprints)
    {
        unlockItemCarPopup.Show(carIndex, skinIndex, blueprints);
    }

    public void ShowiCloudPopup()
    {
        iCloudPopup.Show();
    }

    public void ShowMpRewardCommonPopup(int rank, string reward)
    {
        ShowMpRewardPopup(mpRewardCommonPopup, PopupType.MpRewardCommon, rank, reward);
    }

    public void ShowMpRewardSpecialPopup(int rank, string reward)
    {
        ShowMpRewardPopup(mpRewardSpecialPopup, PopupType.MpRewardSpecial, rank, reward);
    }

    /// <summary>
    /// Each league has its own popup, because both rewards can arrive in the same frame.
    /// </summary>
    void ShowMpRewardPopup(MpRewardPopup popup, PopupType popupType, int rank, string reward)
    {
        // A new PopupData replaces the one the popup held, so each show carries only this rank and
        // reward.
        popup.popupData = new PopupData { popupType = popupType, mpRank = rank, mpReward = reward };
        popup.Show();
    }
}
