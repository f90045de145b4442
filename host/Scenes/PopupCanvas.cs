/*
 * Create builds the PopupCanvas tree: a screen canvas with its own camera and, under it, a
 * PopupManager whose children are the menu popups. Each popup has its own builder, which goes
 * through Popup for the node, the component and its group, then adds labels, pictures and buttons
 * wired to the popup's methods and sets startFocus. Once every popup exists, the buttons of each
 * popup are linked into a navigation ring.
 */
using UnityEngine;
using UnityEngine.UI;

// The boot scene's "PopupCanvas": the overscan canvas and camera, and the PopupManager with every menu popup.
public static class PopupCanvas
{
    // The daily bonus popup is saved active, so that DailyBonusPreferences.Awake finds its "Day1".."Day5";
    // it hides as soon as the preferences have woken (its execution order is right after theirs).
    public class StartsHidden : MonoBehaviour
    {
        void Awake()
        {
            gameObject.SetActive(false);
        }
    }

    public static GameObject Create()
    {
        var canvas = Build.Node("PopupCanvas");
        canvas.AddComponent<GraphicRaycaster>();
        Build.ScreenCanvas(canvas);
        // The camera is a child of the canvas, named CanvasCamera; the returned camera is not
        // kept, since nothing below uses it.
        Build.ScreenCamera(Build.Node("CanvasCamera", canvas));

        // Every popup is parented to the manager's object, so the search at the end of Create,
        // rooted there, reaches them all.
        var manager = Build.Node("PopupManager", canvas).AddComponent<PopupManager>();
        var root = manager.gameObject;
        manager.dailyBonusPopup = DailyBonus(root);
        manager.energyRefillPopup = EnergyRefill(root);
        manager.freeCarPopup = FreeCar(root);
        manager.leavingCarSalePopup = LeavingCarSale(root);
        manager.simplePopup = Simple(root);
        manager.unlockItemCarPopup = UnlockItemCar(root);
        manager.iCloudPopup = Cloud(root);
        // This popup is not stored on the manager; it exists only as a child of the manager's
        // object under its name.
        InApp1Sale(root);
        // One builder serves both reward popups; only the node name and the manager field differ.
        manager.mpRewardCommonPopup = MpReward(root, "MpRewardCommonPopup");
        manager.mpRewardSpecialPopup = MpReward(root, "MpRewardSpecialPopup");
        // The true argument includes inactive objects, which matters because every popup but the
        // daily bonus is built inactive. Each popup gets its own ring, so focus does not move from
        // one popup into another.
        foreach (var popup in root.GetComponentsInChildren<PopupTemplate>(true)) NavigateAmong(popup.GetComponentsInChildren<Button>(true));
        return canvas;
    }

