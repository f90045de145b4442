/*
 * Shows a timed sale of one in-app product: the regular price against the sale price, the sale's
 * coin reward and a countdown from InAppSales. Update closes the popup once the sale is no longer
 * available. As a connection-status listener, it swaps the buy button for a no-internet notice
 * whenever the server, the connection or the purchase controller is not ready. Hide is overridden
 * so every close path also unregisters the listener.
 */
using Brarozo.InAppPurchase;
using UnityEngine;
using UnityEngine.UI;

public class InApp1SalePopUp : PopupTemplate, InternetConnectionStatus.Listener
{
	public Text coinReward;
	public Text time;
	public Text oldPrice;
	public Text newPrice;
	public GameObject noInternetObject;
	public GameObject buyButtonObject;

	/// <summary>
	/// Regular product id, used only for the old price; inApp1SaleKey is the id actually bought and
	/// whose reward is shown.
	/// </summary>
	public string inApp1Key;

	public string inApp1SaleKey;

	PurchaseController purchaseController;
	GameSettings gs;

	bool isInApp1SaleContentActive = true;

	public override void Show()
	{
		base.Show();

		gs = GameSettings.Instance;
		purchaseController = GameObject.Find("BrarozoInAppPurchaseController").GetComponent<PurchaseController>();

		// call internetConnectionStatus for statuscallback
		InternetConnectionStatus.RegisterListener(this);

		// Prices are filled only once the controller has loaded, and the sale price only when the
		// regular product also exists.
		if (purchaseController.IsLoaded)
		{
			var inApp1Purchase = purchaseController.GetPurchaseByID(inApp1Key);
			if(inApp1Purchase != null)
			{
				oldPrice.text = inApp1Purchase.formattedPrice;
				var inApp1SalePurchase = purchaseController.GetPurchaseByID(inApp1SaleKey);
				if(inApp1SalePurchase != null)
				{
					newPrice.text = string.Format(I2.Loc.ScriptLocalization.Get("NOW PRICE"), inApp1SalePurchase.formattedPrice);
				}
			}
		}

		this.LoadPurchases();
		this.SetStateNoInternet();
	}

	void Update()
	{
		 var sales = InAppSales.Instance;

		 if (sales.IsInApp1Available)
		 {
			// Each of hours, minutes and seconds is padded to two digits, e.g. 1 h 5 min 9 s reads
			// 01:05:09.
			time.text = string.Format("{0:D2}:{1:D2}:{2:D2}", sales.InApp1RemainingTime.Hours, sales.InApp1RemainingTime.Minutes, sales.InApp1RemainingTime.Seconds);
		 }

		if(!sales.IsInApp1Available && isInApp1SaleContentActive)
		{
			// overlay content is no longer active hide it
			this.Hide();
		}
	}

	public override void Hide()
	{
		base.Hide();
		InternetConnectionStatus.UnregisterListener(this);
	}

	void LoadPurchases()
	{
		// The reward text comes from the executor's item definition for the sale id, not from the
		// store listing.
		var purchaseExecutor = GameObject.Find("BrarozoInAppPurchaseExecutor").GetComponent<PurchaseExecutor>();

		var itemPurchase = purchaseExecutor.GetPurchaseItemByID(inApp1SaleKey);
		if (itemPurchase != null)
		{
			coinReward.text = Functions.GetCurrencyFormat(itemPurchase.reward);
		}
	}

    public void BrarozoServerOnlineChanged(bool oldBrarozoServerOnline, bool newBrarozoServerOnline)
    {
        this.SetStateNoInternet();
    }

    public void InternetConnectionChanged(bool oldInternetConnection, bool newInternetConnection)
    {
        this.SetStateNoInternet();
    }

    public void InternetReachabilityChanged(NetworkReachability oldInternetReachability, NetworkReachability newInternetReachability)
    {
        // Do nothing   
    }

    public void ExecuteButtonInApp()
	{
		if (purchaseController != null)
		{
			var inApp1Purchase = purchaseController.GetPurchaseByID(inApp1SaleKey);
			if (inApp1Purchase != null)
			{
				// The loading screen is raised before the store flow starts; the popup hides
				// whether or not the product was found.
				UiManagerMenu.Instance.LoadingScreenVisibility = true;
				purchaseController.BuyPurchase(inApp1Purchase);
			}
		}
		
		this.Hide();
	}

    public void SetStateNoInternet()
    {
        // set State
        bool noInternet = !InternetConnectionStatus.IsBrarozoServerOnline() || !InternetConnectionStatus.IsInternetConnection() || this.purchaseController == null || !this.purchaseController.IsLoaded;
        this.noInternetObject.SetActive(noInternet);
        this.buyButtonObject.SetActive(!noInternet);

        // set focus if internet reconnect
        if (!noInternet)
        {

            // load the prices for the in app purchase button
            this.LoadPurchases();

            // no internet message is hidden. take focus
            Controller.selectedGameObject = this.startFocus;
        }
        else
        {
            // Offline nothing is focused, since the buy button is hidden.
            Controller.selectedGameObject = null;
        }
    }
}
