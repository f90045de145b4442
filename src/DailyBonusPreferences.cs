/*
 * Runs the daily login bonus. A check compares the day number of the last claim with today's to
 * block, continue or reset the streak, and when the bonus is open it fills the on-screen day slots
 * and opens the popup. GiveReward grants the reward at currentDay, stamps the claim time and
 * advances the day. GetRewardData swaps in an alternative reward for days already reached in an
 * earlier streak, or for a free car that is already owned. The streak lives in the fields here,
 * and Save and Load copy it to and from the game's save data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class DailyBonusPreferences : Singleton<DailyBonusPreferences>
{
    /// <summary>
    /// Seconds since the Unix epoch of the last claim, as set by GiveReward; 0 means no claim yet
    /// and makes CheckDailyBonus restart the streak.
    /// </summary>
    [HideInInspector]
    public int lastDayTaken;
    /// <summary>
    /// Index into dailyBonusPreferences of the reward to grant next; GiveReward increments it after
    /// each claim.
    /// </summary>
    [HideInInspector]
    public int currentDay;
    [HideInInspector]
    public bool isAvailableToday;
    /// <summary>
    /// One slot per visible day, filled by Init from scene objects named Day1, Day2 and so on.
    /// </summary>
    public Transform[] daysTransforms;
    [HideInInspector]
    public List<DailyBonusData> dailyBonusPreferences = new List<DailyBonusData>();
    /// <summary>
    /// Matched to dailyBonusPreferences by index; an entry whose reward is none means that day has
    /// no alternative.
    /// </summary>
    [HideInInspector]
    public List<DailyBonusData> dailyBonusAlternatives = new List<DailyBonusData>();

    /// <summary>
    /// When set, SetVisualData and GetRewardData step back one day, so they show the day before
    /// currentDay, which after GiveReward is the day just claimed.
    /// </summary>
    [HideInInspector]
    public bool justLooking;
    private void Awake()
    {
        Singleton<GameSettings>.Instance.DailyBonusPreferences = this;
        Init();
    }
    private void Init()
    {
        // With no array assigned, five slots are assumed, matching the five-reward window that
        // GetDayShift computes.
        if (daysTransforms == null)
        {
            daysTransforms = new Transform[5];
        }
        for (int i = 0; i < daysTransforms.Length; i++)
        {
            string name = "Day" + (i + 1);
            // GameObject.Find only searches active scene objects by name, so each DayN object must
            // exist and be active when Awake runs.
            GameObject bonusDay = GameObject.Find(name);
            daysTransforms[i] = bonusDay.transform;
        }

    }
    private void Start()
    {

    }

    void OnApplicationPause(bool pauseStatus)
    {
    }

    public void CheckDailyBonus()
    {
        int DayInSec = 86400;

        // Dividing epoch seconds by 86400 turns a timestamp into a whole day number; for example
        // 172,900 seconds is day 2, and a claim on day 2 followed by a check on day 3 keeps the
        // streak going.
        int lastTakenDay = lastDayTaken / DayInSec;
        int currentDate = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1).ToLocalTime()).TotalSeconds / DayInSec;

        // A zero on either side counts as a fresh start: the streak restarts at the first reward
        // and the notified flag in save data is cleared.
        if (lastDayTaken == 0 || currentDay == 0)
        {
            currentDay = 0;
            lastDayTaken = 0;
            isAvailableToday = true;
            Singleton<GameSettings>.Instance.data.isLastDailyBonusNotified = false;
        }
        else if (lastTakenDay == currentDate)
        {
            // Already claimed during today's day number, so no popup is shown.
            isAvailableToday = false;
        }
        else if ((lastTakenDay + 1) == currentDate)
        {
            // Claimed on the previous day, so the streak continues at the stored currentDay.
            isAvailableToday = true;
        }
        else
        {
            // Two or more days were missed, so the streak restarts from the first reward.
            currentDay = 0;
            lastDayTaken = 0;
            isAvailableToday = true;
            Singleton<GameSettings>.Instance.data.isLastDailyBonusNotified = false;
        }
        // Once the streak runs past the last reward, the last reward is offered again each day.
        if (currentDay >= dailyBonusPreferences.Count)
        {
            currentDay = dailyBonusPreferences.Count - 1;
        }

        // The slots are refreshed only when the popup is about to open.
        if (isAvailableToday)
        {
            SetVisualData();
            Singleton<PopupManager>.Instance.ShowDailyBonusPopup();
        }
    }

    /// <summary>
    /// Fills each slot with a reward from the window that GetDayShift picks, highlights today's
    /// slot in green and sizes the reward image. Slots past the end of the reward list are left
    /// untouched.
    /// </summary>
    public void SetVisualData()
    {
        for (int i = 0; i < daysTransforms.Length; i++)
        {
            if (i >= dailyBonusPreferences.Count)
            {
                break;
            }
            Transform day = daysTransforms[i];
            Text dayText = day.FindChild("RewardText").GetComponent<Text>();
            Image dayRewardImage = day.FindChild("RewardImage").GetComponent<Image>();
            GameObject dayFreeBox = day.FindChild("Free").gameObject;
            Image dayImage = day.GetComponent<Image>();

            // Example with seven rewards and currentDay 4: GetDayShift gives 2, so slots 0 to 4
            // show rewards 2 to 6; with justLooking the window starts at reward 1 instead.
            int shift = GetDayShift() - (justLooking ? 1 : 0);
            DailyBonusData data = GetRewardData(i + shift);

            // This reassigned shift is used only for the highlight test below; in the example
            // above currentDay - shift is 2, so slot 2, showing reward 4, is highlighted.
            shift = (currentDay - shift) > 4 ? 4 : shift;

            if (i == currentDay - shift - (justLooking ? 1 : 0))
            {
                dayImage.color = new Color32(111, 194, 59, 255);
            }
            else
            {
                dayImage.color = Color.white;
            }

            string text = string.Empty;

            bool isFreeCarBonus = false;
            // EnergyRefill, UnlockCarPrice and UnlockMap leave the label empty; the other kinds
            // format data.value into a localized string.
            switch (data.reward)
            {
                case Rewards.Coins:
                    text = "" + data.value + " \n" + I2.Loc.ScriptLocalization.Get("COINS");
                    break;
                case Rewards.EnergyIncrease:
                    text = "+" + data.value + " \n" + I2.Loc.ScriptLocalization.Get("BATTERY SLOT");
                    break;
                case Rewards.EnergyRefill:
                    break;
                case Rewards.FreeCar:
                    text = I2.Loc.ScriptLocalization.Get("FREE CAR");
                    isFreeCarBonus = true;
                    break;
                case Rewards.FreeSave:
                    // The localization key is picked by value, so 1 uses FREE SAVE and 2 or more
                    // uses FREE SAVES.
                    if (data.value > 1)
                    {
                        text = string.Format(I2.Loc.ScriptLocalization.Get("FREE SAVES"), data.value);
                    }
                    else
                    {
                        text = string.Format(I2.Loc.ScriptLocalization.Get("FREE SAVE"), data.value);
                    }
                    break;
                case Rewards.PercentualCoinBonus:
                    text = string.Format(I2.Loc.ScriptLocalization.Get("PERCENT COINS BONUS"), data.value);
                    break;
                case Rewards.UnlockCarPrice:
                    break;
                case Rewards.UnlockMap:
                    break;
                case Rewards.Blueprint:
                    if (data.value > 1)
                    {
                        text = string.Format(I2.Loc.ScriptLocalization.Get("BLUEPRINTS PLURAL"), data.value);
                    }
                    else
                    {
                        text = string.Format(I2.Loc.ScriptLocalization.Get("BLUEPRINT SINGULAR"), data.value);
                    }
                    
                    break;
                default:
                    break;
            }
            dayText.text = text;
            dayRewardImage.sprite = data.image;

            dayRewardImage.SetNativeSize();
            // Resetting the scale undoes any shrink left from the previous sprite. An image wider
            // than 217 units is then scaled evenly to that width, so a width of 434 gives a scale
            // of 0.5.
            dayRewardImage.rectTransform.localScale = Vector3.one;
            int maxImageWidth = 217;
            if (dayRewardImage.rectTransform.rect.width > maxImageWidth)
            {
                float ratio = maxImageWidth / dayRewardImage.rectTransform.rect.width;
                dayRewardImage.rectTransform.localScale = new Vector3(ratio, ratio, 1);
            }

            // A free car gets a bounce, the "Free" box and no label. Every other reward hides the box.
            if (isFreeCarBonus)
            {
                dayFreeBox.SetActive(true);
                dayRewardImage.GetComponent<ScaleBounce>().StartUpdate();
                dayText.text = string.Empty;
            }
            else
            {
                dayFreeBox.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns the configured reward for a day index, or a new entry with reward none when the
    /// index is outside the list.
    /// </summary>
    public DailyBonusData GetRewardData(int day)
    {
        if (day < 0 || day >= dailyBonusPreferences.Count)
        {
            return new DailyBonusData() { reward = Rewards.none };
        }

        var bonus = dailyBonusPreferences[day];

        if (dailyBonusAlternatives == null)
        {
            return bonus;
        }

        if (day >= dailyBonusAlternatives.Count)
        {
            return bonus;
        }

        // The alternative replaces the main reward when the day is below the highest day ever
        // reached (one lower with justLooking), or when the main reward is a free car already
        // bought. Example: maxDayReached 3 gives the alternative for days 0 to 2 and the main
        // reward from day 3 on.
        if (dailyBonusAlternatives[day].reward != Rewards.none)
        {
            SaveData data = Singleton<GameSettings>.Instance.data;
            // For FreeCar the value is a car index, and the length check keeps it inside cars
            // before the lookup.
            bool isVehicleBought = bonus.reward == Rewards.FreeCar && (int)bonus.value < data.cars.Length && data.cars[(int)bonus.value] == CarState.bought;

            int currentMaxReward = Singleton<GameSettings>.instance.data.dailyBonus.maxDayReached - (justLooking ? 1 : 0);

            if (day < currentMaxReward || isVehicleBought)
            {
                bonus = dailyBonusAlternatives[day];
            }
        }

        return bonus;
    }

    /// <summary>
    /// Grants the reward at currentDay, advances to the next day, marks today as taken and saves
    /// everything. It does nothing when the reward list is empty, while UnlockMap and unknown kinds
    /// grant nothing yet still advance the day.
    /// </summary>
    public void GiveReward()
    {
        if (dailyBonusPreferences.Count > 0)
        {
            // Stored in seconds so that CheckDailyBonus can recover the day number by dividing by
            // 86400.
            lastDayTaken = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1).ToLocalTime()).TotalSeconds;
            DailyBonusData data = GetRewardData(currentDay);
            switch (data.reward)
            {
                case Rewards.Coins:
                    // Reward values are floats in the data and are truncated to int when granted.
                    Singleton<GameSettings>.Instance.AddCoins((int)data.value);
                    break;
                case Rewards.EnergyIncrease:
                    Singleton<GameSettings>.Instance.IncreaseBatteryCapacity((int)data.value);
                    break;
                case Rewards.EnergyRefill:
                    Singleton<GameSettings>.Instance.AddBattery((int)data.value, false);
                    break;
                case Rewards.FreeCar:
                    Singleton<GameSettings>.Instance.CarPreferences.FreeCar((int)data.value);
                    break;
                case Rewards.FreeSave:
                    Singleton<GameSettings>.Instance.AddFreeSave((int)data.value);
                    break;
                case Rewards.PercentualCoinBonus:
                    Singleton<GameSettings>.Instance.SetPercentualCoinBonus((int)data.value);
                    break;
                case Rewards.UnlockCarPrice:
                    Singleton<GameSettings>.Instance.CarPreferences.FreeCar();
                    break;
                case Rewards.UnlockMap:
                    break;
                case Rewards.Blueprint:
                    Singleton<GameSettings>.Instance.AddBlueprint((int)data.value);
                    break;
                default:
                    break;
            }
            // currentDay may now equal the list count; the next CheckDailyBonus clamps it back to
            // the last reward.
            currentDay++;
            isAvailableToday = false;

            Singleton<GameSettings>.Instance.SaveAll();
        }
    }

    /// <summary>
    /// Looks up the reward at currentDay, so it must be called before GiveReward advances the day,
    /// or it plays the next day's sound. Blueprint rewards play no sound.
    /// </summary>
    public void PlayRewardSound()
    {
        if (dailyBonusPreferences.Count > 0)
        {
            DailyBonusData data = GetRewardData(currentDay);
            switch (data.reward)
            {
                case Rewards.Coins:
                    Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.BuyCoins, 0f, 0f);
                    break;
                case Rewards.EnergyIncrease:
                    Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.BuyBatts, 0f, 0f);
                    break;
                case Rewards.EnergyRefill:
                    Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.BuyBatts, 0f, 0f);
                    break;
                case Rewards.FreeCar:
                    Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.BuyCar, 0f, 0f);
                    break;
                case Rewards.FreeSave:
                    Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.BuyBatts, 0f, 0f);
                    break;
                case Rewards.PercentualCoinBonus:
                    Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.BuyCoins, 0f, 0f);
                    break;
                case Rewards.UnlockCarPrice:
                    Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.BuyCar, 0f, 0f);
                    break;
                case Rewards.UnlockMap:
                    break;
                default:
                    break;
            }
        }
    }

    public void FirstStart()
    {
        lastDayTaken = 0;
        currentDay = 0;
        isAvailableToday = true;
    }

    /// <summary>
    /// Writes the streak into save data and raises the stored highest day if currentDay exceeds it.
    /// </summary>
    public void Save()
    {
        Singleton<GameSettings>.Instance.data.dailyBonus.lastDayTaken = lastDayTaken;
        Singleton<GameSettings>.Instance.data.dailyBonus.currentDay = currentDay;

        SaveMaxDayReached();
    }

    /// <summary>
    /// isAvailableToday is not restored here; CheckDailyBonus recomputes it from the loaded values.
    /// </summary>
    public void Load()
    {
        lastDayTaken = Singleton<GameSettings>.Instance.data.dailyBonus.lastDayTaken;
        currentDay = Singleton<GameSettings>.Instance.data.dailyBonus.currentDay;
    }

    /// <summary>
    /// Only ever raises maxDayReached, so a broken streak keeps the record that GetRewardData uses
    /// to choose alternatives.
    /// </summary>
    public void SaveMaxDayReached()
    {
        if (currentDay > Singleton<GameSettings>.instance.data.dailyBonus.maxDayReached)
        {
            Singleton<GameSettings>.instance.data.dailyBonus.maxDayReached = currentDay;
        }
    }

    /// <summary>
    /// Start of the five-slot window: it follows currentDay until the last five rewards, then stays
    /// at Count - 5, or 0 with fewer than five. For example, with seven rewards currentDay 1 gives 1
    /// and currentDay 4 gives 2.
    /// </summary>
    public int GetDayShift()
    {
        int shift = 0;
        if (currentDay > dailyBonusPreferences.Count - 5)
        {
            shift = Mathf.Max(0, dailyBonusPreferences.Count - 5);
        }
        else
        {
            shift = currentDay;
        }
        return shift;
    }

    /// <summary>
    /// The meaning of value depends on reward: an amount for coins, battery, saves and blueprints,
    /// a percentage for PercentualCoinBonus and a car index for FreeCar.
    /// </summary>
    [System.Serializable]
    public struct DailyBonusData
    {
        public Rewards reward;
        public float value;
        public Sprite image;
    }
}
