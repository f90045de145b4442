/*
 * Offers three ways to refill energy: one battery for coins, a rewarded video, and an in-app
 * purchase priced by the purchase controller. The coin price comes from a table indexed by how
 * many batteries were already bought. Show finds the controller, registers as a connection-status
 * listener and calls SetStateNoInternet. The listener callbacks call SetStateNoInternet again
 * whenever server or internet status changes, toggling the no-internet notice, the in-app button
 * and the video button. The listener is removed on disable and before the coin and video paths
 * close the popup. ExecuteMultiplayer closes the popup and routes to the multiplayer screen when
 * online.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Brarozo.InAppPurchase;
using UnityEngine;
using UnityEngine.UI;

public class EnergyRefillPopup : PopupTemplate, InternetConnectionStatus.Listener
{
	public Text priceText;

	public Text priceInAppText;

	public Text totalCoinsText;

	public Text batteryAmountText;

	public Text batteryAmountTextFree;

	public Button buyButtonCoins;

	public Button buyButton;

	public Button watchVideoButton;

	public GameObject noInternetObject;

	/// <summary>
	/// Product id looked up in the purchase controller both for the price label and for the
	/// purchase itself.
	/// </summary>
	public string chargeAllBatteryInAppKey = string.Empty;

	private GameSettings gs;

	private PurchaseController purchaseController;

	/// <summary>
	/// Guards against starting a second red-flash coroutine while one is still fading.
	/// </summary>
	private bool textAnimRunning;

	public override void Show()
	{
		// Must be resolved before SetStateNoInternet and LoadPurchases run, since both read it;
		// the object is looked up by name.
		purchaseController = GameObject.Find("BrarozoInAppPurchaseController").GetComponent<PurchaseController>();
		InternetConnectionStatus.RegisterListener(this);

		base.Show();
		gs = GameSettings.Instance;

		// Read from batteryPrices at GetBatteriesBought(), the same lookup ExecuteBuyForCoins
		// charges, so label and charge agree.
		priceText.text = gs.batteryPrices[gs.GetBatteriesBought()].ToString();
		totalCoinsText.text = ((int) gs.data.coins).ToString();

		// Reads as the localized label, a newline and "1 / max", with maxBattery truncated to int,
		// e.g. "1 / 5".
		batteryAmountText.text = I2.Loc.ScriptLocalization.Get("CHARGE ONE BATTERY") + "\n1 / " + (int)GameSettings.Instance.data.maxBattery;
		batteryAmountTextFree.text = I2.Loc.ScriptLocalization.Get("FREE BATTERY") + "\n1 / " + (int)GameSettings.Instance.data.maxBattery;

        LoadPurchases();
        // Preliminary state only; SetStateNoInternet below overrides it and also requires a
        // connection.
        if (AdsController.Instance.rewardedVideosReady)
		{
			watchVideoButton.interactable = true;
		}
		else
		{
			watchVideoButton.interactable = false;
		}

		SetStateNoInternet();
	}

	public void ExecuteBuyForCoins()
	{
		int price = gs.batteryPrices[gs.GetBatteriesBought()];

		// BuyForPrice reports whether the coins sufficed. On success the listener is dropped
		// before Hide, one battery is added, data.batteriesBought rises and everything is saved.
		if (gs.BuyForPrice(price))
		{
			InternetConnectionStatus.UnregisterListener(this);
			gs.AddBattery(1, false);
			gs.data.batteriesBought++;
			gs.SaveAll();
			Hide();

			MusicManager.Instance.PlayOneShotSound(MusicManager.SoundType.BuyBatts, 0, 0);
		}
		else
		{
			MusicManager.Instance.PlayOneShotSound(MusicManager.SoundType.NoCoins, 0, 0);
			if (!textAnimRunning)
			{
				StartCoroutine(AnimateCoinsText());
				textAnimRunning = true;
			}
		}
	}

	public void ExecuteMultiplayer()
	{
		Hide();
		OnlineSettings onlineSettings = FindObjectOfType<OnlineSettings>();

		if (InternetConnectionStatus.IsInternetConnection() && InternetConnectionStatus.IsBrarozoServerOnline())
		{
			// A multiplayer version value above 5 shows a popup whose action opens the store page
			// instead of entering multiplayer.
			if (onlineSettings.mpVersionAndroid > 5)
			{
				PopupManager.Instance.ShowSimplePopup(I2.Loc.ScriptLocalization.Get("MP VERSION POPUP TITLE"), I2.Loc.ScriptLocalization.Get("MP VERSION POPUP DESC"), delegate
			    {
			        Application.OpenURL("market://details?id=com.brarozo.artdrive");
			    });
			}
			else
			{
				UiManagerMenu.Instance.SwitchToScreen(UiManagerMenu.Screens.MpMain, 0.3f);
			}
		}
		else
		{
			UiManagerMenu.Instance.quickPopUpWifiWarning.Show(I2.Loc.ScriptLocalization.Get("NO INTERNET"), 1.5f);
		}

		MusicManager.Instance.PlayOneShotSound(MusicManager.SoundType.Click, 0, 0);
	}

	void LoadPurchases()
	{
        // Does nothing until the controller exists and has loaded, or when the product id is
        // unknown, which leaves the previous price text.
        if (purchaseController != null && purchaseController.IsLoaded)
        {
			var chargeAllBatteryInAppPurchase = purchaseController.GetPurchaseByID(chargeAllBatteryInAppKey);
			if(chargeAllBatteryInAppPurchase != null)
			{
				priceInAppText.text = chargeAllBatteryInAppPurchase.formattedPrice;


                // setting buy button state
                bool noInternet = !InternetConnectionStatus.IsBrarozoServerOnline() || !InternetConnectionStatus.IsInternetConnection();
                buyButton.enabled = !noInternet && (this.purchaseController != null && this.purchaseController.IsLoaded);
				// The notice appears whenever the in-app button is disabled, whether from
				// connection loss or an unloaded store.
				noInternetObject.SetActive(!buyButton.enabled);
			}
        }
	}

	void OnDisable()
	{
		InternetConnectionStatus.UnregisterListener(this);
	}

	public void ExecuteBuyForVideo()
	{
		InternetConnectionStatus.UnregisterListener(this);
		AdsController.Instance.callVideo();
		Hide();
	}

	public void ExecuteButtonForInApp()
	{
        if (purchaseController != null && purchaseController.IsLoaded)
        {
			var chargeAllBatteryInAppPurchase = purchaseController.GetPurchaseByID(chargeAllBatteryInAppKey);

			if (chargeAllBatteryInAppPurchase != null)
			{
				// The popup closes only if the product was found; otherwise the press has no
				// effect.
				purchaseController.BuyPurchase(chargeAllBatteryInAppPurchase);
                Hide();
			}
		}	
	}

	IEnumerator AnimateCoinsText()
	{
		var progress = 0f;
		priceText.color = Color.red;
		totalCoinsText.color = Color.red;
		while(true)
		{
			// progress rises by five per second, so the red-to-black fade lasts about 0.2 s; at 60
			// fps that is roughly twelve steps of 0.083.
			priceText.color = Color.Lerp(Color.red, Color.black, progress);
			totalCoinsText.color = Color.Lerp(Color.red, Color.black, progress);
			progress += Time.deltaTime * 5;
			if (progress >= 1)
			{
				textAnimRunning = false;
				priceText.color = Color.black;
				totalCoinsText.color = Color.black;
				break;
			}

			yield return new WaitForSeconds(Time.deltaTime);
		}
	}

    public void BrarozoServerOnlineChanged(bool oldBrarozoServerOnline, bool newBrarozoServerOnline)
    {
        SetStateNoInternet();
    }

    public void InternetConnectionChanged(bool oldInternetConnection, bool newInternetConnection)
    {
        SetStateNoInternet();
    }

    /// <summary>
    /// Required by the listener interface; reachability changes leave the popup as it is.
    /// </summary>
    public void InternetReachabilityChanged(NetworkReachability oldInternetReachability, NetworkReachability newInternetReachability)
    {
        // Do nothing   
    }

    public void SetStateNoInternet()
	{
        bool noInternet = !InternetConnectionStatus.IsBrarozoServerOnline() || !InternetConnectionStatus.IsInternetConnection();

        // is no internet
        noInternetObject.SetActive(noInternet);

		// set state for InAppPurchase
        buyButton.enabled = !noInternet && (this.purchaseController != null && this.purchaseController.IsLoaded);

		// set state for InAppVideo
        watchVideoButton.interactable = AdsController.Instance.rewardedVideosReady && !noInternet;

		// set focus if internet reconnect
		if (!noInternet)
		{
			// load the prices for the in app purchase button
			this.LoadPurchases();
		}
		else
		{
			// Offline, focus moves to the coin button, whose purchase path here checks no
			// connection.
			Controller.selectedGameObject = this.buyButtonCoins.gameObject;
		}
    }
}
