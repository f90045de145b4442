/*
 * On activation, finds the purchase controller and executor by scene object name and fills each
 * slot. A purchase puts up the menu's loading screen, which turns input off, before the purchase
 * goes to the controller.
 */
using Brarozo.InAppPurchase;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An in-app store screen: per product key, the store's price, the executor's reward and a buy
/// button wired to ExecuteButtonBuy(index). The arrays run in parallel.
/// </summary>
public abstract class UiScreenStore : UiScreen
{
    public string[] productKeys;
    public Text[] priceTexts;
    public Text[] rewardTexts;
    public Button[] buyButtons;

    protected override void ScreenActivation()
    {
        // Both objects must be active under exactly these names; otherwise GetComponent is called
        // on null.
        PurchaseController purchaseController = GameObject.Find("BrarozoInAppPurchaseController").GetComponent<PurchaseController>();
        PurchaseExecutor purchaseExecutor = GameObject.Find("BrarozoInAppPurchaseExecutor").GetComponent<PurchaseExecutor>();
        bool online = InternetConnectionStatus.IsInternetConnection() && InternetConnectionStatus.IsBrarozoServerOnline();

        for (int i = 0; i < productKeys.Length; i++)
        {
            Purchase purchase = purchaseController.GetPurchaseByID(productKeys[i]);
            PurchaseItem item = purchaseExecutor.GetPurchaseItemByID(productKeys[i]);
            // A product the controller does not return gets no price and a disabled button.
            priceTexts[i].text = purchase != null ? purchase.formattedPrice : string.Empty;
            rewardTexts[i].text = item != null ? Functions.GetCurrencyFormat(item.reward) : string.Empty;
            // Offline also disables the button; this is checked once per activation.
            buyButtons[i].interactable = purchase != null && online;
        }
    }

    protected override void ScreenDeactivation()
    {
    }

    public override void SelectFocusOnScreen()
    {
        if (buyButtons.Length > 0)
        {
            Controller.selectedGameObject = buyButtons[0].gameObject;
        }
    }

    public void ExecuteButtonBuy(int index)
    {
        Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click);

        PurchaseController purchaseController = GameObject.Find("BrarozoInAppPurchaseController").GetComponent<PurchaseController>();
        // Looked up again at click time. A product no longer found plays only the click sound.
        Purchase purchase = purchaseController.GetPurchaseByID(productKeys[index]);
        if (purchase != null)
        {
            // Shown before BuyPurchase, so input is already off while the purchase runs.
            Singleton<UiManagerMenu>.Instance.LoadingScreenVisibility = true;
            purchaseController.BuyPurchase(purchase);
        }
    }
}
