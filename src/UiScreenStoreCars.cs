using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The car store: a card per car in unlock order, carSpacing apart on the snapping scroll. The
/// cards are made from an inactive template on each visit.
/// </summary>
public class UiScreenStoreCars : UiScreen
{
    public UiScrollRectCenter uiScrollRectCenter;
    public UiStoreItemCar carItemPrefab;
    public float carSpacing = 400f;
    // Where the centred card's mainContainer moves in skin mode; it rests at zero.
    public Vector2 skinModePosition;

    [HideInInspector]
    public bool isCarsOnRightPosition = true;

    private List<UiStoreItemCar> cars = new List<UiStoreItemCar>();
    private bool isSkinMode;

    private UiStoreItemCar CenteredCar
    {
        get { return uiScrollRectCenter.onCenterIndex < cars.Count ? cars[uiScrollRectCenter.onCenterIndex] : null; }
    }

    /// <summary>
    /// Skin mode is entered on a bought car, which becomes the selected car; leaving it saves the
    /// car and the skin chosen.
    /// </summary>
    public bool IsSkinMode
    {
        get { return isSkinMode; }
        set
        {
            if (isSkinMode == value)
            {
                return;
            }
            isSkinMode = value;

            UiStoreItemCar car = CenteredCar;
            if (car == null)
            {
                return;
            }
            UiMainBar uiMainBar = Singleton<UiManagerMenu>.Instance.uiMainBar;
            if (value)
            {
                Singleton<GameSettings>.Instance.CarPreferences.selectedCarIndex = car.currentCarIndex;
                car.MoveToPosition(skinModePosition);
                car.ActivateSkinMode();
                // The bar's back button is the way out of skin mode.
                uiMainBar.buttonHome.SetActive(false);
                uiMainBar.buttonBack.SetActive(true);
            }
            else
            {
                car.MoveToPosition(Vector2.zero);
                car.DeactivateSkinMode();
                uiMainBar.SetVisual();
                Singleton<GameSettings>.Instance.SaveAll();
            }
        }
    }

    protected override void ScreenActivation()
    {
        GameSettings gameSettings = Singleton<GameSettings>.Instance;
        CarPreferences carPreferences = gameSettings.CarPreferences;
        carPreferences.CheckAndSetStates();
        Singleton<UiManagerMenu>.Instance.uiStoreBar.SetVisualForCarSale();

        uiScrollRectCenter.Clear();
        for (int i = 0; i < carPreferences.order.Count; i++)
        {
            UiStoreItemCar car = Instantiate(carItemPrefab, uiScrollRectCenter.content);
            car.gameObject.name = "Car" + i;
            car.gameObject.SetActive(true);
            car.transform.localPosition = new Vector3(i * carSpacing, 0f, 0f);
            car.uiScrollRectCenter = uiScrollRectCenter;
            car.uiCenterOnChild.scrollRectCenter = uiScrollRectCenter;
            car.uiCenterOnChild.child = car.gameObject;
            car.InitAsStoreItem(carPreferences.order[i], i);
            cars.Add(car);
            uiScrollRectCenter.items.Add(car.gameObject);
        }
        if (cars.Count == 0)
        {
            return;
        }
        uiScrollRectCenter.distanceObject1 = cars[0].gameObject;
        uiScrollRectCenter.distanceObject2 = cars[Mathf.Min(1, cars.Count - 1)].gameObject;
        uiScrollRectCenter.onCenter = OnCarCentered;
        uiScrollRectCenter.Activate();

        // The sale car first, then the car the caller asked for, then a pending notification.
        int carIndex = carPreferences.selectedCarIndex;
        if (carPreferences.carSaleManager.IsActive)
        {
            carIndex = carPreferences.carSaleManager.CarIndex;
        }
        else if (Singleton<UiLoader>.Instance.loadScreenWithCar >= 0)
        {
            carIndex = Singleton<UiLoader>.Instance.loadScreenWithCar;
        }
        else if (gameSettings.data.carIconNotification.show)
        {
            carIndex = gameSettings.data.carIconNotification.index;
        }
        Singleton<UiLoader>.Instance.loadScreenWithCar = -1;

        int orderIndex = carPreferences.GetCarOrderIndex(carIndex);
        uiScrollRectCenter.content.anchoredPosition = new Vector2(-orderIndex * carSpacing, uiScrollRectCenter.content.anchoredPosition.y);
        uiScrollRectCenter.CenterOn(orderIndex);

        // The card shows the state from before the change until this animation swaps it.
        if (gameSettings.data.carIconNotification.show && !carPreferences.carSaleManager.IsActive)
        {
            cars[carPreferences.GetCarOrderIndex(gameSettings.data.carIconNotification.index)].PlayNotificationAnimation();
            gameSettings.data.carIconNotification.show = false;
        }
    }

    protected override void ScreenDeactivation()
    {
        isSkinMode = false;
        isCarsOnRightPosition = true;
        uiScrollRectCenter.Deactivate();
        for (int i = 0; i < cars.Count; i++)
        {
            cars[i].gameObject.SetActive(false);
            Destroy(cars[i].gameObject);
        }
        cars.Clear();
    }

    public override void SelectFocusOnScreen()
    {
        if (CenteredCar != null)
        {
            CenteredCar.isSelected = true;
        }
    }

    /// <summary>
    /// After a purchase: the cards show the new states.
    /// </summary>
    public void UpdateVisual()
    {
        for (int i = 0; i < cars.Count; i++)
        {
            if (isSkinMode && cars[i] == CenteredCar)
            {
                cars[i].SetSkinVisual();
            }
            else
            {
                cars[i].InitAsStoreItem(cars[i].currentCarIndex, i);
            }
        }
    }

    /// <summary>
    /// While the list has the pad focus, left and right centre the previous or next card, as a
    /// card's skin list does its skins; the centred card then takes the focus.
    /// </summary>
    void Update()
    {
        if (!Singleton<Controller>.Instance.IsEnabled || isSkinMode || !uiScrollRectCenter.isSelectedByPad)
        {
            return;
        }
        PadController pad = Singleton<Controller>.Instance.pad;
        int leftStickDir = pad.GetDirection(ControllerAnalogs.LSX);
        int rightStickDir = pad.GetDirection(ControllerAnalogs.RSX);
        int index = uiScrollRectCenter.currentCenteredIndex;
        if ((pad.isPressed(ControllerButtons.DPAD_RIGHT) || leftStickDir == 1 || rightStickDir == 1) && index + 1 < cars.Count)
        {
            uiScrollRectCenter.CenterOn(index + 1, 5f);
        }
        if ((pad.isPressed(ControllerButtons.DPAD_LEFT) || leftStickDir == -1 || rightStickDir == -1) && index - 1 >= 0)
        {
            uiScrollRectCenter.CenterOn(index - 1, 5f);
        }
    }

    private void OnCarCentered(int index, GameObject centeredObject)
    {
        for (int i = 0; i < cars.Count; i++)
        {
            cars[i].isSelected = i == index;
        }
    }
}