    // A popup's buttons navigate to one another alone, as in the popup's prefab: up and left to the one before,
    // down and right to the next, round from the last to the first.
    static void NavigateAmong(Button[] buttons)
    {
        // Adding Length before subtracting keeps the index non-negative, since the C# remainder
        // keeps the sign of its left side. With three buttons, i = 0 gives previous buttons[2] and
        // next buttons[1]; i = 2 gives previous buttons[1] and next buttons[0]. A single button
        // points to itself; an empty array skips the loop.
        for (int i = 0; i < buttons.Length; i++)
        {
            var previous = buttons[(i + buttons.Length - 1) % buttons.Length];
            var next = buttons[(i + 1) % buttons.Length];
            // Explicit mode turns off Unity's automatic neighbour search, so only these four links
            // are used.
            buttons[i].navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnUp = previous, selectOnLeft = previous, selectOnDown = next, selectOnRight = next };
        }
    }

    static T Popup<T>(GameObject parent, string name, bool active = false) where T : PopupTemplate
    {
        // Popups start inactive unless active is true; the popup component and its group go on the
        // same new node under parent.
        var popup = Build.Node(name, parent, active).AddComponent<T>();
        Build.Group(popup.gameObject, 0f);
        return popup;
    }

    static DailyBonusPopup DailyBonus(GameObject parent)
    {
        // The only popup built active; StartsHidden, added next, turns it off on Awake.
        var popup = Popup<DailyBonusPopup>(parent, "DailyBonusPopup", true);
        var go = popup.gameObject;
        go.AddComponent<StartsHidden>();
        popup.bgGodRays = Build.Picture(go, "GodRays").gameObject.AddComponent<SimpleAnimation>();
        popup.titleText = Build.Label(go, "Title", "Daily bonus").gameObject.AddComponent<SimpleAnimation>();
        // The tap-to-see button calls HideBigPicture; its object is what the popup holds as
        // background2, and its animation has toScale 1.5.
        var bigPicture = Build.Button(go, "BigPicture", popup.HideBigPicture, "Tap to see your bonus");
        bigPicture.gameObject.AddComponent<SimpleAnimation>().toScale = new Vector3(1.5f, 1.5f, 1f);
        popup.background2 = bigPicture.gameObject;
        popup.dayGOs = new SimpleAnimation[5];
        popup.dayTexts = new Text[5];
        // Index i in dayGOs and dayTexts belongs to the node Day(i + 1), so dayGOs[0] is Day1.
        // Each day's animation loops with toScale 1.1.
        for (int i = 0; i < 5; i++)
        {
            var day = Build.Node("Day" + (i + 1), go);
            day.AddComponent<Image>();
            popup.dayGOs[i] = day.AddComponent<SimpleAnimation>();
            popup.dayGOs[i].toScale = new Vector3(1.1f, 1.1f, 1f);
            popup.dayGOs[i].loop = true;
            popup.dayTexts[i] = Build.Label(day, "Name");
            // RewardText, RewardImage and Free are not kept in fields; they exist under these
            // names only.
            Build.Label(day, "RewardText");
            Build.Picture(day, "RewardImage").gameObject.AddComponent<ScaleBounce>();
            Build.Label(day, "Free", "FREE");
        }
        var claim = Build.Button(go, "Claim", popup.AcceptReward, "Claim");
        popup.claimButton = claim.gameObject;
        // Takes the first Text on or under the Claim button, which holds the button's caption.
        popup.claimButtonText = claim.GetComponentInChildren<Text>();
        popup.startFocus = claim.gameObject;
        return popup;
    }

    static EnergyRefillPopup EnergyRefill(GameObject parent)
    {
        var popup = Popup<EnergyRefillPopup>(parent, "EnergyRefillPopup");
        var go = popup.gameObject;
        Build.Label(go, "Title", "Out of batteries");
        popup.totalCoinsText = Build.Label(go, "Coins");
        // Built with no caption argument; the amount and price labels added as its children carry
        // its text.
        popup.buyButtonCoins = Build.Button(go, "BuyForCoins", popup.ExecuteBuyForCoins);
        popup.batteryAmountText = Build.Label(popup.buyButtonCoins.gameObject, "Text");
        popup.priceText = Build.Label(popup.buyButtonCoins.gameObject, "Price");
        popup.watchVideoButton = Build.Button(go, "WatchVideo", popup.ExecuteBuyForVideo);
        popup.batteryAmountTextFree = Build.Label(popup.watchVideoButton.gameObject, "Text");
        popup.buyButton = Build.Button(go, "ChargeAll", popup.ExecuteButtonForInApp, "Charge all batteries");
        popup.priceInAppText = Build.Label(popup.buyButton.gameObject, "Price");
        popup.noInternetObject = Build.Label(go, "NoInternet", "No internet connection").gameObject;
        popup.chargeAllBatteryInAppKey = "battery_refill";
        Build.Button(go, "Multiplayer", popup.ExecuteMultiplayer, "Play multiplayer");
        Build.Button(go, "Close", popup.Hide, "Close");
        popup.startFocus = popup.buyButtonCoins.gameObject;
        return popup;
    }

    static FreeCarPopup FreeCar(GameObject parent)
    {
        var popup = Popup<FreeCarPopup>(parent, "FreeCarPopup");
        var go = popup.gameObject;
        Build.Label(go, "Title", "A free car for you!");
        popup.carImage = Build.Picture(go, "Car");
        popup.carScaleAnimation = popup.carImage.gameObject.AddComponent<Animation>();
        // The two light nodes start inactive under the car image.
        popup.carLightLeft = Build.Node("LightLeft", popup.carImage.gameObject, false);
        popup.carLightRight = Build.Node("LightRight", popup.carImage.gameObject, false);
        popup.startFocus = Build.Button(go, "Ok", popup.Hide, "OK").gameObject;
        return popup;
    }

    static LeavingCarSalePopup LeavingCarSale(GameObject parent)
    {
        var popup = Popup<LeavingCarSalePopup>(parent, "LeavingCarSalePopup");
        var go = popup.gameObject;
        Build.Label(go, "Title", "Leave the offer? It will not come back.");
        Build.Button(go, "Yes", popup.ExecuteYes, "Yes");
        popup.startFocus = Build.Button(go, "No", popup.ExecuteNo, "No").gameObject;
        return popup;
    }

    static SimplePopup Simple(GameObject parent)
    {
        var popup = Popup<SimplePopup>(parent, "SimplePopup");
        popup.titleText = Build.Label(popup.gameObject, "Title");
        popup.text = Build.Label(popup.gameObject, "Text");
        popup.startFocus = Build.Button(popup.gameObject, "Ok", popup.ExecuteOk, "OK").gameObject;
        return popup;
    }

    static UnlockItemCarPopup UnlockItemCar(GameObject parent)
    {
        var popup = Popup<UnlockItemCarPopup>(parent, "UnlockItemCarPopup");
        var go = popup.gameObject;
        Build.Label(go, "Title", "Unlock for blueprints?");
        popup.carImage = Build.Picture(go, "Car");
        popup.blueprintsText = Build.Label(go, "Blueprints");
        popup.startFocus = Build.Button(go, "Confirm", popup.ExecuteConfirm, "Unlock").gameObject;
        Build.Button(go, "Cancel", popup.ExecuteCancel, "Cancel");
        return popup;
    }

    static iCloudPopup Cloud(GameObject parent)
    {
        var popup = Popup<iCloudPopup>(parent, "iCloudPopup");
        var go = popup.gameObject;
        Build.Label(go, "Title", "iCloud");
        popup.startFocus = Build.Button(go, "Save", popup.ExecuteSave, "Save to iCloud").gameObject;
        popup.loadButton = Build.Button(go, "Load", popup.ExecuteLoad, "Load from iCloud");
        Build.Button(go, "Close", popup.ExecuteClose, "Close");
        return popup;
    }

    static InApp1SalePopUp InApp1Sale(GameObject parent)
    {
        var popup = Popup<InApp1SalePopUp>(parent, "InApp1SalePopUp");
        var go = popup.gameObject;
        Build.Label(go, "Title", "Coin sale!");
        popup.coinReward = Build.Label(go, "Coins");
        popup.time = Build.Label(go, "Time");
        popup.oldPrice = Build.Label(go, "OldPrice");
        popup.newPrice = Build.Label(go, "NewPrice");
        popup.noInternetObject = Build.Label(go, "NoInternet", "No internet connection").gameObject;
        popup.buyButtonObject = Build.Button(go, "Buy", popup.ExecuteButtonInApp, "Buy").gameObject;
        popup.inApp1Key = "coins_1";
        popup.inApp1SaleKey = "coins_1_sale";
        popup.startFocus = popup.buyButtonObject;
        Build.Button(go, "Close", popup.Hide, "Close");
        return popup;
    }

    static MpRewardPopup MpReward(GameObject parent, string name)
    {
        var popup = Popup<MpRewardPopup>(parent, name);
        var go = popup.gameObject;
        popup.titleCommon = Build.Label(go, "TitleCommon", "League reward").gameObject;
        popup.titleSpecial = Build.Label(go, "TitleSpecial", "Special league reward").gameObject;
        var background = Build.Node("Background", go);
        // OrdinalIndicator is a child of the Rank label itself, not of Background.
        Build.Label(Build.Label(background, "Rank").gameObject, "OrdinalIndicator");
        var content = Build.Node("Content", background);
        foreach (var reward in new[] { "RewardCoins", "RewardBlueprints" })
        {
            // Every reward section starts inactive and none is kept in a field; each exists only
            // under its name inside Content.
            var section = Build.Node(reward, content, false);
            Build.Picture(section, "Icon");
            Build.Label(section, "RewardValue");
        }
        foreach (var reward in new[] { "RewardBattery", "RewardBatteryRefill" })
        {
            var section = Build.Node(reward, content, false);
            Build.Picture(section, "Icon");
            Build.Label(section, "Text");
        }
        foreach (var reward in new[] { "RewardCar", "RewardCarSkin" })
        {
            var car = Build.Picture(Build.Node(reward, content, false), "Car").gameObject;
            Build.Node("LightLeft", car, false);
            Build.Node("LightRight", car, false);
        }
        // Builds RewardUnlockNextCar, then Scale inside it, then AnimatedLock inside Scale; the
        // outer and the inner node start inactive.
        Build.Node("AnimatedLock", Build.Node("Scale", Build.Node("RewardUnlockNextCar", content, false)), false);
        popup.startFocus = Build.Button(go, "Claim", popup.ExecuteClaim, "Claim").gameObject;
        return popup;
    }
}
