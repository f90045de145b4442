/*
 * Presents a multiplayer reward and applies it on claim. The reward arrives as popupData.mpReward,
 * a type_value1_value2 string split on underscores. Show stores the type and up to two integers in
 * fields, activates the matching content block under Background/Content, and sets the rank and
 * title. ClaimReward later reads those same fields to grant the reward through GameSettings, so it
 * depends on Show having parsed them first. Car, skin and unlock rewards reveal themselves through
 * delayed coroutines. Coin, blueprint and battery rewards point the main bar's particle emitters
 * at their icons so that claiming plays a fountain from there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MpRewardPopup : PopupTemplate
{
    public GameObject titleCommon;
    public GameObject titleSpecial;

    /// <summary>
    /// Numeric parts of the reward string; a part that fails to parse becomes 0 through TryParse.
    /// </summary>
    private int value1 = 0;
    private int value2 = 0;
    
    /// <summary>
    /// First part of the reward string; it selects both the content shown in Show and the grant
    /// made in ClaimReward.
    /// </summary>
    private string rewardType;

    public override void Show()
    {
        base.Show();
		
        MusicManager.Instance.PlayOneShotSound(MusicManager.SoundType.DailyBonus, 0, 0);

        // Deactivates every reward block first so that only the one chosen below is visible.
        HideAllRewards();

        // MpRewardCommon gets the common title; every other popup type gets the special one.
        if (popupData.popupType == PopupType.MpRewardCommon)
        {
            titleCommon.SetActive(true);
            titleSpecial.SetActive(false);
        }
        else
        {
            titleCommon.SetActive(false);
            titleSpecial.SetActive(true);
        }

        SetRank(popupData.mpRank);

        // An empty reward closes the popup right after the rank is set, with no content shown.
        if (popupData.mpReward == string.Empty)
        {
            Hide();
            return;
        }

        // Example: "skin_3_2" gives rewardType skin, value1 3 and value2 2; "coins_500" gives
        // coins and 500 and leaves value2 untouched.
        var mpReward = popupData.mpReward.Split('_');
        rewardType = mpReward[0];

        if (mpReward.Length > 1)
        {
            int.TryParse(mpReward[1], out value1);
        }

        if (mpReward.Length > 2)
        {
            int.TryParse(mpReward[2], out value2);
        }

        switch (rewardType)
        {
            // Runs as a coroutine so the lock can appear after a delay.
            case "nextcarunlock":
                {
                    StartCoroutine(InitAsUnlockNextCar());
                    break;
                }
            case "coins":
                {
                    InitAsCoins(value1);
                    break;
                }
            case "blueprints":
                {
                    InitAsBlueprints(value1);
                    break;
                }
            case "battery":
                {
                    InitAsBattery(value1);
                    break;
                }
            case "batteryrefill":
                {
                    InitAsBatteryRefill(value1);
                    break;
                }
            case "car":
                {
					StartCoroutine(InitAsCar(value1));
                    break;
                }
            case "skin":
                {
					// value2 is one-based in the string, so skin_3_2 shows skin index 1 of car 3.
					StartCoroutine(InitAsCarSkin(value1, value2 - 1));
                    break;
                }
            // Unknown types close the popup at once.
            default:
                {
                    Hide();
                    break;
                }
        }
    }

    public void SetRank(int rank)
    {
        // Writes the rank number and the localized ordinal suffix from Functions into two labels
        // found by fixed child paths.
        transform.FindChild("Background/Rank").GetComponent<Text>().text = rank.ToString();
        transform.FindChild("Background/Rank/OrdinalIndicator").GetComponent<Text>().text = Functions.GetOrdinalIndicatorLocalizedString(rank);
    }

    public void ClaimReward()
    {
        // Uses the rewardType and values stored by Show; an unknown type grants nothing, but the
        // claim sound still plays.
        switch (rewardType)
        {
            case "nextcarunlock":
                {
                    GameSettings.Instance.CarPreferences.UnlockCar();

                    // Update carlobby if we are in carlobby
                    if (UiLoader.Instance.sceneLoaded == SceneType.Menu && UiManagerMenu.Instance.CurrentScreen == UiManagerMenu.Screens.Lobby)
                    {
                        UiManagerMenu.Instance.uiScreenLobby.UpdateVisual();
                    }
                    else if (UiLoader.Instance.sceneLoaded == SceneType.Menu && UiManagerMenu.Instance.CurrentScreen == UiManagerMenu.Screens.StoreCars)
                    {
                        // Switching to the screen already shown is how the car store gets redrawn
                        // here.
                        UiManagerMenu.Instance.SwitchToScreen(UiManagerMenu.Screens.StoreCars);
                    }
                    break;
                }
            case "coins":
                {
                    GameSettings.Instance.AddCoins(value1);

                    // update the bar and play the fountain
                    if (UiLoader.Instance.sceneLoaded == SceneType.Menu && UiManagerMenu.Instance.CurrentScreen == UiManagerMenu.Screens.MainMenu)
                    {
                        // The bar is shown through VisibleForTime(4), and the emitter starts from
                        // the icon that InitAsCoins assigned.
                        UiManagerMenu.Instance.uiMainBar.VisibleForTime(4);
                        UiManagerMenu.Instance.uiMainBar.particleEmitterCoins.Activate();
                    }
                    break;
                }
            case "blueprints":
                {
                    GameSettings.Instance.AddBlueprint(value1);

                    // update the bar and play the fountain
                    if (UiLoader.Instance.sceneLoaded == SceneType.Menu && UiManagerMenu.Instance.CurrentScreen == UiManagerMenu.Screens.MainMenu)
                    {
                        UiManagerMenu.Instance.uiMainBar.VisibleForTime(4);
                        UiManagerMenu.Instance.uiMainBar.particleEmitterBlueprints.Activate();
                    }
                    break;
                }
            case "battery":
                {
                    // battery raises capacity, while batteryrefill below adds charge through
                    // AddBattery(value1, true); both use the battery emitter.
                    GameSettings.Instance.IncreaseBatteryCapacity(value1);

                    // update the bar and play the fountain
                    if (UiLoader.Instance.sceneLoaded == SceneType.Menu && UiManagerMenu.Instance.CurrentScreen == UiManagerMenu.Screens.MainMenu)
                    {
                        UiManagerMenu.Instance.uiMainBar.VisibleForTime(4);
                        UiManagerMenu.Instance.uiMainBar.particleEmitterBatteries.Activate();
                    }
                    break;
                }
            case "batteryrefill":
                {
                    GameSettings.Instance.AddBattery(value1, true);

                    // update the bar and play the fountain
                    if (UiLoader.Instance.sceneLoaded == SceneType.Menu && UiManagerMenu.Instance.CurrentScreen == UiManagerMenu.Screens.MainMenu)
                    {
                        UiManagerMenu.Instance.uiMainBar.VisibleForTime(4);
                        UiManagerMenu.Instance.uiMainBar.particleEmitterBatteries.Activate();
                    }
                    break;
                }
            case "car":
                {
                    GameSettings.Instance.CarPreferences.FreeCar(value1);

                    // Same refresh rule as nextcarunlock: the lobby or the car store is redrawn
                    // when either is current.
                    if (UiLoader.Instance.sceneLoaded == SceneType.Menu && UiManagerMenu.Instance.CurrentScreen == UiManagerMenu.Screens.Lobby)
                    {
                        UiManagerMenu.Instance.uiScreenLobby.UpdateVisual();
                    }
                    else if (UiLoader.Instance.sceneLoaded == SceneType.Menu && UiManagerMenu.Instance.CurrentScreen == UiManagerMenu.Screens.StoreCars)
                    {
                        UiManagerMenu.Instance.SwitchToScreen(UiManagerMenu.Screens.StoreCars);
                    }

                    break;
                }
            case "skin":
                {
                    var carPreferences = GameSettings.Instance.CarPreferences;
                    // Marks the skin bought and selects it, with value2 converted to zero-based:
                    // skin_3_2 changes skinSettings[1] of car 3. No screen is refreshed.
                    carPreferences.carSettings[value1].skinSettings[value2-1].state = SkinState.bought;
                    carPreferences.carSettings[value1].selectedSkin = value2-1;
                    break;
                }

            default:
                {
                    break;
                }
        }

        // Plays for every type, including unknown ones.
        MusicManager.Instance.PlayOneShotSound(MusicManager.SoundType.ClaimCoin, 0, 0);
    }

    void InitAsCoins(int value)
    {
        var coinsReward = transform.FindChild("Background/Content/RewardCoins");
        coinsReward.gameObject.SetActive(true);

        // Places a space before the currency-formatted amount.
        coinsReward.FindChild("RewardValue").GetComponent<Text>().text = " " + Functions.GetCurrencyFormat(value);

        // set from target
        if (UiLoader.Instance.sceneLoaded == SceneType.Menu && UiManagerMenu.Instance.CurrentScreen == UiManagerMenu.Screens.MainMenu)
        {
            // The emitter only gets a start point on the main menu, the same case in which
            // ClaimReward activates it.
            UiManagerMenu.Instance.uiMainBar.particleEmitterCoins.from = coinsReward.FindChild("Icon");
        }
    }

    void InitAsBlueprints(int value)
    {
        var blueprintsReward = transform.FindChild("Background/Content/RewardBlueprints");
        blueprintsReward.gameObject.SetActive(true);

        blueprintsReward.FindChild("RewardValue").GetComponent<Text>().text = " " + Functions.GetCurrencyFormat(value);

        // set from target
        if (UiLoader.Instance.sceneLoaded == SceneType.Menu && UiManagerMenu.Instance.CurrentScreen == UiManagerMenu.Screens.MainMenu)
        {
            UiManagerMenu.Instance.uiMainBar.particleEmitterBlueprints.from = blueprintsReward.FindChild("Icon");
        }
    }

    /// <summary>
    /// skinIndex is already zero-based. The sprite appears at once; after 1 s the lights start
    /// blinking in their own coroutine, and 0.2 s later the car sound plays.
    /// </summary>
    IEnumerator InitAsCarSkin(int carIndex, int skinIndex)
    {
        var carReward = transform.FindChild("Background/Content/RewardCarSkin");
        carReward.gameObject.SetActive(true);

        carReward.FindChild("Car").GetComponent<Image>().sprite = GameSettings.Instance.CarPreferences.carSettings[carIndex].skinSettings[skinIndex].uiSprite;

        // Wait until car looks nice
        yield return new WaitForSeconds(1f);

        StartCoroutine(IE_CarLightAnimation(carReward.FindChild("Car/LightLeft").gameObject, carReward.FindChild("Car/LightRight").gameObject));
        yield return new WaitForSeconds(0.2f);

        MusicManager.Instance.PlayOneShotSound(MusicManager.SoundType.BuyCar, 0, 0);
    }

    /// <summary>
    /// Same sequence as InitAsCarSkin, using the car's base sprite.
    /// </summary>
    IEnumerator InitAsCar(int carIndex)
    {
        var carReward = transform.FindChild("Background/Content/RewardCar");
        carReward.gameObject.SetActive(true);

        carReward.FindChild("Car").GetComponent<Image>().sprite = GameSettings.Instance.CarPreferences.carSettings[carIndex].uiSprite;

        // Wait until car looks nice
        yield return new WaitForSeconds(1f);

        StartCoroutine(IE_CarLightAnimation(carReward.FindChild("Car/LightLeft").gameObject, carReward.FindChild("Car/LightRight").gameObject));
        yield return new WaitForSeconds(0.2f);

        MusicManager.Instance.PlayOneShotSound(MusicManager.SoundType.BuyCar, 0, 0);
    }

    /// <summary>
    /// The lock block shows at once, and its AnimatedLock child is enabled one second later.
    /// </summary>
    IEnumerator InitAsUnlockNextCar()
    {
        var unlock = transform.FindChild("Background/Content/RewardUnlockNextCar");
        unlock.gameObject.SetActive(true);

        // Wait until lock looks nice
        yield return new WaitForSeconds(1f);

        // Jetzt das schloß mit dem scal anim starten
        unlock.FindChild("Scale/AnimatedLock").gameObject.SetActive(true);
    }

    void InitAsBattery(int value)
    {
        var batteryReward = transform.FindChild("Background/Content/RewardBattery");
        batteryReward.gameObject.SetActive(true);

        // Shows the amount with a plus sign, e.g. value 2 reads +2.
        batteryReward.FindChild("Text").GetComponent<Text>().text = "+" + value;

        // set from target
        if (UiLoader.Instance.sceneLoaded == SceneType.Menu && UiManagerMenu.Instance.CurrentScreen == UiManagerMenu.Screens.MainMenu)
        {
            UiManagerMenu.Instance.uiMainBar.particleEmitterBatteries.from = batteryReward.FindChild("Icon");
        }
    }

    void InitAsBatteryRefill(int value)
    {
        var batteryReward = transform.FindChild("Background/Content/RewardBatteryRefill");
        batteryReward.gameObject.SetActive(true);

        // REFILL VALUE is a localized format string with the amount inserted at {0}.
        batteryReward.FindChild("Text").GetComponent<Text>().text = string.Format(I2.Loc.ScriptLocalization.Get("REFILL VALUE"), value);

        // set from target
        if (UiLoader.Instance.sceneLoaded == SceneType.Menu && UiManagerMenu.Instance.CurrentScreen == UiManagerMenu.Screens.MainMenu)
        {
            UiManagerMenu.Instance.uiMainBar.particleEmitterBatteries.from = batteryReward.FindChild("Icon");
        }
    }

    /// <summary>
    /// Lists all seven content blocks; a new reward type needs its block added here as well, or a
    /// stale block from a previous Show can stay visible.
    /// </summary>
    void HideAllRewards()
    {
        transform.FindChild("Background/Content/RewardBatteryRefill").gameObject.SetActive(false);
        transform.FindChild("Background/Content/RewardBattery").gameObject.SetActive(false);
        transform.FindChild("Background/Content/RewardUnlockNextCar").gameObject.SetActive(false);
        transform.FindChild("Background/Content/RewardCar").gameObject.SetActive(false);
        transform.FindChild("Background/Content/RewardCarSkin").gameObject.SetActive(false);
        transform.FindChild("Background/Content/RewardBlueprints").gameObject.SetActive(false);
        transform.FindChild("Background/Content/RewardCoins").gameObject.SetActive(false);
    }

    /// <summary>
    /// ClaimReward runs before Hide, so both the claim sound and the click sound play.
    /// </summary>
    public void ExecuteClaim()
    {
        ClaimReward();

        Hide();

        MusicManager.Instance.PlayOneShotSound(MusicManager.SoundType.Click, 0, 0);
    }

    /// <summary>
    /// Three blinks of 0.13 s on with 0.1 s gaps, about 0.69 s in total. Both lights end off.
    /// </summary>
    IEnumerator IE_CarLightAnimation(GameObject carLight1, GameObject carLight2)
    {
        yield return new WaitForSeconds(0.1f);

        carLight1.SetActive(true);
        carLight2.SetActive(true);

        yield return new WaitForSeconds(0.13f);

        carLight1.SetActive(false);
        carLight2.SetActive(false);

        yield return new WaitForSeconds(0.1f);

        carLight1.SetActive(true);
        carLight2.SetActive(true);

        yield return new WaitForSeconds(0.13f);

        carLight1.SetActive(false);
        carLight2.SetActive(false);

        yield return new WaitForSeconds(0.1f);

        carLight1.SetActive(true);
        carLight2.SetActive(true);

        yield return new WaitForSeconds(0.13f);

        carLight1.SetActive(false);
        carLight2.SetActive(false);
    }
}
