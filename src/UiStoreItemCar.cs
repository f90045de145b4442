/*
 * Drives one car card in a scrolling store list. It fills the card from the car's settings, shows
 * the panel that matches the car's purchase state, and handles coin and blueprint purchases of the
 * car or of one of its skins. InitAsStoreItem must run first, because it sets the car index, the
 * sale manager and the skin preview that Update and the other methods read. Each frame, Update
 * hides cards far from the scroll center, scales the visible card by its distance from center,
 * toggles its buttons and reads pad input for the skin strip. The price and blueprints fields are
 * shared: SetVisualContent and SetSkinVisual write them, and the buy methods charge whatever was
 * written last.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;


public class UiStoreItemCar : MonoBehaviour
{
    // Prefab references
    public GameObject mainContainer;
    /// <summary>
    /// Shows the car's name text, filled in InitAsStoreItem.
    /// </summary>
    public Text name;
    public Text capacity;
    /// <summary>
    /// ChangeSkin swaps this sprite between the car's own uiSprite and the uiSprite of the chosen
    /// skin.
    /// </summary>
    public Image carImage;
    public GameObject ribbonRare;
    /// <summary>
    /// Turned on by SetVisualContent only when the sale manager is active and this card's car is
    /// the sale car.
    /// </summary>
    public GameObject ribbonSale;
    public GameObject ribbonCrazy;
    public GameObject lockObject;
    /// <summary>
    /// The four content panels are state views; SetVisualContent hides all of them before it shows
    /// the one that matches the state.
    /// </summary>
    public GameObject contentBought;
    public GameObject contentUnlocked;
    public GameObject contentLocked;
    public GameObject contentSale;
    /// <summary>
    /// Shown together with contentLocked, both for an early-access car and for a locked skin.
    /// </summary>
    public GameObject blueprintUnlockObject;
    public Text unlockedPrice;
    public Text lockedPrice;
    /// <summary>
    /// Holds the early-access price, which is the amount charged; lockedPrice shows the regular
    /// coin price beside it.
    /// </summary>
    public Text lockedPriceEarlyAccess;
    public Text salePriceOld;
    public Text salePriceNew;
    public Text blueprintPrice;
    /// <summary>
    /// While an early-access card is visible, Update marks this text and textEarlyAccess dirty
    /// every frame.
    /// </summary>
    public Text textComplete;
    public Text textEarlyAccess;
    /// <summary>
    /// Enabled only for a bought car that is not crazy, and only while its card is centered.
    /// </summary>
    public Button carButton;
    public Button skinButton;
    /// <summary>
    /// Receives the "FadeOut" trigger from PlayNotificationAnimation.
    /// </summary>
    public Animator animator;
    public Animation coinScaleAnimation;
    public Animation earlyCoinScaleAnimation;
    public Animation blueprintsAnimation;
    /// <summary>
    /// The main car list. This card's distance from its center drives visibility and scale, and its
    /// onCenterIndex decides which buttons respond.
    /// </summary>
    public UiScrollRectCenter uiScrollRectCenter;
    public UiCenterOnChild uiCenterOnChild;
    /// <summary>
    /// The skin strip. Slot 0 is the default look (skin index -1), and slot i + 1 is
    /// skinSettings[i].
    /// </summary>
    public UiScrollRectCenter skinScrollRectCenter;
    public Image yellowElipseImage;
    public Button buyButtonUnlocked;
    public Button buyButtonEarly;
    public Button buyButtonSale;
    public Button blueprintButton;
    /// <summary>
    /// Both lights start off in InitAsStoreItem and are flashed by CarLightAnimation after a
    /// purchase.
    /// </summary>
    public GameObject lightLeft;
    public GameObject lightRight;
    /// <summary>
    /// Pad focus outline, switched by UpdatePadSelection.
    /// </summary>
    public GameObject outline;

    // Store references
    public Transform infoPlaceholder;
    /// <summary>
    /// InitAsStoreItem reparents the transforms below onto their placeholders and zeroes their
    /// local positions, choosing the set by whether the card sits in the top row or the bottom row.
    /// </summary>
    public Transform scalablePlaceholder;
    public Transform scalableObject;
    public Transform infoObject;
    public Transform panelPlaceholder;
    public Transform panelTransform;
    public Transform contentsPlaceholder;
    public Transform contentsTransform;
    public Transform clBuyTransform;
    public Transform clBuyTransformPlaceholder;
    public Transform clLockEarlyTransform;
    public Transform clLockEarlyPlaceholder;

    public Transform saleBuyTransform;
    public Transform saleBuyTransformPlaceholder;
    public Transform saleOffTransform;
    public Transform saleOffPlaceholder;

    public Transform contentUnlockedPlaceholder;
    public Transform contentUnlockedTransform;
    public Transform contentBoughtPlaceholder;
    public Transform contentBoughtTransform;

    public Transform skinPlaceholder;
    /// <summary>
    /// Row-specific roots that IE_ScaleAnimation grows to 1.2 when skin mode starts and shrinks
    /// back to 1 when it ends.
    /// </summary>
    public Transform scaleBottom;
    public Transform scaleTop;
    /// <summary>
    /// Holds the skin strip. In skin mode it is shown in place of panelTransform.
    /// </summary>
    public GameObject skin;
    public UiSkinAnimator skinAnimatior;

    /// <summary>
    /// When pad focus lands on any of these objects, UpdatePadSelection shows the outline.
    /// </summary>
    public GameObject[] focusableObjects;
    // Public properties
    public Image[] stars;
    public Image[] canisters;
    /// <summary>
    /// Three swatches: [0] is the default look, and [1] and [2] are skinSettings[0] and
    /// skinSettings[1].
    /// </summary>
    public Image[] skinColoredRect;
    /// <summary>
    /// Indexed by skin-strip slot. SetSkinOutline walks skinOutlines.Length and indexes
    /// skinOutlinesBlink with the same index, so the blink array needs at least as many entries.
    /// </summary>
    public GameObject[] skinOutlines;
    public UiFocusBlink[] skinOutlinesBlink;

    // Public variables
    [HideInInspector]
    public int currentCarIndex;
    [HideInInspector]
    public int currentCarOrderIndex;

    // Private properties/variables
    CarSaleManager carSaleManager;
    /// <summary>
    /// Coins charged by the next buy call. It holds the car price after SetVisualContent or the
    /// previewed skin's price after SetSkinVisual, whichever ran last.
    /// </summary>
    private int price; // carPrice / other
    /// <summary>
    /// Blueprint cost checked by ExecuteButtonUnlockForBlueprints, written by the same two methods
    /// under the same rule as price.
    /// </summary>
    private int blueprints; // carBlueprintPrice / skinBlueprintPrice
    /// <summary>
    /// True for cards with an odd listOrder. Row placement, scale root and up/down navigation all
    /// depend on it.
    /// </summary>
    private bool isCarInTop;
    /// <summary>
    /// The state currently displayed. It can differ from the stored car state while an icon
    /// notification for this car is pending.
    /// </summary>
    private CarState state = CarState.bought;

    /// <summary>
    /// -1 means the default look; any other value indexes skinSettings. The strip slot for a skin
    /// is this value plus 1.
    /// </summary>
    private int skinPreviewIndex;

    // Scale animation parameters
    private float referenceScale = 1f;
    private float SCALE_BOTTOM = 0.8f;
    private float SCALE_TOP = 0.8f;
    private float SCALE_MAX_INCREASE = 0.2f;
    /// <summary>
    /// Distance from center, in scroll units, over which the scale boost fades from full to zero.
    /// </summary>
    private float SCALE_DISTANCE = 350f;

    /// <summary>
    /// Starts true so the first IsVisible change to false actually deactivates mainContainer.
    /// </summary>
    bool mIsVisible = true;
    bool mIsSelected = false;
    /// <summary>
    /// Last pad selection seen, so the outline is recomputed only when the selection changes.
    /// </summary>
    GameObject focusLastSelectedObject;
    /// <summary>
    /// Tracks whether the skin strip held pad focus on the previous frame, so outlines are set once
    /// on entry and cleared once on exit.
    /// </summary>
    bool isFocusedSkinScroll;

    /// <summary>
    /// Runs every frame: decides visibility, scales and refreshes the visible card, then handles
    /// pad movement through the skin strip when this card is selected in skin mode.
    /// </summary>
    void Update()
    {
        // Scales the hide threshold with screen width. At 2000 px the ratio is 2, so cards farther
        // than 1600 units from center are hidden.
        float widthRatio = (Screen.width / 1000f);

        // While a sale is active, only the sale car's card is visible, whatever its scroll
        // distance.
        if (carSaleManager.IsActive)
        {
            if (currentCarIndex == carSaleManager.CarIndex)
                IsVisible = true;
            else
                IsVisible = false;
        }     
        else
        {
            if (uiScrollRectCenter.GetAbsDistanceFromCenter(currentCarOrderIndex) > 800f * widthRatio)
            {
                IsVisible = false;
            }
            else
            {
                IsVisible = true;
            }
        }
        

        // Hidden cards skip scaling, button updates and outline tracking.
        if (IsVisible)
        {
            if (state == CarState.earlyAccess)
            {
                textEarlyAccess.SetAllDirty();
                textComplete.SetAllDirty();
            }

            // Linear falloff of the boost. At distance 175 the factor is 1 - 175/350 = 0.5, so a
            // bottom card at 0.8 scales to 0.8 + 0.2 * 0.5 = 0.9. At 350 or more the factor is 0,
            // and the card sits at its rest scale.
            float factor = uiScrollRectCenter.GetAbsDistanceFromCenter(currentCarOrderIndex) <= SCALE_DISTANCE ? 1f - (uiScrollRectCenter.GetAbsDistanceFromCenter(currentCarOrderIndex) / SCALE_DISTANCE) : 0f;
            float scale = referenceScale + (SCALE_MAX_INCREASE * factor);
            scalableObject.localScale = new Vector2(scale, scale);

            UpdateButtonInteractability();


            // Pad focus
            if (Singleton<Controller>.Instance.IsEnabled)
            {
                // The outline is re-evaluated only on frames where the pad selection has changed.
                if (Controller.selectedGameObject != focusLastSelectedObject)
                {
                    focusLastSelectedObject = Controller.selectedGameObject;
                    UpdatePadSelection();
                }
            }
        }


        // Update focus when skin is on focus mode
        if (Singleton<Controller>.Instance.IsEnabled
            && isSelected
            && Singleton<UiManagerMenu>.Instance.uiScreenStoreCars.IsSkinMode
            && skinScrollRectCenter.isSelectedByPad)
        {
            // On the first frame of strip focus, lights the outline on the slot of the current
            // preview. Skin 0 maps to slot 1.
            if (isFocusedSkinScroll == false)
            {
                isFocusedSkinScroll = true;
                SetSkinOutline(skinPreviewIndex + 1);
            }

            // Update skin with keyboard/pad
            int leftStickDir = Singleton<Controller>.Instance.pad.GetDirection(ControllerAnalogs.LSX);
            int rightStickDir = Singleton<Controller>.Instance.pad.GetDirection(ControllerAnalogs.RSX);

            if (Singleton<Controller>.Instance.pad.isPressed(ControllerButtons.DPAD_RIGHT) || leftStickDir == 1 || rightStickDir == 1)
            {
                // Bounded by the outline count. With 3 outlines and slot 2 centered, 2 + 1 < 3
                // fails and the strip stays put.
                if (skinScrollRectCenter.currentCenteredIndex + 1 < skinOutlines.Length)
                    skinScrollRectCenter.CenterOn(skinScrollRectCenter.currentCenteredIndex + 1, 5f);
            }

            if (Singleton<Controller>.Instance.pad.isPressed(ControllerButtons.DPAD_LEFT) || leftStickDir == -1 || rightStickDir == -1)
            {
                // Stops at slot 0, the default look.
                if (skinScrollRectCenter.currentCenteredIndex - 1 >= 0)
                    skinScrollRectCenter.CenterOn(skinScrollRectCenter.currentCenteredIndex - 1, 5f);
            }
        }
        else if (isFocusedSkinScroll)
        {
            // Leaving strip focus clears every outline, because index -1 matches no slot.
            isFocusedSkinScroll = false;
            SetSkinOutline(-1);
        }
    }

    /// <summary>
    /// Lights the outline and blink focus for one strip slot and clears the rest. The chosen slot
    /// lights only when the pad is enabled and holds the strip, so calls without pad focus clear
    /// every slot.
    /// </summary>
    private void SetSkinOutline(int index)
    {
        for (int i = 0; i < skinOutlines.Length; i++)
        {
            if (i == index
                && Singleton<Controller>.Instance.IsEnabled
                && skinScrollRectCenter.isSelectedByPad)
            {
                skinOutlines[i].SetActive(true);
                skinOutlinesBlink[i].isExternalFocus = true;
            }
            else {
                skinOutlines[i].SetActive(false);
                skinOutlinesBlink[i].isExternalFocus = false;
            }
        }
    }

    /// <summary>
    /// Only the centered card gets working buttons; every other card disables them and turns
    /// uiCenterOnChild back on.
    /// </summary>
    void UpdateButtonInteractability()
    {
        if (uiScrollRectCenter.onCenterIndex == currentCarOrderIndex)
        {
            uiCenterOnChild.enabled = false;

            if(state == CarState.bought)
            {
                // A bought crazy car leaves carButton as it already was; it is never enabled here.
                if (!Singleton<GameSettings>.Instance.CarPreferences.carSettings[currentCarIndex].crazy)
                    carButton.enabled = true;
            }
            else
            {
                carButton.enabled = false;
            }
            
            buyButtonEarly.enabled = true;
            buyButtonUnlocked.enabled = true;
            blueprintButton.enabled = true;
            skinButton.enabled = true;
        }
        else
        {
            uiCenterOnChild.enabled = true;
            carButton.enabled = false;
            buyButtonEarly.enabled = false;
            buyButtonUnlocked.enabled = false;
            blueprintButton.enabled = false;
            skinButton.enabled = false;
        }
    }

    /// <summary>
    /// Sets up the card for one car. listOrder parity chooses the row layout; the rest fills texts,
    /// skin swatches and the state panel from the car's settings.
    /// </summary>
    public void InitAsStoreItem(int carIndex, int listOrder)
    {
        lightLeft.SetActive(false);
        lightRight.SetActive(false);

        // On 16:9 screens both rows rest at 0.7 instead of 0.8; the boost and its distance stay
        // the same.
        if (Singleton<UiManagerMenu>.Instance.screenAspectRatio == UiManagerMenu.ScreenAspectRatio._16_9)
        {
            SCALE_BOTTOM = 0.7f;
            SCALE_TOP = 0.7f;
            SCALE_MAX_INCREASE = 0.2f;
            SCALE_DISTANCE = 350f;
        }

        // Odd positions go to the top row, so listOrder 3 gives 3 % 2 = 1 and a top card. Top
        // cards move the car image and info onto their placeholders; bottom cards move the panel
        // and content groups instead.
        if ((listOrder % 2) > 0)
        {
            scalableObject.SetParent(scalablePlaceholder);
            scalableObject.localPosition = Vector2.zero;

            infoObject.SetParent(infoPlaceholder);
            infoObject.localPosition = Vector2.zero;
            referenceScale = SCALE_TOP;
            isCarInTop = true;
        }
        else
        {
            panelTransform.SetParent(panelPlaceholder);
            panelTransform.localPosition = Vector2.zero;

            contentsTransform.SetParent(contentsPlaceholder);
            contentsTransform.localPosition = Vector2.zero;

            clBuyTransform.SetParent(clBuyTransformPlaceholder);
            clBuyTransform.localPosition = Vector2.zero;

            clLockEarlyTransform.SetParent(clLockEarlyPlaceholder);
            clLockEarlyTransform.localPosition = Vector2.zero;

            saleBuyTransform.SetParent(saleBuyTransformPlaceholder);
            saleBuyTransform.localPosition = Vector2.zero;

            saleOffTransform.SetParent(saleOffPlaceholder);
            saleOffTransform.localPosition = Vector2.zero;

            contentUnlockedTransform.SetParent(contentUnlockedPlaceholder);
            contentUnlockedTransform.localPosition = Vector2.zero;

            contentBoughtTransform.SetParent(contentBoughtPlaceholder);
            contentBoughtTransform.localPosition = Vector2.zero;

            referenceScale = SCALE_BOTTOM;
            isCarInTop = false;
        }

        CarPreferences carPreferences = Singleton<GameSettings>.Instance.CarPreferences;
        CarSettings car = carPreferences.carSettings[carIndex];

        currentCarIndex = carIndex;
        // currentCarIndex must be set before this line and before ChangeSkin and SetVisualContent,
        // which all read it.
        currentCarOrderIndex = carPreferences.GetCarOrderIndex(currentCarIndex);
        carSaleManager = carPreferences.carSaleManager;
        skinPreviewIndex = car.selectedSkin;

        // ChangeSkin ends in SetSkinVisual, which toggles content panels. SetVisualContent below
        // runs afterwards, so the car-state panels win.
        ChangeSkin(skinPreviewIndex);

        name.text = car.name;
        capacity.text = car.engine;
        // Stars and fuel capacity are read as fractions from 0 to 1 by SetStars and SetCanisters.
        SetStars(car.stars);
        SetCanisters(car.fuelCapacity);
        ribbonRare.SetActive(car.rare);
        ribbonCrazy.SetActive(car.crazy);


        // For a pending icon notification on this car, with no sale running, the card shows the
        // previous state so that PlayNotificationAnimation can later play the change.
        if(Singleton<GameSettings>.Instance.data.carIconNotification.show && Singleton<GameSettings>.Instance.data.carIconNotification.index == carIndex && !carPreferences.carSaleManager.IsActive)
        {
            state = Singleton<GameSettings>.Instance.data.carIconNotification.previousState;
        }
        else
        {
            state = car.state;
        }

        SetVisualContent(state);

        // The skin strip reports each newly centered slot to OnCenter, which previews that skin.
        skinScrollRectCenter.onCenter = OnCenter;

        // Set Skin rect
        if (car.skinRectSprite != null)
        {
            // With a sprite, the swatch is tinted white so the sprite shows unaltered; without
            // one, it is a flat swatch in the car's skinColor. This block reads skinSettings[0]
            // and skinSettings[1], so the car needs at least two skins.
            skinColoredRect[0].color = Color.white;
            skinColoredRect[0].sprite = car.skinRectSprite;
        }
        else
            skinColoredRect[0].color = car.skinColor;
        

        if (car.skinSettings[0].skinRectSprite != null)
        {
            skinColoredRect[1].color = Color.white;
            skinColoredRect[1].sprite = car.skinSettings[0].skinRectSprite;
        }
        else
            skinColoredRect[1].color = car.skinColor;

        if (car.skinSettings[1].skinRectSprite != null)
        {
            skinColoredRect[2].color = Color.white;
            skinColoredRect[2].sprite = car.skinSettings[1].skinRectSprite;
        }
        else
            skinColoredRect[2].color = car.skinColor;

        // Crazy cars never offer the car button, whatever state was set above.
        if (car.crazy)
            carButton.enabled = false;
    }

    /// <summary>
    /// Call when notification is activated
    /// </summary> 
    public void PlayNotificationAnimation()
    {
        // Reads the stored state rather than the state field, which may still show the
        // pre-notification state.
        CarPreferences carPreferences = Singleton<GameSettings>.Instance.CarPreferences;
        CarSettings car = carPreferences.carSettings[currentCarIndex];

        // start coin animation if the notification came for buy with coins
        if(Singleton<GameSettings>.Instance.data.carIconNotification.hasEnoughtCoins && Singleton<GameSettings>.Instance.data.carIconNotification.currentState == Singleton<GameSettings>.Instance.data.carIconNotification.previousState)
        {
            // The coin animation plays only when the notification reports enough coins and the
            // state has not changed since it was raised.
            PlayCoinsNotificationAnimation();
        }
        else
        {
            // Otherwise the blueprint animation plays for an unlocked car, and the card fades out
            // either way.
            if (car.state == CarState.unlocked)
                blueprintsAnimation.Play();

            animator.SetTrigger("FadeOut");
        }
    }

    public void PlayCoinsNotificationAnimation()
    {
        // Re-enables menu input before the coin scale animation plays.
        Singleton<UiManagerMenu>.Instance.allowInputs = true;

        CarPreferences carPreferences = Singleton<GameSettings>.Instance.CarPreferences;
        CarSettings car = carPreferences.carSettings[currentCarIndex];

        // Picks the coin animation that matches where the buy price sits: the unlocked price or
        // the early-access price.
        if (car.state == CarState.unlocked)
        {
            coinScaleAnimation.Play();
        }
        else if (car.state == CarState.earlyAccess)
        {
            earlyCoinScaleAnimation.Play();
        }
    }

    /// <summary>
    /// Set buttons, labels, panels depending on state
    /// </summary>
    public void SetVisualContent(CarState state) 
    {
        // Stored so that Update, the isSelected setter and IE_SwitchInfoPanel use the same state.
        this.state = state;

        CarPreferences carPreferences = Singleton<GameSettings>.Instance.CarPreferences;
        CarSettings car = carPreferences.carSettings[currentCarIndex];

        // reset visual objects state
        contentSale.SetActive(false);
        contentBought.SetActive(false);
        contentUnlocked.SetActive(false);
        contentLocked.SetActive(false);
        lockObject.SetActive(false);
        blueprintUnlockObject.SetActive(false);
        yellowElipseImage.enabled = false;
        ribbonSale.SetActive(false);
        skinButton.gameObject.SetActive(false);

        // update visuals
        if (state == CarState.bought)
        {
            contentBought.SetActive(true);
            
            // Crazy cars get neither the car button nor the skin button.
            if(!car.crazy)
                carButton.enabled = true;

            yellowElipseImage.enabled = true;

            if (!car.crazy)
                skinButton.gameObject.SetActive(true);
        }
        else if (state == CarState.unlocked)
        {
            // The sale view applies only when the sale manager is active and this car is its sale
            // car. With coinPrice 5000 and a sale price of 3500, the old text shows 5000, the new
            // text shows 3500, and 3500 is charged.
            if (carPreferences.carSaleManager.IsActive && carPreferences.carSaleManager.CarIndex == currentCarIndex)
            {
                contentSale.SetActive(true);
                salePriceOld.text = Functions.GetCurrencyFormat(car.coinPrice);
                salePriceNew.text = Functions.GetCurrencyFormat(carPreferences.carSaleManager.SalePrice);
                price = carPreferences.carSaleManager.SalePrice;
                carButton.enabled = false;
                ribbonSale.SetActive(true);
            }
            else
            {
                contentUnlocked.SetActive(true);
                unlockedPrice.text = Functions.GetCurrencyFormat(car.coinPrice);
                price = car.coinPrice;
                carButton.enabled = false;
            }
        }
        else if (state == CarState.earlyAccess)
        {
            // Early access shows both the coin and blueprint routes. The charged price is
            // coinPriceEarlyAccess, and blueprints takes the car's blueprint price.
            blueprintUnlockObject.SetActive(true);
            contentLocked.SetActive(true);
            lockedPrice.text = Functions.GetCurrencyFormat(car.coinPrice);
            lockedPriceEarlyAccess.text = Functions.GetCurrencyFormat(car.coinPriceEarlyAccess);
            price = car.coinPriceEarlyAccess;
            blueprintPrice.text = car.blueprintPrice.ToString();
            blueprints = car.blueprintPrice;
            // The out parameters carry the level and percent only when ExistReward returns true.
            int level = 0;
            int percent = 0;
            // level and percent are filled only when the reward exists; the fallback text is
            // used otherwise.
            if(Singleton<GameSettings>.Instance.LevelPreferences.ExistReward(Rewards.UnlockCarPrice, false, out level, out percent))
                textComplete.text = string.Format(I2.Loc.ScriptLocalization.Get("COMPLETE PERCENT IN"), percent, level);
            else
                textComplete.text = I2.Loc.ScriptLocalization.Get("EARLY ACCESS PRICE");

            carButton.enabled = false;
        }
        else if (state == CarState.locked)
        {
            // A locked car only shows the lock. price and blueprints keep whatever was written
            // last.
            lockObject.SetActive(true);
            carButton.enabled = false;
        }
    }

    /// <summary>
    /// Set the stars fill
    /// </summary>
    /// <param name="percent"></param>
    public void SetStars(float percent)
    {
        // Splits a 0..1 value across the stars in equal shares. With 5 stars and 0.5, each share
        // is 0.2: stars 0 and 1 fill, star 2 gets about 0.1 / 0.2 = 0.5, and stars 3 and 4 stay
        // empty. Values of 0 or below empty all stars, and values of 1 or more fill all of them.
        if (stars != null && stars.Length > 0)
        {
            float portion = (1f / stars.Length);
            float excess = percent;

            for (int i = 0; i < stars.Length; i++)
            {
                if (excess > 0)
                {
                    // A full share fills the star and is taken from the remainder; a partial share
                    // fills proportionally and uses up the rest.
                    if (excess >= portion)
                    {
                        excess -= portion;
                        stars[i].fillAmount = 1f;
                    }
                    else
                    {
                        stars[i].fillAmount = (excess / portion);
                        excess = 0f;
                    }
                }
                else
                {
                    stars[i].fillAmount = 0f;
                }
            }
        }
    }

    /// <summary>
    /// Set the canisters fill
    /// </summary>
    public void SetCanisters(float percent)
    {
        // Same share scheme as SetStars. With 4 canisters and 0.6, each share is 0.25: two fill,
        // the third gets about 0.1 / 0.25 = 0.4, and the fourth stays empty.
        if (canisters != null && canisters.Length > 0)
        {
            float portion = (1f / canisters.Length);
            float excess = percent;

            for (int i = 0; i < canisters.Length; i++)
            {
                if (excess > 0)
                {
                    if (excess >= portion)
                    {
                        excess -= portion;
                        canisters[i].fillAmount = 1f;
                    }
                    else
                    {
                        canisters[i].fillAmount = (excess / portion);
                        excess = 0f;
                    }
                }
                else
                {
                    canisters[i].fillAmount = 0f;
                }
            }
        }
    }

    /// <summary>
    /// Buy via coins the car
    /// </summary>
    public void ExecuteButtonSaleBuy()
    {
        // Buys the sale car at the price stored by SetVisualContent. If BuyForPrice returns false,
        // only the no-coins sound and TriedBuy run, and nothing else changes.
        if (Singleton<GameSettings>.Instance.BuyForPrice(price))
        {
            // The car is marked bought before the offer is accepted and before CheckAndSetStates
            // and the store redraw run.
            Singleton<GameSettings>.Instance.CarPreferences.carSettings[currentCarIndex].state = CarState.bought;
            CarPreferences carPref = Singleton<GameSettings>.Instance.CarPreferences;

            Singleton<GameSettings>.Instance.CarPreferences.carSaleManager.AcceptOffer();

            // notify for new car available
            Singleton<GameSettings>.Instance.ResetTryOldLevelsNotification(); // add notification if some level is available to play

            Singleton<GameSettings>.Instance.data.boughtNewCar = true;
            Singleton<RateAppManager>.Instance.BoughtNewCar();
            // The bought car becomes the selected car.
            Singleton<GameSettings>.Instance.CarPreferences.selectedCarIndex = currentCarIndex;
            Singleton<GameSettings>.Instance.CarPreferences.CheckAndSetStates();
            // Clears the pending icon notification, so InitAsStoreItem stops substituting the
            // previous state for this car.
            Singleton<GameSettings>.Instance.data.carIconNotification.show = false;
            Singleton<UiManagerMenu>.Instance.uiScreenStoreCars.UpdateVisual();
            Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.BuyCar);

            // Select bought state
            yellowElipseImage.enabled = true;

            // play animations
            if (carPref.carSettings[currentCarIndex].showMenuLights)
                PlayCarLightAnimation();

            // Saves after every state change above has been applied.
            Singleton<GameSettings>.Instance.SaveAll();


            // Update disabled to current actions
            isSelected = true;


            // log event
            GAController.PurchaseEvent purchaseEvent;
            purchaseEvent = new GAController.PurchaseEvent();
            purchaseEvent.type = "auto";
            purchaseEvent.action = "koupe";
            purchaseEvent.name = Singleton<GameSettings>.Instance.CarPreferences.carSettings[currentCarIndex].name;
            // Logs the amount actually charged, the sale price.
            purchaseEvent.priceCoin = price;
            GAController.Instance.logPurchaseEvent(purchaseEvent);
        }
        else
        {
            Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.NoCoins);
            Singleton<GameSettings>.Instance.TriedBuy();
        }
    }

    /// <summary>
    /// Buy via coins the car
    /// </summary>
    public void ExecuteButtonUnlockedBuy()
    {
        // Buys whatever the unlocked panel offers: in skin mode the previewed skin at the price
        // SetSkinVisual stored, otherwise the car at its coin price.
        if (Singleton<GameSettings>.Instance.BuyForPrice(price))
        {
            if (Singleton<UiManagerMenu>.Instance.uiScreenStoreCars.IsSkinMode) // Apply to skin
            {
                // Marks the previewed skin bought and selected; SetSkinVisual then switches the
                // panel to the bought view.
                Singleton<GameSettings>.Instance.CarPreferences.carSettings[currentCarIndex].skinSettings[skinPreviewIndex].state = SkinState.bought;
                Singleton<GameSettings>.Instance.CarPreferences.carSettings[currentCarIndex].selectedSkin = skinPreviewIndex;
                SetSkinVisual(skinPreviewIndex);
                Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.BuyCar);

                CarPreferences carPref = Singleton<GameSettings>.Instance.CarPreferences;

                // play animations
                if (carPref.carSettings[currentCarIndex].showMenuLights)
                    PlayCarLightAnimation();

                Singleton<GameSettings>.Instance.SaveAll();


                // Update disabled to current actions
                isSelected = true;


                // log event
                GAController.PurchaseEvent purchaseEvent;
                purchaseEvent = new GAController.PurchaseEvent();
                purchaseEvent.name = "SKIN-" + Singleton<GameSettings>.Instance.CarPreferences.carSettings[currentCarIndex].name;
                purchaseEvent.priceCoin = price;
                GAController.Instance.logPurchaseEvent(purchaseEvent);
            }
            else // Apply to car
            {
                // Same car-purchase sequence as the sale buy, without accepting a sale offer.
                Singleton<GameSettings>.Instance.CarPreferences.carSettings[currentCarIndex].state = CarState.bought;
                Singleton<GameSettings>.Instance.ResetTryOldLevelsNotification(); // add notification if some level is available to play
                Singleton<GameSettings>.Instance.data.boughtNewCar = true;
                Singleton<RateAppManager>.Instance.BoughtNewCar();
                Singleton<GameSettings>.Instance.CarPreferences.selectedCarIndex = currentCarIndex;
                Singleton<GameSettings>.Instance.CarPreferences.CheckAndSetStates();
                Singleton<GameSettings>.Instance.data.carIconNotification.show = false;
                Singleton<UiManagerMenu>.Instance.uiScreenStoreCars.UpdateVisual();
                Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.BuyCar);

                // Select bought state
                yellowElipseImage.enabled = true;

                CarPreferences carPref = Singleton<GameSettings>.Instance.CarPreferences;

                // play animations
                if (carPref.carSettings[currentCarIndex].showMenuLights)
                    PlayCarLightAnimation();

                Singleton<GameSettings>.Instance.SaveAll();


                // Update disabled to current actions
                isSelected = true;


                // log event
                GAController.PurchaseEvent purchaseEvent;
                purchaseEvent = new GAController.PurchaseEvent();
                purchaseEvent.type = "auto";
                purchaseEvent.action = "koupe";
                purchaseEvent.name = Singleton<GameSettings>.Instance.CarPreferences.carSettings[currentCarIndex].name;
                purchaseEvent.priceCoin = price;
                GAController.Instance.logPurchaseEvent(purchaseEvent);
            }
        }
        else
        {
            Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.NoCoins);
            Singleton<GameSettings>.Instance.TriedBuy();
        }
    }

    /// <summary>
    /// Buy via coins the car or skin based on the current skin mode
    /// </summary>
    public void ExecuteButtonLockedButy()
    {
        // Early-access purchase. price holds coinPriceEarlyAccess for the car or for the previewed
        // locked skin, depending on which view last wrote it.
        if (Singleton<GameSettings>.Instance.BuyForPrice(price))
        {
            if (Singleton<UiManagerMenu>.Instance.uiScreenStoreCars.IsSkinMode) // Apply to skin
            {
                // A skin bought here follows the same steps as an unlocked skin purchase; only the
                // logged type and action differ.
                Singleton<GameSettings>.Instance.CarPreferences.carSettings[currentCarIndex].skinSettings[skinPreviewIndex].state = SkinState.bought;
                Singleton<GameSettings>.Instance.CarPreferences.carSettings[currentCarIndex].selectedSkin = skinPreviewIndex;
                SetSkinVisual(skinPreviewIndex);
                Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.BuyCar);

                CarPreferences carPref = Singleton<GameSettings>.Instance.CarPreferences;

                // play animations
                if (carPref.carSettings[currentCarIndex].showMenuLights)
                    PlayCarLightAnimation();

                Singleton<GameSettings>.Instance.SaveAll();


                // Update disabled to current actions
                isSelected = true;


                // log event
                GAController.PurchaseEvent purchaseEvent;
                purchaseEvent = new GAController.PurchaseEvent();
                purchaseEvent.type = "auto skin";
                purchaseEvent.action = "koupe-earlyacces";
                purchaseEvent.name = Singleton<GameSettings>.Instance.CarPreferences.carSettings[currentCarIndex].name;
                purchaseEvent.priceCoin = price;
                GAController.Instance.logPurchaseEvent(purchaseEvent);
            }
            else // Apply to car
            {
                // Car branch: same steps as the unlocked car purchase.
                Singleton<GameSettings>.Instance.CarPreferences.carSettings[currentCarIndex].state = CarState.bought;
                Singleton<GameSettings>.Instance.ResetTryOldLevelsNotification(); // add notification if some level is available to play
                Singleton<GameSettings>.Instance.data.boughtNewCar = true;
                Singleton<RateAppManager>.Instance.BoughtNewCar();
                Singleton<GameSettings>.Instance.CarPreferences.selectedCarIndex = currentCarIndex;
                Singleton<GameSettings>.Instance.CarPreferences.CheckAndSetStates();
                Singleton<GameSettings>.Instance.data.carIconNotification.show = false;
                Singleton<UiManagerMenu>.Instance.uiScreenStoreCars.UpdateVisual();
                Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.BuyCar);

                CarPreferences carPref = Singleton<GameSettings>.Instance.CarPreferences;

                // play animations
                if (carPref.carSettings[currentCarIndex].showMenuLights)
                    PlayCarLightAnimation();

                Singleton<GameSettings>.Instance.SaveAll();

                // Update disabled to current actions
                isSelected = true;

                // log event
                GAController.PurchaseEvent purchaseEvent;
                purchaseEvent = new GAController.PurchaseEvent();
                purchaseEvent.type = "auto";
                purchaseEvent.action = "koupe-earlyacces";
                purchaseEvent.name = Singleton<GameSettings>.Instance.CarPreferences.carSettings[currentCarIndex].name;
                purchaseEvent.priceCoin = price;
                GAController.Instance.logPurchaseEvent(purchaseEvent);
            }

        }
        else
        {
            Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.NoCoins);
            Singleton<GameSettings>.Instance.TriedBuy();
        }
    }

    /// <summary>
    /// Activated skin mode
    /// </summary>
    public void ExecuteButtonSelectCar()
    {
        // Turns on skin mode on the store screen. This has the same effect as ExecuteSkinButton.
        Singleton<UiManagerMenu>.Instance.uiScreenStoreCars.IsSkinMode = true;
        Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click);
    }

    /// <summary>
    /// Buy via blueprint. Car if not in Skin mode, otherwise Skin
    /// </summary>
    public void ExecuteButtonUnlockForBlueprints()
    {
        // Checks the blueprint cost against the player's stock. This method only opens the
        // confirmation popup; it deducts nothing itself.
        if (blueprints <= Singleton<GameSettings>.Instance.data.blueprints)
        {
            if (Singleton<UiManagerMenu>.Instance.uiScreenStoreCars.IsSkinMode) // Buy skin
            {
                Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click);
                Singleton<PopupManager>.Instance.ShowUnlockItemCarSkinPopup(currentCarIndex, skinPreviewIndex, blueprints);
            }
            else // Buy car
            {
                Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click);
                Singleton<PopupManager>.Instance.ShowUnlockItemCarPopup(currentCarIndex, blueprints);
            }
        }
        else
        {
            Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.NoCoins);
            // When blueprints are short, a fixed popup plus the no-coins sound replace the unlock
            // popup.
            Singleton<PopupManager>.Instance.ShowSimplePopup(I2.Loc.ScriptLocalization.Get("TEXT POPUP1 TITLE"), I2.Loc.ScriptLocalization.Get("TEXT POPUP1 DESC"), null);
        }
    }

    /// <summary>
    /// Open UI skin scroll
    /// </summary>
    public void ExecuteSkinButton()
    {
        Singleton<UiManagerMenu>.Instance.uiScreenStoreCars.IsSkinMode = true;

        Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click);
    }

    /// <summary>
    /// Vertical context mode
    /// </summary>
    public void ActivateSkinMode()
    {
        // Grows this row's scale root to 1.2 and starts the panel swap; the two coroutines run
        // side by side.
        if (isCarInTop)
            StartCoroutine(IE_ScaleAnimation(scaleTop, true));
        else
            StartCoroutine(IE_ScaleAnimation(scaleBottom, true));

        StartCoroutine(IE_SwitchInfoPanel(true));

        // Moves pad focus onto the skin strip.
        Controller.selectedGameObject = skinScrollRectCenter.selectable.gameObject;
    }

    /// <summary>
    /// Deactivates vertical context mode
    /// </summary>
    public void DeactivateSkinMode()
    {
        // Shrinks the scale root back to 1 and swaps the standard panel back in.
        if (isCarInTop)
            StartCoroutine(IE_ScaleAnimation(scaleTop, false));
        else
            StartCoroutine(IE_ScaleAnimation(scaleBottom, false));

        StartCoroutine(IE_SwitchInfoPanel(false));
    }

    /// <summary>
    /// Moves the car object from pos to another position
    /// </summary>
    public void MoveToPosition(Vector2 position)
    {
        // Forces z to 0 for the target position.
        StartCoroutine(IE_MoveToPosition(mainContainer.transform, new Vector3(position.x, position.y, 0f)));
    }

    /// <summary>
    /// Changes uniform scale at 1 unit per second until it reaches 1.2 (expand) or 1 (shrink), then
    /// snaps to the end value. Going from 1 to 1.2 takes about 0.2 s.
    /// </summary>
    IEnumerator IE_ScaleAnimation(Transform tObject, bool expand)
    {
        WaitForEndOfFrame wait = new WaitForEndOfFrame();

        while (true)
        {
            if (expand)
            {
                tObject.localScale += new Vector3(Time.deltaTime * 1f, Time.deltaTime * 1f, Time.deltaTime * 1f);

                if (tObject.localScale.x >= 1.2f)
                {
                    tObject.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                    break;
                }
            }
            else
            {
                tObject.localScale -= new Vector3(Time.deltaTime * 1f, Time.deltaTime * 1f, Time.deltaTime * 1f);

                if (tObject.localScale.x <= 1f)
                {
                    tObject.localScale = new Vector3(1f, 1f, 1f);
                    break;
                }
            }

            // Waits one frame between steps, so the speed follows Time.deltaTime.
            yield return wait;
        }
    }

    /// <summary>
    /// Animation that moves the item
    /// </summary>
    IEnumerator IE_MoveToPosition(Transform tObject, Vector3 position)
    {
        // The store flag stays false while the card moves. IE_SwitchInfoPanel waits for it to
        // become true before it re-enables input.
        Singleton<UiManagerMenu>.Instance.uiScreenStoreCars.isCarsOnRightPosition = false;

        WaitForEndOfFrame wait = new WaitForEndOfFrame();

        while (true)
        {
            // Closes a fraction of the remaining gap each frame. At 60 fps that is 7/60, about
            // 11.7 percent, which gives an ease-out.
            tObject.localPosition = Vector3.Lerp(tObject.localPosition, position, Time.deltaTime * 7f);

            // Snaps to the target once within 1 unit, measured in x and y only, and raises the
            // flag again.
            if (Vector2.Distance(tObject.localPosition, position) <= 1f)
            {
                tObject.localPosition = position;
                Singleton<UiManagerMenu>.Instance.uiScreenStoreCars.isCarsOnRightPosition = true;
                break;
            }

            yield return wait;
        }
    }

    /// <summary>
    /// Fades the info panel out at 5 per second (about 0.2 s from full), swaps the content while
    /// alpha is 0, and fades back in. Menu input stays blocked until alpha reaches 1 and the cars
    /// are in position. infoObject must carry a CanvasGroup.
    /// </summary>
    IEnumerator IE_SwitchInfoPanel(bool skinMode)
    {
        bool hide = true;

        CanvasGroup infoCanvas = infoObject.GetComponent<CanvasGroup>();

        WaitForEndOfFrame wait = new WaitForEndOfFrame();

        Singleton<UiManagerMenu>.Instance.allowInputs = false;

        while (true)
        {
            if (skinMode) // hide to show skin
            {
                if (hide)
                {
                    infoCanvas.alpha -= Time.deltaTime * 5f;

                    if (infoCanvas.alpha <= 0f) // hide ended
                    {
                        hide = false; // invert mode

                        // Bottom-row cards move the skin strip onto its placeholder; top-row cards
                        // leave it where it is.
                        if(!isCarInTop)
                        {
                            skin.transform.SetParent(skinPlaceholder);
                            skin.transform.localPosition = Vector2.zero;
                        }
                        

                        // open skin objects
                        panelTransform.gameObject.SetActive(false);
                        skin.gameObject.SetActive(true);
                        skinScrollRectCenter.Activate();
                        CarPreferences carPreferences = Singleton<GameSettings>.Instance.CarPreferences;
                        CarSettings car = carPreferences.carSettings[currentCarIndex];
                    



                        // focus the first skin that is not bought

                        for (int i = 0; i < 2; i++)
                        {
                            if (car.skinSettings[i].state != SkinState.bought)
                            {
                                skinPreviewIndex = i;
                                break;
                            }
                        }
                        // Strip slots are skin index plus 1, so skin 0 centers slot 1.
                        skinScrollRectCenter.CenterOn((skinPreviewIndex + 1), 13);
                        // Updates the image and the skin price panel for the previewed skin.
                        ChangeSkin(skinPreviewIndex); // change skin to set info panel
                        textComplete.text = I2.Loc.ScriptLocalization.Get("EARLY ACCESS PRICE");
                        carButton.enabled = false;
                        skinButton.gameObject.SetActive(false);

                    }
                }
                else
                {
                    // CanvasGroup clamps alpha to 0..1, so the fade-in stops at 1.
                    if (infoCanvas.alpha <= 1f)
                    {
                        infoCanvas.alpha += Time.deltaTime * 5f;
                    }

                    // Input returns only after the fade-in has finished and the cars have reached
                    // their positions.
                    if (infoCanvas.alpha >= 1f && Singleton<UiManagerMenu>.Instance.uiScreenStoreCars.isCarsOnRightPosition)
                    {
                        Singleton<UiManagerMenu>.Instance.allowInputs = true;
                        break;
                    }
                }
            }
            else
            {
                if (hide)
                {
                    infoCanvas.alpha -= Time.deltaTime * 5f;

                    if (infoCanvas.alpha <= 0f) // hide ended
                    {
                        hide = false; // invert mode

                        // open standard objects
                        skin.gameObject.SetActive(false);
                        panelTransform.gameObject.SetActive(true);
                        CarPreferences carPreferences = Singleton<GameSettings>.Instance.CarPreferences;
                        CarSettings car = carPreferences.carSettings[currentCarIndex];

                        // if car use different skin don't change skin visual
                        if (skinPreviewIndex != car.selectedSkin)
                        {
                            skinPreviewIndex = car.selectedSkin;
                            ChangeSkin(car.selectedSkin); // Apply bought skin visual
                        }

                        // Runs after ChangeSkin, so the car-state panels replace the skin panels.
                        SetVisualContent(state); // Set state

                        if (!car.crazy)
                            skinButton.gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (infoCanvas.alpha <= 1f)
                    {
                        infoCanvas.alpha += Time.deltaTime * 5f;
                    }

                    if (infoCanvas.alpha >= 1f && Singleton<UiManagerMenu>.Instance.uiScreenStoreCars.isCarsOnRightPosition)
                    {
                        Singleton<UiManagerMenu>.Instance.allowInputs = true;
                        // Setting isSelected restores pad focus to the card's main button for its
                        // state.
                        isSelected = true;
                        break;
                    }
                }
            }

            yield return wait;
        }
    }

    /// <summary>
    /// Activates or deactivates mainContainer only when the value changes, so Update can assign it
    /// every frame without repeated SetActive calls.
    /// </summary>
    public bool IsVisible
    {
        get
        {
            return mIsVisible;
        }

        set
        {
            if (value != mIsVisible)
            {
                mIsVisible = value;

                mainContainer.SetActive(mIsVisible);
            }
        }
    }

    //-----------------------------------------------------------------------
    // Play car light animation (when unlock new content)
    //-----------------------------------------------------------------------
    public void PlayCarLightAnimation()
    {
        StartCoroutine(CarLightAnimation());
    }

    /// <summary>
    /// Three flashes of both lights, each 0.2 s on after a 0.1 s wait, for 0.9 s in total.
    /// </summary>
    public IEnumerator CarLightAnimation()
    {
        yield return new WaitForSeconds(0.1f);

        lightLeft.SetActive(true);
        lightRight.SetActive(true);

        yield return new WaitForSeconds(0.2f);

        lightLeft.SetActive(false);
        lightRight.SetActive(false);

        yield return new WaitForSeconds(0.1f);

        lightLeft.SetActive(true);
        lightRight.SetActive(true);

        yield return new WaitForSeconds(0.2f);

        lightLeft.SetActive(false);
        lightRight.SetActive(false);

        yield return new WaitForSeconds(0.1f);

        lightLeft.SetActive(true);
        lightRight.SetActive(true);

        yield return new WaitForSeconds(0.2f);

        lightLeft.SetActive(false);
        lightRight.SetActive(false);
    }

    /// <summary>
    /// Previews a skin. -1 always becomes the selected skin; any other index becomes selected only
    /// if that skin is bought. The image changes to the previewed skin either way.
    /// </summary>
    public void ChangeSkin(int skinIndex)
    {
        CarPreferences carPreferences = Singleton<GameSettings>.Instance.CarPreferences;
        CarSettings car = carPreferences.carSettings[currentCarIndex];

        if (skinIndex > -1)
        {
            if (car.skinSettings[skinIndex].state == SkinState.bought)
            {
                car.selectedSkin = skinIndex;
            }
        }
        else
        {
            car.selectedSkin = skinIndex;
        }

        // The image changes only when the car has a uiSprite.
        if (car.uiSprite != null)
        {
            if (skinIndex == -1)
            {
                carImage.sprite = car.uiSprite;
            }
            else
            {
                carImage.sprite = car.skinSettings[skinIndex].uiSprite;
            }
        }

        // SetSkinVisual also stores skinIndex as skinPreviewIndex and rewrites price and
        // blueprints when the skin is not bought.
        SetSkinVisual(skinIndex);
    }

    public void SetSkinVisual()
    {
        SetSkinVisual(skinPreviewIndex);
    }

    /// <summary>
    /// Shows the panel for a skin's state and writes that skin's price. contentSale and lockObject
    /// are not touched here.
    /// </summary>
    public void SetSkinVisual(int skinIndex)
    {
        skinPreviewIndex = skinIndex;

        CarPreferences carPreferences = Singleton<GameSettings>.Instance.CarPreferences;
        CarSettings car = carPreferences.carSettings[currentCarIndex];

        blueprintUnlockObject.SetActive(false);
        contentLocked.SetActive(false);
        contentBought.SetActive(false);
        contentUnlocked.SetActive(false);

        // The default look, -1, counts as owned and shows the bought panel.
        if (skinIndex == -1)
        {
            contentLocked.SetActive(false);
            contentBought.SetActive(true);
        }
        else
        if (car.skinSettings[skinIndex].state == SkinState.bought)
        {
            contentBought.SetActive(true);
        }
        else if (car.skinSettings[skinIndex].state == SkinState.unlocked)
        {
            contentUnlocked.SetActive(true);

            unlockedPrice.text = Functions.GetCurrencyFormat(car.skinSettings[skinIndex].coinPrice);
            price = car.skinSettings[skinIndex].coinPrice;
        }
        else if (car.skinSettings[skinIndex].state == SkinState.locked)
        {
            // A locked skin offers the early-access coin price and the blueprint price, matching
            // the early-access car view.
            blueprintUnlockObject.SetActive(true);
            contentLocked.SetActive(true);

            lockedPrice.text = Functions.GetCurrencyFormat(car.skinSettings[skinIndex].coinPrice);
            lockedPriceEarlyAccess.text = Functions.GetCurrencyFormat(car.skinSettings[skinIndex].coinPriceEarlyAccess);
            price = car.skinSettings[skinIndex].coinPriceEarlyAccess;
            blueprintPrice.text = car.skinSettings[skinIndex].blueprintPrice.ToString();
            blueprints = car.skinSettings[skinIndex].blueprintPrice;
        }
    }

    /// <summary>
    /// Converts a strip slot to a skin index. Slot 0 becomes -1, the default look, and slot 2
    /// becomes skin 1.
    /// </summary>
    private void OnCenter(int index, GameObject centeredObject)
    {
        ChangeSkin(index - 1);
        SetSkinOutline(index);
    }

    /// <summary>
    /// Shows the outline only when this card is selected, the pad is enabled, and either the main
    /// list or one of focusableObjects holds pad focus.
    /// </summary>
    public void UpdatePadSelection()
    {

        if (isSelected)
        {

            if (Singleton<Controller>.Instance.IsEnabled
                && (Singleton<UiManagerMenu>.Instance.uiScreenStoreCars.uiScrollRectCenter.isSelectedByPad
                    || isSelectedFocusableObject))
            {
                outline.SetActive(true);
            }
            else
                outline.SetActive(false);
        }
        else
            outline.SetActive(false);
    }

    /// <summary>
    /// Setting this to true moves pad focus. In skin mode focus goes to the skin strip. Otherwise
    /// it goes to the first match in this order: sale buy, skin button for a bought non-crazy car,
    /// early-access buy, unlocked buy, and finally the list itself. Setting it to false only
    /// refreshes the outline.
    /// </summary>
    public bool isSelected
    {
        get { return mIsSelected;}

        set
        {
            mIsSelected = value;

            if (Singleton<UiManagerMenu>.Instance.uiScreenStoreCars.IsSkinMode)
            {
                if (value)
                {
                    Controller.selectedGameObject = skinScrollRectCenter.selectable.gameObject;
                }
            }
            else
            {
                if (value)
                {
                    UpdateButtonInteractability();

                    CarPreferences carPreferences = Singleton<GameSettings>.Instance.CarPreferences;
                    CarSettings car = carPreferences.carSettings[currentCarIndex];

                    // Focus sale buy button
                    if (carSaleManager.IsActive)
                    {
                        // The list's selectable is disabled while focus sits on one of the card's
                        // buttons and re-enabled when focus returns to the list.
                        uiScrollRectCenter.selectable.enabled = false;
                        Controller.selectedGameObject = buyButtonSale.gameObject;
                    }

                    // Focus skin button
                    else if (state == CarState.bought && !car.crazy)
                    {
                        uiScrollRectCenter.selectable.enabled = false;
                        Controller.selectedGameObject = skinButton.gameObject;
                    }

                    // Focus early buy button
                    else if (state == CarState.earlyAccess)
                    {
                        uiScrollRectCenter.selectable.enabled = false;
                        Controller.selectedGameObject = buyButtonEarly.gameObject;
                    }

                    // Focus unlocked buy button
                    else if (state == CarState.unlocked)
                    {
                        uiScrollRectCenter.selectable.enabled = false;
                        Controller.selectedGameObject = buyButtonUnlocked.gameObject;
                    }

                    // Focus on car button
                    else if (state == CarState.locked)
                    {
                        uiScrollRectCenter.selectable.enabled = true;
                        Controller.selectedGameObject = uiScrollRectCenter.selectable.gameObject;
                    }

                    //  Focus on car button if others are not available
                    else
                    {
                        uiScrollRectCenter.selectable.enabled = true;
                        Controller.selectedGameObject = uiScrollRectCenter.selectable.gameObject;
                    }
                }
            }

            // Runs last in every case, so the outline reflects the new selection.
            UpdatePadSelection();
        }
    }

    /// <summary>
    /// False whenever the card is hidden; otherwise true if the pad selection is any of
    /// focusableObjects.
    /// </summary>
    public bool isSelectedFocusableObject
    {
        get
        {
            if (IsVisible == false)
                return false;

            for (int i = 0; i < focusableObjects.Length; i++)
            {
                if (Controller.selectedGameObject == focusableObjects[i])
                    return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Navigation out of the skin strip. Up from a top-row card or down from a bottom-row card
    /// jumps to the blueprint button, but only when the previewed skin is locked. Other moves are
    /// left to normal navigation. The event data must be an AxisEventData.
    /// </summary>
    public void OnMoveFromSkinRect(UnityEngine.EventSystems.BaseEventData data)
    {
        UnityEngine.EventSystems.AxisEventData axisEventData = ((UnityEngine.EventSystems.AxisEventData)data);

        // UP
        if (axisEventData.moveDir == UnityEngine.EventSystems.MoveDirection.Up)
        {
            if(isCarInTop)
            {
                CarPreferences carPreferences = Singleton<GameSettings>.Instance.CarPreferences;
                CarSettings car = carPreferences.carSettings[currentCarIndex];
                if (skinPreviewIndex > -1 && Singleton<GameSettings>.Instance.CarPreferences.carSettings[currentCarIndex].skinSettings[skinPreviewIndex].state == SkinState.locked)
                {
                    Controller.selectedGameObject = blueprintButton.gameObject;
                }
            }
        }
        // DOWN
        else if (axisEventData.moveDir == UnityEngine.EventSystems.MoveDirection.Down)
        {
            if (!isCarInTop)
            {
                CarPreferences carPreferences = Singleton<GameSettings>.Instance.CarPreferences;
                CarSettings car = carPreferences.carSettings[currentCarIndex];
                if (skinPreviewIndex > -1 && Singleton<GameSettings>.Instance.CarPreferences.carSettings[currentCarIndex].skinSettings[skinPreviewIndex].state == SkinState.locked)
                {
                    Controller.selectedGameObject = blueprintButton.gameObject;
                }
            }
        }
    }
}
