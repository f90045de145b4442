/*
 * Holds the settings and progression state of each car, saves them into GameSettings.data, and
 * runs a half-price sale offer for cars. The car and skin arrays in the save are indexed by car
 * index, while order lists car indices in progression order, and every unlock rule walks it by
 * position. Load grows the save arrays with CheckArray before copying them into carSettings, and
 * Save writes them back. Each unlock or free-car method changes one car's state and then reruns
 * CheckAndSetStates, which moves the next eligible car to earlyAccess and raises one-time
 * enough-coins notifications. CarSaleManager offers an unlocked, non-rare car beyond the first
 * four in order at half its coin price.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CarSettings
{
    public string name = "Car Name";
    public string resourceName = "Car";
    public Sprite uiSprite;
    public Sprite skinRectSprite;
    public Color skinColor = Color.white;
    /// <summary>
    /// coinPrice is compared with coins while the car is unlocked; coinPriceEarlyAccess is used
    /// instead while it is in earlyAccess (see CheckEnoughCoins).
    /// </summary>
    public int coinPrice = 50;
    public int coinPriceEarlyAccess = 100;
    public float fuelCapacity = 0.5f;
    public float stars = 0.3f;
    public string engine = "1.0";
    public bool showMenuLights = true;

    public bool buyOnStart = false;
    public CarState state;

    public List<SkinSettings> skinSettings = new List<SkinSettings>();
    /// <summary>
    /// -1 is the value Load, FirstStart and CheckArray use for a car with no skin selected.
    /// </summary>
    public int selectedSkin = -1;

    public int blueprintPrice;

    /// <summary>
    /// Rare cars are never picked for a sale offer.
    /// </summary>
    public bool rare;
    public bool crazy;

    /// <summary>
    /// One-time flags: once set, the enough-coins notification for that price is not raised again
    /// by CheckEnoughCoins. They are stored through Save.
    /// </summary>
    public bool carsNotifiedEnoughtCoins = false;
    public bool carsNotifiedEnoughtEarlyAccessCoins = false;
}

[System.Serializable]
public class SkinSettings
{
    public Sprite uiSprite;
    public int blueprintPrice;
    public SkinState state;
    public Sprite skinRectSprite;
    public int coinPrice = 50;
    public int coinPriceEarlyAccess = 100;
    public Color skinColor = Color.white;
}

public class CarPreferences : MonoBehaviour
{
    /// <summary>
    /// Created in Awake; the sale offer is reached through it.
    /// </summary>
    public CarSaleManager carSaleManager;

    public int carSettingsCount;
    public List<CarSettings> carSettings = new List<CarSettings>();
    /// <summary>
    /// Car indices in progression order. The unlock rules compare neighbouring positions in this
    /// list, not car indices.
    /// </summary>
    public List<int> order = new List<int>();

    /// <summary>
    /// Stored only in GameSettings.data, so the selection is saved with it and no local copy is
    /// kept.
    /// </summary>
    public int selectedCarIndex
    {
        get
        {
            return Singleton<GameSettings>.Instance.data.selectedCarIndex;
        }

        set
        {
            Singleton<GameSettings>.Instance.data.selectedCarIndex = value;
        }
    }

    void Awake()
    {
        // Other code reaches this component through GameSettings, so it is only available there
        // after this Awake has run.
        Singleton<GameSettings>.Instance.CarPreferences = this;

        carSaleManager = new CarSaleManager();
    }

    /// <summary>
    /// Returns the position of carIndex in order, or 0 when it is absent, which looks the same as
    /// the first position.
    /// </summary>
    public int GetCarOrderIndex(int carIndex)
    {
        for (int i = 0; i < order.Count; i++)
        {
            if (order[i] == carIndex)
            {
                return i;
            }
        }

        return 0;
    }

    /// <summary>
    /// data.cars and both notification arrays must be at least carSettings.Count long; CheckArray,
    /// called from Load, makes them so.
    /// </summary>
    public void Save()
    {
        for (int i = 0; i < carSettings.Count; i++)
        {
            Singleton<GameSettings>.Instance.data.cars[i] = carSettings[i].state;
            Singleton<GameSettings>.Instance.data.carsNotifiedEnoughtCoins[i] = carSettings[i].carsNotifiedEnoughtCoins;
            Singleton<GameSettings>.Instance.data.carsNotifiedEnoughtEarlyAccessCoins[i] = carSettings[i].carsNotifiedEnoughtEarlyAccessCoins;
        }

        // The skin arrays are created on first save when the save does not have them yet.
        if (Singleton<GameSettings>.Instance.data.selectedSkin == null)
        {
            Singleton<GameSettings>.Instance.data.selectedSkin = new int[carSettings.Count];
        }
        for (int i = 0; i < carSettings.Count; i++)
        {
            Singleton<GameSettings>.Instance.data.selectedSkin[i] = carSettings[i].selectedSkin;
        }

        if (Singleton<GameSettings>.Instance.data.skinState == null)
        {
            Singleton<GameSettings>.Instance.data.skinState = new SkinState[carSettings.Count][];
        }

        for (int i = 0; i < carSettings.Count; i++)
        {
            if (Singleton<GameSettings>.Instance.data.skinState[i] == null)
            {
                Singleton<GameSettings>.Instance.data.skinState[i] = new SkinState[2];
            }
            // Each car is taken to have exactly two skins, so skinSettings needs at least two
            // entries.
            for (int j = 0; j < 2; j++)
            {
                Singleton<GameSettings>.Instance.data.skinState[i][j] = carSettings[i].skinSettings[j].state;
            }
        }
    }

    public void Load()
    {
        // Must run first, so every saved array is long enough for the index reads below.
        CheckArray();

        for (int i = 0; i < carSettings.Count; i++)
        {
            carSettings[i].state = Singleton<GameSettings>.Instance.data.cars[i];
            carSettings[i].carsNotifiedEnoughtCoins = Singleton<GameSettings>.Instance.data.carsNotifiedEnoughtCoins[i];
            carSettings[i].carsNotifiedEnoughtEarlyAccessCoins = Singleton<GameSettings>.Instance.data.carsNotifiedEnoughtEarlyAccessCoins[i];
        }

        // Without saved skin data, every car starts with no skin selected and both skins in
        // earlyAccess.
        if (Singleton<GameSettings>.Instance.data.selectedSkin != null)
        {
            for (int i = 0; i < carSettings.Count; i++)
            {
                carSettings[i].selectedSkin = Singleton<GameSettings>.Instance.data.selectedSkin[i];

                for (int j = 0; j < 2; j++)
                {
                    carSettings[i].skinSettings[j].state = Singleton<GameSettings>.Instance.data.skinState[i][j];
                }
            }
        }
        else
        {
            for (int i = 0; i < carSettings.Count; i++)
            {
                carSettings[i].selectedSkin = -1;

                for (int j = 0; j < 2; j++)
                {
                    carSettings[i].skinSettings[j].state = SkinState.earlyAccess;
                }
            }
        }

        // Runs the left-side unlock once per save; the flag is set before the call, so later loads
        // skip it.
        if (!Singleton<GameSettings>.Instance.data.isUnlockedAllCarsToLastBought)
        {
            Singleton<GameSettings>.Instance.data.isUnlockedAllCarsToLastBought = true;
            UnlockAllOnLeftSideFromLastBought();
        }
    }

    void CheckArray()
    {
        // Array.Resize keeps the existing entries; new car slots get the default CarState and
        // false flags.
        int addCount = carSettings.Count - Singleton<GameSettings>.Instance.data.cars.Length;
        if (addCount > 0)
        {
            System.Array.Resize(ref Singleton<GameSettings>.Instance.data.cars, Singleton<GameSettings>.Instance.data.cars.Length + addCount);
        }

        // Both notification arrays grow by the count taken from carsNotifiedEnoughtCoins, so they
        // are kept at the same length.
        addCount = carSettings.Count - Singleton<GameSettings>.Instance.data.carsNotifiedEnoughtCoins.Length;
        if (addCount > 0)
        {
            System.Array.Resize(ref Singleton<GameSettings>.Instance.data.carsNotifiedEnoughtCoins, Singleton<GameSettings>.Instance.data.carsNotifiedEnoughtCoins.Length + addCount);
            System.Array.Resize(ref Singleton<GameSettings>.Instance.data.carsNotifiedEnoughtEarlyAccessCoins, Singleton<GameSettings>.Instance.data.carsNotifiedEnoughtEarlyAccessCoins.Length + addCount);
        }

        // Saved skins grow the same way: a new car has no skin selected and two skins not yet unlocked.
        if (Singleton<GameSettings>.Instance.data.selectedSkin == null)
        {
            // Without saved skins Load takes its default branch, so there is nothing to pad.
            return;
        }
        int savedCount = Singleton<GameSettings>.Instance.data.selectedSkin.Length;
        addCount = carSettings.Count - savedCount;
        if (addCount > 0)
        {
            System.Array.Resize(ref Singleton<GameSettings>.Instance.data.selectedSkin, savedCount + addCount);
            System.Array.Resize(ref Singleton<GameSettings>.Instance.data.skinState, savedCount + addCount);
            for (int i = savedCount; i < carSettings.Count; i++)
            {
                Singleton<GameSettings>.Instance.data.selectedSkin[i] = -1;
                Singleton<GameSettings>.Instance.data.skinState[i] = new SkinState[2];
            }
        }
    }

    /// <summary>
    /// order needs at least two entries: the first car becomes bought and the second unlocked. If
    /// the third car is locked, the CheckAndSetStates pass turns it into earlyAccess.
    /// </summary>
    public void FirstStart()
    {
        carSettings[order[0]].state = CarState.bought;
        carSettings[order[1]].state = CarState.unlocked;

        for (int i = 0; i < carSettings.Count; i++)
        {
            carSettings[i].selectedSkin = -1;

            for (int j = 0; j < 2; j++)
            {
                carSettings[i].skinSettings[j].state = SkinState.earlyAccess;
            }
        }

        CheckAndSetStates();
    }

    /// <summary>
    /// Finds the last bought position in order and turns every locked car before it into
    /// earlyAccess. E.g. with cars bought at positions 0 and 3 and position 1 locked, position 1
    /// becomes earlyAccess; with no bought car nothing changes.
    /// </summary>
    void UnlockAllOnLeftSideFromLastBought()
    {
        int boughtOrder = 0;
        for (int i = 0; i < order.Count; i++)
        {
            if (carSettings[order[i]].state == CarState.bought)
            {
                boughtOrder = i;
            }
        }

        for (int i = 0; i < boughtOrder; i++)
        {
            if (carSettings[order[i]].state == CarState.locked)
            {
                carSettings[order[i]].state = CarState.earlyAccess;
            }
        }
    }

    /// <summary>
    /// Walks order once, comparing each car with the state of the car before it, and gives
    /// earlyAccess to at most one locked car per pass; bought and unlocked cars are left alone.
    /// Example: bought, unlocked, locked, locked gives the third car earlyAccess, because the car
    /// before it is unlocked. The fourth stays locked, because the car before it is now
    /// earlyAccess. Bought, bought, locked also gives the third car earlyAccess, through the bought
    /// case.
    /// </summary>
    public void CheckAndSetStates()
    {
        // Cleared once a car that is neither bought nor unlocked follows an earlyAccess or locked
        // car; from then on the bought case no longer promotes.
        bool lastBought = true;
        // Set when a car is given earlyAccess, or already has it after an unlocked car; this
        // limits promotion to one car per pass.
        bool eaAssigned = false;
        CarState lastState = CarState.bought;

        for (int i = 0; i < order.Count; i++)
        {
            int carIndex = order[i];

            if (carSettings[carIndex].state == CarState.bought)
            {

            }
            else
            {
                if (carSettings[carIndex].state != CarState.unlocked)
                {
                    switch (lastState)
                    {
                        case CarState.bought:
                            if ((carSettings[carIndex].state == CarState.locked) && (lastBought) && (!eaAssigned))
                            {
                                if (carSettings[carIndex].state != CarState.earlyAccess)
                                {
                                    Singleton<GameSettings>.Instance.SetCarIconNotification(carIndex, carSettings[carIndex].state, CarState.earlyAccess);
                                }
                                carSettings[carIndex].state = CarState.earlyAccess;
                                eaAssigned = true;
                            }
                            break;
                        case CarState.earlyAccess:
                            lastBought = false;
                            break;
                        case CarState.locked:
                            lastBought = false;
                            break;
                        case CarState.unlocked:
                            // An earlyAccess car after an unlocked one also sets eaAssigned,
                            // without a new notification.
                            if (!eaAssigned)
                            {
                                if (carSettings[carIndex].state != CarState.earlyAccess)
                                {
                                    Singleton<GameSettings>.Instance.SetCarIconNotification(carIndex, carSettings[carIndex].state, CarState.earlyAccess);
                                }
                                carSettings[carIndex].state = CarState.earlyAccess;
                                eaAssigned = true;
                            }
                            break;
                    }
                }
            }

            // Taken after any change, so the next car sees this car's new state.
            lastState = carSettings[carIndex].state;
        }

        CheckEnoughCoins();
    }

    /// <summary>
    /// Raises each car's enough-coins notification once. It compares truncated coins with coinPrice
    /// while the car is unlocked, or with coinPriceEarlyAccess while it is in earlyAccess, and the
    /// matching flag then blocks repeats.
    /// </summary>
    void CheckEnoughCoins()
    {
        GameSettings gameSettings = Singleton<GameSettings>.Instance;

        for (int i = 0; i < order.Count; i++)
        {
            int carIndex = order[i];

            if (carSettings[carIndex].state == CarState.unlocked && !carSettings[carIndex].carsNotifiedEnoughtCoins && (int)gameSettings.data.coins >= carSettings[carIndex].coinPrice)
            {
                carSettings[carIndex].carsNotifiedEnoughtCoins = true;
                gameSettings.SetCarIconNotification(carIndex, carSettings[carIndex].state, carSettings[carIndex].state, true);
            }
            else if (carSettings[carIndex].state == CarState.earlyAccess && !carSettings[carIndex].carsNotifiedEnoughtEarlyAccessCoins && (int)gameSettings.data.coins >= carSettings[carIndex].coinPriceEarlyAccess)
            {
                carSettings[carIndex].carsNotifiedEnoughtEarlyAccessCoins = true;
                gameSettings.SetCarIconNotification(carIndex, carSettings[carIndex].state, carSettings[carIndex].state, true);
            }
        }
    }

    /// <summary>
    /// Gives the player the first unlocked or earlyAccess car at or after the last bought position
    /// in order, selects it, and returns its car index, or -1 when there is none. The first
    /// CheckAndSetStates makes sure a next car is in earlyAccess, and the second moves earlyAccess
    /// on past the new purchase.
    /// </summary>
    public int FreeBetterCar()
    {
        int carIndex = -1;

        CheckAndSetStates();

        int boughtOrder = 0;
        for (int i = 0; i < order.Count; i++)
        {
            int cIndex = order[i];
            if (carSettings[cIndex].state == CarState.bought)
            {
                boughtOrder = i;
            }
        }

        // Starts at the last bought position itself; that car is bought, so any match comes after
        // it.
        for (int i = boughtOrder; i < order.Count; i++)
        {
            int cIndex = order[i];
            if (carSettings[cIndex].state == CarState.unlocked || carSettings[cIndex].state == CarState.earlyAccess)
            {
                carSettings[cIndex].state = CarState.bought;
                Singleton<GameSettings>.Instance.CarPreferences.selectedCarIndex = cIndex;
                Singleton<GameSettings>.Instance.ResetTryOldLevelsNotification();
                Singleton<GameSettings>.Instance.data.boughtNewCar = true;
                Singleton<RateAppManager>.Instance.BoughtNewCar();
                carIndex = cIndex;
                break;
            }
        }

        CheckAndSetStates();

        // The lobby car selector is rebuilt only while the menu lobby is the current screen, so it
        // shows the new state.
        if (Singleton<UiLoader>.Instance.sceneLoaded == SceneType.Menu && Singleton<UiManagerMenu>.Instance.CurrentScreen == UiManagerMenu.Screens.Lobby)
        {
            Singleton<UiManagerMenu>.Instance.uiScreenLobby.uiCarSelector.InitAsSelector(Singleton<GameSettings>.Instance.CarPreferences.selectedCarIndex, -2, string.Empty, 0);
        }

        return carIndex;
    }

    /// <summary>
    /// Unlike FreeBetterCar, searches the whole order, takes any unlocked car before an earlyAccess
    /// one, and leaves the selected car unchanged. Returns the car index, or -1.
    /// </summary>
    public int FreeCar()
    {
        int carIndex = -1;

        bool assigned = false;

        CheckAndSetStates();

        for (int i = 0; i < order.Count; i++)
        {
            int cIndex = order[i];
            if (carSettings[cIndex].state == CarState.unlocked)
            {
                carSettings[cIndex].state = CarState.bought;
                Singleton<GameSettings>.Instance.ResetTryOldLevelsNotification();
                Singleton<GameSettings>.Instance.data.boughtNewCar = true;
                Singleton<RateAppManager>.Instance.BoughtNewCar();

                assigned = true;
                carIndex = cIndex;
                break;
            }
        }

        if (!assigned)
        {
            for (int i = 0; i < order.Count; i++)
            {
                int cIndex = order[i];
                if (carSettings[cIndex].state == CarState.earlyAccess)
                {
                    carSettings[cIndex].state = CarState.bought;
                    Singleton<GameSettings>.Instance.ResetTryOldLevelsNotification();
                    Singleton<GameSettings>.Instance.data.boughtNewCar = true;
                    Singleton<RateAppManager>.Instance.BoughtNewCar();

                    assigned = true;
                    carIndex = cIndex;
                    break;
                }
            }
        }

        CheckAndSetStates();

        if (Singleton<UiLoader>.Instance.sceneLoaded == SceneType.Menu && Singleton<UiManagerMenu>.Instance.CurrentScreen == UiManagerMenu.Screens.Lobby)
        {
            Singleton<UiManagerMenu>.Instance.uiScreenLobby.uiCarSelector.InitAsSelector(Singleton<GameSettings>.Instance.CarPreferences.selectedCarIndex, -2, string.Empty, 0);
        }

        return carIndex;
    }

    /// <summary>
    /// Buys and selects carID directly, whatever its current state, then lets the pass set the
    /// other cars' states.
    /// </summary>
    public void FreeCar(int carID)
    {
        carSettings[carID].state = CarState.bought;
        Singleton<GameSettings>.Instance.ResetTryOldLevelsNotification();
        Singleton<GameSettings>.Instance.data.boughtNewCar = true;
        Singleton<GameSettings>.Instance.data.selectedCarIndex = carID;

        CheckAndSetStates();
    }

    /// <summary>
    /// Moves the first earlyAccess car in order to unlocked; only when there is none does the first
    /// locked car go straight to bought.
    /// </summary>
    public void UnlockCar()
    {
        bool assigned = false;

        CheckAndSetStates();

        for (int i = 0; i < order.Count; i++)
        {
            int carIndex = order[i];

            if (carSettings[carIndex].state == CarState.earlyAccess)
            {
                Singleton<GameSettings>.Instance.SetCarIconNotification(carIndex, carSettings[carIndex].state, CarState.unlocked);
                carSettings[carIndex].state = CarState.unlocked;
                assigned = true;
                break;
            }
        }

        if (!assigned)
        {
            for (int i = 0; i < order.Count; i++)
            {
                int carIndex = order[i];
                if (carSettings[carIndex].state == CarState.locked)
                {
                    Singleton<GameSettings>.Instance.SetCarIconNotification(carIndex, carSettings[carIndex].state, CarState.bought);
                    carSettings[carIndex].state = CarState.bought;
                    assigned = true;
                    Singleton<GameSettings>.Instance.ResetTryOldLevelsNotification();
                    Singleton<GameSettings>.Instance.data.boughtNewCar = true;
                    Singleton<RateAppManager>.Instance.BoughtNewCar();

                    break;
                }
            }
        }

        CheckAndSetStates();

        if (Singleton<UiLoader>.Instance.sceneLoaded == SceneType.Menu && Singleton<UiManagerMenu>.Instance.CurrentScreen == UiManagerMenu.Screens.Lobby)
        {
            Singleton<UiManagerMenu>.Instance.uiScreenLobby.uiCarSelector.InitAsSelector(Singleton<GameSettings>.Instance.CarPreferences.selectedCarIndex, -2, string.Empty, 0);
        }
    }

    /// <summary>
    /// The same rule for a single car: earlyAccess becomes unlocked and locked becomes bought,
    /// while a bought or unlocked car is only touched by the follow-up pass.
    /// </summary>
    public void UnlockCar(int carID)
    {
        bool assigned = false;

        if (carSettings[carID].state == CarState.earlyAccess)
        {
            Singleton<GameSettings>.Instance.SetCarIconNotification(carID, carSettings[carID].state, CarState.unlocked);
            carSettings[carID].state = CarState.unlocked;
            assigned = true;
        }

        if (!assigned)
        {
            if (carSettings[carID].state == CarState.locked)
            {
                carSettings[carID].state = CarState.bought;
                Singleton<RateAppManager>.Instance.BoughtNewCar();
                assigned = true;
                Singleton<GameSettings>.Instance.ResetTryOldLevelsNotification();
                Singleton<GameSettings>.Instance.data.boughtNewCar = true;
            }
        }

        CheckAndSetStates();

        if (Singleton<UiLoader>.Instance.sceneLoaded == SceneType.Menu && Singleton<UiManagerMenu>.Instance.CurrentScreen == UiManagerMenu.Screens.Lobby)
        {
            Singleton<UiManagerMenu>.Instance.uiScreenLobby.uiCarSelector.InitAsSelector(Singleton<GameSettings>.Instance.CarPreferences.selectedCarIndex, -2, string.Empty, 0);
        }
    }

    /// <summary>
    /// Picks the last affordable unlocked car in order, since later matches overwrite carIndex;
    /// e.g. with 120 coins and unlocked prices 50, 100, 300 in order, the 100 car is returned.
    /// Otherwise it returns the first unlocked car, then the first earlyAccess one, else -1.
    /// </summary>
    public int FindCarForSale()
    {
        Singleton<GameSettings>.Instance.CarPreferences.CheckAndSetStates();
        bool foundCar = false;
        int carIndex = 0;

        for (int i = 0; i < order.Count; i++)
        {
            int cIndex = order[i];
            if (carSettings[cIndex].state == CarState.unlocked)
            {
                if (carSettings[cIndex].coinPrice <= (int)Singleton<GameSettings>.Instance.data.coins)
                {
                    foundCar = true;
                    carIndex = cIndex;
                }
            }
        }

        if (!foundCar)
        {
            for (int i = 0; i < order.Count; i++)
            {
                int cIndex = order[i];
                if (carSettings[cIndex].state == CarState.unlocked)
                {
                    return cIndex;
                }
            }

            for (int i = 0; i < order.Count; i++)
            {
                int cIndex = order[i];
                if (carSettings[cIndex].state == CarState.earlyAccess)
                {
                    return cIndex;
                }
            }
        }
        else
        {
            return carIndex;
        }

        return -1;
    }

    public int GetBoughtCarsCount()
    {
        int count = 0;

        // Counts car indices 0 to carSettingsCount - 1 rather than order positions, so
        // carSettingsCount must not exceed carSettings.Count.
        for (int i = 0; i < carSettingsCount; i++)
        {
            if (carSettings[i].state == CarState.bought)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Can be run from the component's context menu in the Unity inspector.
    /// </summary>
    [ContextMenu("DebugActivateCarSale")]
    public void DebugActivateCarSale()
    {
        carSaleManager.DebugActivateCarSale();
    }
}

/// <summary>
/// Keeps the offer in GameSettings.data.carSale, so a pending offer and its counters are saved with
/// the game; the class itself holds no fields.
/// </summary>
public class CarSaleManager
{
    public bool IsActive
    {
        get
        {
            // True while an offer is pending; AcceptOffer and RejectOffer clear it.
            return Singleton<GameSettings>.Instance.data.carSale.foundCar;
        }
    }

    public int SalePrice
    {
        get
        {
            return GetCarSalePrice(Singleton<GameSettings>.Instance.data.carSale.carIndex);
        }
    }

    public int CarIndex
    {
        get
        {
            return Singleton<GameSettings>.Instance.data.carSale.carIndex;
        }
    }

    /// <summary>
    /// Needs the menu UI singletons, since both bars are refreshed here.
    /// </summary>
    public void AcceptOffer()
    {
        Singleton<GameSettings>.Instance.data.carSale.boughtCarsCount++;
        Singleton<GameSettings>.Instance.data.carSale.foundCar = false;
        Singleton<UiManagerMenu>.Instance.uiMainBar.SetVisual();
        Singleton<UiManagerMenu>.Instance.uiStoreBar.SetVisualForCarSale();
    }

    public void RejectOffer()
    {
        Singleton<GameSettings>.Instance.data.carSale.rejectedCarsCount++;
        Singleton<GameSettings>.Instance.data.carSale.foundCar = false;
    }

    public void Check()
    {
        // A save that has only the rejected flag set counts as one rejection.
        if (Singleton<GameSettings>.Instance.data.carSale.rejected && Singleton<GameSettings>.Instance.data.carSale.rejectedCarsCount == 0)
        {
            Singleton<GameSettings>.Instance.data.carSale.rejectedCarsCount = 1;
        }

        // Offers are made here only while accepted plus rejected offers total fewer than two.
        if (Singleton<GameSettings>.Instance.data.carSale.rejectedCarsCount + Singleton<GameSettings>.Instance.data.carSale.boughtCarsCount < 2)
        {
            CarPreferences carPref = Singleton<GameSettings>.Instance.CarPreferences;

            // The first four cars in order are never offered. Once foundCar is set, every later
            // check fails, so the first qualifying car wins, skipping the car offered last time.
            for (int i = 4; i < carPref.order.Count; i++)
            {
                int carIndex = carPref.order[i];
                // A car qualifies only when even its half price is above the player's truncated
                // coins.
                if (carPref.carSettings[carIndex].state == CarState.unlocked && GetCarSalePrice(carIndex) > (int)Singleton<GameSettings>.Instance.data.coins && !carPref.carSettings[carIndex].rare && !Singleton<GameSettings>.Instance.data.carSale.foundCar)
                {
                    if (Singleton<GameSettings>.Instance.data.carSale.carIndex != carIndex)
                    {
                        Singleton<GameSettings>.Instance.data.carSale.foundCar = true;
                        Singleton<GameSettings>.Instance.data.carSale.carIndex = carIndex;
                    }
                }
            }
        }
    }

    public void DebugActivateCarSale()
    {
        CarPreferences carPref = Singleton<GameSettings>.Instance.CarPreferences;

        // The same scan as Check, without the price and offer-count limits.
        for (int i = 4; i < carPref.order.Count; i++)
        {
            int carIndex = carPref.order[i];
            if (carPref.carSettings[carIndex].state == CarState.unlocked && !carPref.carSettings[carIndex].rare && !Singleton<GameSettings>.Instance.data.carSale.foundCar)
            {
                if (Singleton<GameSettings>.Instance.data.carSale.carIndex != carIndex)
                {
                    Singleton<GameSettings>.Instance.data.carSale.foundCar = true;
                    Singleton<GameSettings>.Instance.data.carSale.carIndex = carIndex;
                }
            }
        }
    }

    public void MultiplayerCheck()
    {
        if (Singleton<GameSettings>.Instance.data.carSale.rejected && Singleton<GameSettings>.Instance.data.carSale.rejectedCarsCount == 0)
        {
            Singleton<GameSettings>.Instance.data.carSale.rejectedCarsCount = 1;
        }

        // Needs at least 50 multiplayer games played, and allows up to six resolved offers in
        // total.
        if (Singleton<GameSettings>.Instance.data.mpPlayedGamesCount >= 50 && Singleton<GameSettings>.Instance.data.carSale.rejectedCarsCount + Singleton<GameSettings>.Instance.data.carSale.boughtCarsCount < 6)
        {
            CarPreferences carPref = Singleton<GameSettings>.Instance.CarPreferences;

            for (int i = 4; i < carPref.order.Count; i++)
            {
                int carIndex = carPref.order[i];
                if (carPref.carSettings[carIndex].state == CarState.unlocked && GetCarSalePrice(carIndex) > (int)Singleton<GameSettings>.Instance.data.coins && !carPref.carSettings[carIndex].rare && !Singleton<GameSettings>.Instance.data.carSale.foundCar)
                {
                    // Compares car indices, not order positions: only a car whose index is above
                    // the last offered one qualifies.
                    if (Singleton<GameSettings>.Instance.data.carSale.carIndex < carIndex)
                    {
                        Singleton<GameSettings>.Instance.data.carSale.foundCar = true;
                        Singleton<GameSettings>.Instance.data.carSale.carIndex = carIndex;
                    }
                }
            }
        }
    }

    int GetCarSalePrice(int carIndex)
    {
        // Half of coinPrice, rounded with Mathf.RoundToInt, which sends halves to the even number:
        // 75 gives 38 and 45 gives 22.
        return Mathf.RoundToInt(Singleton<GameSettings>.Instance.CarPreferences.carSettings[carIndex].coinPrice * 0.5f);
    }
}
