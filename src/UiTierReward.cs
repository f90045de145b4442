/*
 * Fills one reward-tier entry by finding children under its Content object by path and setting
 * their text, sprite or active state. SetRank and SetTierRanks write the rank labels, and SetAlpha
 * fades the background and the content together. Each InitAs method switches on one reward section
 * without hiding the others, so the sections shown depend on which of them a caller runs.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class UiTierReward : MonoBehaviour
{
    /// <summary>
    /// Names the reward kinds; none of the methods here take or switch on this enum.
    /// </summary>
    public enum Type
    {
        Coins,
        Blueprints,
        Car,
        CarSkin,
        UnlockNextCar,
        Battery,
        BatteryRefill,
    }

    public void SetRank(int rank)
    {
        // FindChild looks the child up by path on every call; a missing child gives null, and the
        // next call then throws.
        Text text = transform.FindChild("Content/Rank").GetComponent<Text>();
        text.text = rank.ToString();
    }

    public void SetTierRanks(int max, int min)
    {
        Text text = transform.FindChild("Content/TierRanks").GetComponent<Text>();
        // Formats a range of ranks, so max 1 and min 10 give "1. - 10.".
        text.text = string.Format("{0}. - {1}.", max, min);
    }

    public void SetTierRanks(int value)
    {
        Text text = transform.FindChild("Content/TierRanks").GetComponent<Text>();
        text.text = value + ".";
    }

    /// <summary>
    /// The background stays black and takes only the alpha, while the content's CanvasGroup alpha
    /// fades all of its children; 0.5 half-fades both.
    /// </summary>
    public void SetAlpha(float alpha)
    {
        Color color = Color.black;
        color.a = alpha;
        GetComponent<Image>().color = color;

        Transform content = transform.FindChild("Content");
        content.GetComponent<CanvasGroup>().alpha = alpha;
    }

    /// <summary>
    /// Hides both rank labels and shows the NoReward child in their place.
    /// </summary>
    public void InitAsNoReward()
    {
        transform.FindChild("Content/Rank").gameObject.SetActive(false);
        transform.FindChild("Content/TierRanks").gameObject.SetActive(false);
        transform.FindChild("Content/NoReward").gameObject.SetActive(true);
    }

    public void InitAsCoins(int value)
    {
        Transform section = transform.FindChild("Content/RewardCoins");
        section.gameObject.SetActive(true);
        // The value is formatted as currency and written after a leading space.
        section.FindChild("RewardValue").GetComponent<Text>().text = " " + Functions.GetCurrencyFormat(value);
    }

    public void InitAsBlueprints(int value)
    {
        Transform section = transform.FindChild("Content/RewardBlueprints");
        section.gameObject.SetActive(true);
        section.FindChild("RewardValue").GetComponent<Text>().text = " " + Functions.GetCurrencyFormat(value);
    }

    public void InitAsCarSkin(int carIndex, int skinIndex)
    {
        Transform section = transform.FindChild("Content/RewardCarSkin");
        section.gameObject.SetActive(true);

        Image carIcon = section.FindChild("Car").GetComponent<Image>();
        // carIndex and skinIndex must be valid for the GameSettings car and skin arrays, or the
        // lookup throws.
        carIcon.sprite = GameSettings.Instance.CarPreferences.carSettings[carIndex].skinSettings[skinIndex].uiSprite;
    }

    public void InitAsCar(int carIndex)
    {
        Transform section = transform.FindChild("Content/RewardCar");
        section.gameObject.SetActive(true);

        Image carIcon = section.FindChild("Car").GetComponent<Image>();
        carIcon.sprite = GameSettings.Instance.CarPreferences.carSettings[carIndex].uiSprite;
    }

    public void InitAsUnlockNextCar()
    {
        Transform section = transform.FindChild("Content/RewardUnlockNextCar");
        section.gameObject.SetActive(true);
    }

    public void InitAsBattery(int value)
    {
        Transform section = transform.FindChild("Content/RewardBattery");
        section.gameObject.SetActive(true);
        section.FindChild("Text").GetComponent<Text>().text = "+" + value;
    }

    public void InitAsBatteryRefill(int value)
    {
        Transform section = transform.FindChild("Content/RewardBatteryRefill");
        section.gameObject.SetActive(true);
        // The localized REFILL VALUE text serves as the format string, with value as its first
        // argument.
        section.FindChild("Text").GetComponent<Text>().text = string.Format(ScriptLocalization.Get("REFILL VALUE"), value);
    }

    public void InitAsCrown(int value)
    {
        // The section name is built from the value, so 2 looks up Content/RewardCrown2; a value
        // with no such child makes FindChild return null, and SetActive then throws.
        Transform section = transform.FindChild("Content/RewardCrown" + value);
        section.gameObject.SetActive(true);
    }
}
