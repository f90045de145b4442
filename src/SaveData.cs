/*
 * Holds everything the game persists for a player: progress per level and car, currencies, timers,
 * and the state of features such as the daily bonus, daily task, sales, skins and notifications.
 * Currencies and counters use SecuredInt, while flags, dates and settings use plain types. Field
 * initializers give the defaults a new save starts with.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class SaveData
{
    public SL_Level[] levels;
    /// <summary>
    /// Indexed by car index; a daily bonus FreeCar reward uses its value as an index into this
    /// array.
    /// </summary>
    public CarState[] cars;
    public bool[] carsNotifiedEnoughtCoins;
    public bool[] carsNotifiedEnoughtEarlyAccessCoins;

    public SecuredInt coins;
    public SecuredInt blueprints;
    public SecuredInt battery;
    public SecuredInt maxBattery;
    public DateTime batteryRefillTime;
    /// <summary>
    /// Read and written by DailyBonusPreferences: lastDayTaken in epoch seconds, currentDay, and
    /// maxDayReached, which only ever rises.
    /// </summary>
    public SL_DailyBonus dailyBonus;
    public SL_Options options;

    public SecuredInt bonusCoinsDate;
    public SecuredInt bonusCoinsPercentage;

    public SecuredInt lastSavesUsed;

    public SecuredInt selectedLevelIndex;
    public SecuredInt selectedCarIndex;

    public SecuredInt batteriesBought;

    public SecuredInt freeSaves;

    public SL_Tutorial tutorial;

    public AchievementState[] achievementsStates;
    public SecuredInt totalMetersTraveled;

    /// <summary>
    /// Backs every DailyTaskPreferences property: meters, target, reward index and next-available
    /// time.
    /// </summary>
    public SL_DailyTask dailyTask;

    public SecuredInt coinsBought;
    public SecuredInt batteryBought;
    public float usdSpent;
    public int notFinishedLevelCount = 0;

    public bool showTryOldLevels;
    public bool boughtNewCar;
    public bool showEnableNotificationsPopup = true;

    public DateTime inApp1SaleTime;
    public bool inApp1SaleActivated;

    public bool wasShowedInApp1SalePopUp;
    public SL_RateApp rateApp;

    public int applicationStartupsCount = 0;

    public int newsId = -1;

    public SL_CarIconNotification carIconNotification;

    public bool showedLastScreen;

    public double showedNotifPopupTime;
    public int showedNotifPopupCounter = 0;

    public bool notificationsEnabled;

    public SL_CarSale carSale;
    public bool shouldShowMultiplayerBanner = true;
    public int gameCountAfterInApp1Sale;

    public string saveDate = string.Empty;

    public bool gotFreeCarLevel10;
    public int gotFreeCarLevel10CarIndex;
    public int notFinishedLevel10Count = 0;
    public bool showedFreeCarLevel10;

    public bool unlimitedBatteries = false;
    public int[] selectedSkin;
    /// <summary>
    /// One inner array per car, so each car can have its own number of skins.
    /// </summary>
    public SkinState[][] skinState;

    public bool isUnlockedAllCarsToLastBought = false;

    public bool isEveryplayEnabled;

    public int lastTip;

    public float overscanPercentWidth = 1f;
    public float overscanPercentHeight = 1f;

    public bool shouldShowLeaderboardCommon;
    public bool isAlreadyDisabledEveryplayAndroid;

    public bool isGCNicknameAutoSet;
    public bool isNicknameChanged;

    public int appSessionCount = 0;

    public bool isAndroidDefaultNotificationsTurnedOff = false;

    public int mpPlayedGamesCount = 0;

    /// <summary>
    /// Cleared by DailyBonusPreferences whenever the bonus streak restarts.
    /// </summary>
    public bool isLastDailyBonusNotified = false;

    public bool inApp1SaleBought = false;

    public bool overscanShowed = false;
}

[Serializable]
public struct SL_CarIconNotification
{
    public bool show;
    public int index;
    public CarState previousState;
    public CarState currentState;
    public bool hasEnoughtCoins;

    /// <summary>
    /// A notification built through this constructor is always marked to show.
    /// </summary>
    public SL_CarIconNotification(int index, CarState previousState, CarState currentState, bool hasEnoughtCoins)
    {
        show = true;
        this.index = index;
        this.previousState = previousState;
        this.currentState = currentState;
        this.hasEnoughtCoins = hasEnoughtCoins;
    }
}
