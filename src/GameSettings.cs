/*
 * Keeps the player's saved state in one SaveData object and applies the game rules around it:
 * battery energy that refills on a timer, coins, blueprints, free saves, level rewards and a daily
 * percentage coin bonus. Awake sets the frame rate, then loads or creates the save through
 * LoadAll, counts the start and credits batteries earned while the app was closed. After that,
 * Update refills batteries one at a time and expires the coin bonus. The Get and Set value methods
 * wrap PlayerPrefs, passing both key and value through AESKrypto, and SaveAll stores each
 * preferences object plus the serialized SaveData. Pausing or quitting schedules local
 * notifications, saves, and clears a crash flag that ApplicationStarted sets again on every start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Reached through Singleton&lt;GameSettings&gt;.Instance. LoadAll dereferences levelPreferences,
/// carPreferences and dailyBonusPreferences, and this class only gets them through its property
/// setters, so all three must be assigned before Awake runs.
/// </summary>
public class GameSettings : Singleton<GameSettings>
{
    public enum TutorialState
    {
        None,
        GoToGame,
        ShowWelcomeHelper,
        GoToMainMenu,
        Done
    }

    /// <summary>
    /// Minutes for one battery to refill. CheckBattery, Update, UseBattery and the notification
    /// timing all use it, converting it to 20 * 60 = 1200 seconds where they work in seconds.
    /// </summary>
    public const int BATTERY_REFILL_TIME = 20; // v minutach 20 minut

    /// <summary>
    /// TriedBuy compares triedBuyCount against this value. triedBuyCount starts at 0 and only
    /// grows, so with the value 0 that check passes on every call.
    /// </summary>
    public const int TRY_BUY_COUNT_MAX = 0; //0 znamena ze se nezobrazi

    public const int BUILD_VERSION_IOS = 5;
    public const int BUILD_VERSION_ANDROID = 5;

    public static float DELTA_TIME_COEFF = 1f;

    /// <summary>
    /// Indexed through GetLastSavesUsedCount, which clamps the used count to the last element of
    /// this array.
    /// </summary>
    [Header("Last Save Nastaveni")]
    public int[] lastSavePrices;

    /// <summary>
    /// Indexed through GetBatteriesBought, which clamps the bought count to the last element of
    /// this array.
    /// </summary>
    [Header("Nastaveni ceny baterek")]
    public int[] batteryPrices;

    /// <summary>
    /// Applied only on the first-start path of LoadAll; an existing save keeps its own coin count.
    /// </summary>
    [Header("Startovni hodnoty")]
    public int coinsAtStart = 2000;

    /// <summary>
    /// The first-start path sets both the cap and the current battery to this value, so the player
    /// starts full.
    /// </summary>
    public int maxBatteryAtStart = 8;

    /// <summary>
    /// LoadAll and LoadAllWithData replace this whole object, and SaveAll writes it out serialized
    /// under the "savedata" key.
    /// </summary>
    [Space(20)]
    public SaveData data;

    /// <summary>
    /// SaveAll and LoadAll call Save, Load or FirstStart on these in the order level, car, daily
    /// bonus.
    /// </summary>
    LevelPreferences levelPreferences;
    CarPreferences carPreferences;
    DailyBonusPreferences dailyBonusPreferences;

    public DailyBonusPreferences DailyBonusPreferences { get { return dailyBonusPreferences; } set { dailyBonusPreferences = value; } }

    bool appStarted = false;
    /// <summary>
    /// Read from the "Crashed" PlayerPrefs flag in ApplicationStarted and exposed through
    /// CrashedLastTime.
    /// </summary>
    bool crashedLastTime = false;

    /// <summary>
    /// Recomputed on every frame in Update from bonusCoinsDate, so setting it from outside lasts
    /// only until the next frame.
    /// </summary>
    [HideInInspector]
    public bool isCoinBonusAvailable = false;

    /// <summary>
    /// Kept in SaveData so it persists. SetNotifications reads it to skip the battery-full
    /// notification.
    /// </summary>
    public bool UnlimitedBatteries
    {
        get { return data.unlimitedBatteries; }
        set { data.unlimitedBatteries = value; }
    }


    /// <summary>
    /// Midnight of 1 January 1970 after ToLocalTime. It is set at the end of Awake, and Update uses
    /// it to turn the current time into a day number.
    /// </summary>
    DateTime epochTime;
    int dayInSec = 60 * 60 * 24; //Jeden den v sekundach
    /// <summary>
    /// Kept only in memory, not in SaveData, so it restarts at 0 on each launch.
    /// </summary>
    [HideInInspector]
    public int triedBuyCount = 0;

    /// <summary>
    /// Counts the rewards granted by the latest CheckRewards call. After CheckRewardsInAllLevels it
    /// holds the count for the last level only.
    /// </summary>
    [HideInInspector]
    public int lastReceivedStars = 0;

    /// <summary>
    /// Set by CheckShowNotifPopup on resume. It stays true while the wait interval since the last
    /// popup has not yet passed.
    /// </summary>
    [HideInInspector]
    public bool ShowedNotifPopups;

    /// <summary>
    /// Reset at the start of every CheckRewards call. CheckSettingsAfterGame reads it to run the
    /// car sale check.
    /// </summary>
    [HideInInspector]
    public bool unlockedNewCar = false;

    void Awake()
    {

        // The fixed timestep follows the frame target. 16 ms gives 62.5 physics steps a second at
        // 60 fps; 25 ms gives 40 a second at 30 fps.
        if (Singleton<BuildPreferences>.Instance.fps60)
        {

            Application.targetFrameRate = 60;
            Time.fixedDeltaTime = 16 * 0.001f;

        }
        else
        {

            Application.targetFrameRate = 30;
            Time.fixedDeltaTime = 25 * 0.001f;

        }

        // A vSyncCount of 2 waits for every second vertical blank. Unity then ignores
        // targetFrameRate, and on a 60 Hz screen rendering is held to 30 frames a second.
        if (SystemInfo.deviceType == DeviceType.Handheld || Application.isEditor)
        {
            QualitySettings.vSyncCount = 2;
        }
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // Loading must come first. ApplicationStarted, CheckBattery and Update all read or write
        // data, which LoadAll creates or replaces.
        LoadAll();

        // appStarted keeps the startup count and the crash flag to once per foreground session.
        // The resume path also calls ApplicationStarted. The count goes into the loaded data.
        if (!appStarted)
        {
            ApplicationStarted();
        }

        //Kontrola Baterie
        CheckBattery();

        Singleton<UiLoader>.Instance.LoadNextScene();
        Singleton<MusicManager>.Instance.StartMenuMusic(Singleton<MusicManager>.Instance.defaultMusicVolume);

        // Set last in Awake. Update runs only after Awake, so its day calculation already has this
        // value.
        epochTime = new System.DateTime(1970, 1, 1).ToLocalTime();

    }

    // Update is called once per frame
    void Update()
    {

        #region Battery time to life

        //Kontrola baterek
        if (data.battery < data.maxBattery)
        {

            // Only one battery is added each time the timer expires. While the battery is still
            // below max, the timer restarts 20 minutes out. Longer gaps, such as time spent
            // paused, are credited in bulk by CheckBattery.
            if ((data.batteryRefillTime - System.DateTime.UtcNow).TotalSeconds <= 0)
            {


                //Pridame baterku
                data.battery++;

                // At max the timer is left in the past. UseBattery detects that and starts a fresh
                // 20 minutes when a battery is next spent.
                if (data.battery < data.maxBattery)
                {
                    data.batteryRefillTime = System.DateTime.UtcNow.AddMinutes(BATTERY_REFILL_TIME);
                }

                //updatujeme UI pokud je zobrazena
                if (Singleton<UiLoader>.Instance.sceneLoaded == SceneType.Menu)
                {

                    Singleton<UiManagerMenu>.Instance.uiMainBar.UpdateBattery();

                }
                else if (Singleton<UiLoader>.Instance.sceneLoaded == SceneType.Game)
                {

                    Singleton<UiLoader>.Instance.guiGame.uiMainBar.UpdateBattery();

                }

            }

        }

        #endregion

        #region Daily Coin Bonus

        // bonusCoinsDate holds seconds since the same epoch, written by SetPercentualCoinBonus;
        // both it and the current time become whole day numbers. The bonus stays available through
        // the day it was set and is cleared on the next. Set on day 20000, an actualDay of 20000
        // gives 20001 > 20000, so true; on day 20001 the percentage and date are zeroed. A date of
        // 0 gives day 0 and is cleared again on every frame.
        var dayCoinBonus = (int)data.bonusCoinsDate / dayInSec;
        var actualDay = (int)((DateTime.UtcNow - epochTime).TotalSeconds / dayInSec);
        if (dayCoinBonus + 1 > actualDay)
        {
            isCoinBonusAvailable = true;
        }
        else
        {
            isCoinBonusAvailable = false;
            data.bonusCoinsPercentage = 0;
            data.bonusCoinsDate = 0;
        }

        #endregion

    }

    /// <summary>
    /// A multiplayer load starts only after the fade-in reports done through onFadeIn. A
    /// single-player load starts at once. Both go through IE_LoadLevel.
    /// </summary>
    public void LoadLevel(bool multiplayer = false)
    {
        if (multiplayer == true)
        {
            GAController.Instance.logScreenEvent("GameplayMP");
            Singleton<MPLoading>.Instance.onFadeIn += (() =>
            {
                StartCoroutine(IE_LoadLevel(multiplayer));
            });
            Singleton<MPLoading>.Instance.FadeIn();
        }
        else
        {
            GAController.Instance.logScreenEvent("Gameplay");
            StartCoroutine(IE_LoadLevel(multiplayer));
        }
    }
    /// <summary>
    /// Single-player rounds bump the selected level's playedCount before loading. The level scene
    /// replaces the current scenes, and only after it reports isDone is the GUI scene added on top,
    /// so the level load cannot unload the GUI. The GUI load is started here but not awaited.
    /// </summary>
    IEnumerator IE_LoadLevel(bool multiplayer = false)
    {
        string levelName = string.Empty;
        if (multiplayer == true)
        {
            levelName = Singleton<MPLevelSelection>.Instance.GetSelectedMultiplayerLevel();
        }
        else
        {
            levelName = levelPreferences.levelSettings[levelPreferences.selectedLevelIndex].resourceName;
            levelPreferences.levelSettings[levelPreferences.selectedLevelIndex].playedCount++;
        }

        AsyncOperation asyncLoadLevel = Application.LoadLevelAsync(levelName);
        asyncLoadLevel.allowSceneActivation = true;
        while (!asyncLoadLevel.isDone)
        {
            yield return new WaitForEndOfFrame();
        }

        AsyncOperation asyncLoadGameGui;

        if (multiplayer == true)
        {
            asyncLoadGameGui = Application.LoadLevelAdditiveAsync("MPGameGUI");
        }
        else
        {
            asyncLoadGameGui = Application.LoadLevelAdditiveAsync("GameGUI");
        }

        asyncLoadGameGui.allowSceneActivation = true;
    }

    /// <summary>
    /// Pausing is treated as a possible end of the session. Notifications are scheduled, everything
    /// is saved, and appStarted is cleared so the resume counts as a new start. Resuming repeats
    /// the start steps, credits batteries earned in the meantime and re-evaluates the notification
    /// popup.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            if (data.notificationsEnabled)
            {
                // Any exception from scheduling is swallowed, so SaveAll and the crash-flag reset
                // below still run.
                try
                {
                    SetNotifications();
                }
                catch (Exception)
                {
                }
            }

            SaveAll();
            appStarted = false;
            // Writing 0 marks a clean stop. If the process dies while running, the 1 written by
            // ApplicationStarted stays, and the next start reads it as a crash.
            SetCrash(0);
            GAController.Instance.logCloseEvent();
        }
        else
        {
            if (!appStarted)
            {
                ApplicationStarted();
            }

            //Kontrola Baterie
            CheckBattery();
            CheckShowNotifPopup();
        }

    }

    /// <summary>
    /// The wait between popups grows with how many have been shown: a counter of 0–2 gives 1 day,
    /// 3–5 gives 2, and 6 or more gives 3. showedNotifPopupTime is seconds since 1970. With counter
    /// 4 and a popup shown at time T, the flag turns false only after T plus 2 days; a stored time
    /// of 0 makes it false at once.
    /// </summary>
    void CheckShowNotifPopup()
    {
        var interval = 1;

        if (data.showedNotifPopupCounter >= 6)
        {
            interval = 3;            
        }
        else if (data.showedNotifPopupCounter >= 3)
        {
            interval = 2;
        }

        System.DateTime begin = new System.DateTime(1970, 1, 1);
        System.DateTime end = begin.AddSeconds(data.showedNotifPopupTime).AddDays(interval);

        if (end< DateTime.UtcNow)
        {
            ShowedNotifPopups = false;
        }
        else
        {
            ShowedNotifPopups = true;
        }
    }

    /// <summary>
    /// Builds and schedules Android local notifications when the app goes to the background.
    /// Reminders about the next achievement, a car short on blueprints and a car short on coins are
    /// collected and shuffled. The daily-bonus, battery and multiplayer messages get their own
    /// delays. Ids run from 0 in scheduling order, so a message's id depends on which earlier ones
    /// were sent.
    /// </summary>
    void SetNotifications()
    {
        List<string> collectedMessages = new List<string>();

        // Only the first locked achievement in list order is reported. If none is locked, no
        // achievement message is added.
        int activeAchievementsIndex = -1;

        for (int i = 0; i < Singleton<AchievementsPreferences>.Instance.achievementSettings.Count; i++)
        {
            if (Singleton<AchievementsPreferences>.Instance.achievementSettings[i].state == AchievementState.locked)
            {
                activeAchievementsIndex = i;
                break;
            }
        }

        if (activeAchievementsIndex > -1)
        {
            string rewardDesc = Singleton<AchievementsPreferences>.Instance.achievementSettings[activeAchievementsIndex].GetRewardString();
            // unlockMeters minus the distance traveled, truncated to int. For example, 5000 and
            // 4321.7 give 679.
            string metersToGo = (Singleton<AchievementsPreferences>.Instance.achievementSettings[activeAchievementsIndex].unlockMeters - (int)Singleton<GameSettings>.Instance.data.totalMetersTraveled).ToString();
            collectedMessages.Add("You're only " + metersToGo + " meters from your destination - " + rewardDesc);
        }

        int lessBlueprintIndex = -1;
        int lessCoinsIndex = -1;

        // Each matching car overwrites the index, so the last car in list order wins for each
        // message. An earlyAccess car short on blueprints counts only for blueprints. An unlocked
        // car, or an earlyAccess car with enough blueprints, counts for coins when coins are below
        // its coinPrice.
        for (int i = 0; i < Singleton<GameSettings>.Instance.carPreferences.carSettings.Count; i++)
        {
            CarSettings tempCarData = Singleton<GameSettings>.Instance.carPreferences.carSettings[i];

            if (tempCarData.state == CarState.earlyAccess ||
            tempCarData.state == CarState.unlocked)     
            {
                if (tempCarData.state == CarState.earlyAccess &&
                Singleton<GameSettings>.Instance.data.blueprints < tempCarData.blueprintPrice)
                {
                    lessBlueprintIndex = i;
                }
                else
                  if (Singleton<GameSettings>.Instance.data.coins < Singleton<GameSettings>.instance.carPreferences.carSettings[i].coinPrice)
                {
                    lessCoinsIndex = i;
                }
            }
        }


        if (lessBlueprintIndex > -1)
        {
            string blueprintsToGo = (Singleton<GameSettings>.Instance.carPreferences.carSettings[lessBlueprintIndex].blueprintPrice - Singleton<GameSettings>.Instance.data.blueprints).ToString();
            collectedMessages.Add("If you get " + blueprintsToGo + " more blueprints, you'll unlock a new ride!");
        }

        if (lessCoinsIndex > -1)
        {
            string coinsToGo = (Singleton<GameSettings>.instance.carPreferences.carSettings[lessCoinsIndex].coinPrice - Singleton<GameSettings>.Instance.data.coins).ToString();
            collectedMessages.Add("Just " + coinsToGo + " more coins to get that new car that will change everything!");
        }

        // Create random order
        for (int i = collectedMessages.Count - 1; i > 0; i--)
        {
            // Random.Range with ints excludes the upper bound, so rnd is in 0..i and a slot may
            // keep its message.
            int rnd = UnityEngine.Random.Range(0, i + 1);
            // Walking down from the end and swapping each slot with a random one at or below it is
            // a Fisher–Yates shuffle, so each order of the up to three messages is equally likely.
            var tempMessageData = collectedMessages[i];
            collectedMessages[i] = collectedMessages[rnd];
            collectedMessages[rnd] = tempMessageData;
        }

        var dailyBonusPreferences = Singleton<DailyBonusPreferences>.Instance;
        DailyBonusPreferences.DailyBonusData currentDayData = dailyBonusPreferences.GetRewardData(dailyBonusPreferences.currentDay);

        // A day with no reward ends the method here. Nothing is scheduled then, including the
        // shuffled reminders and the battery and multiplayer messages below.
        if (currentDayData.reward == Rewards.none)
        {
            return;
        }

        //Dary 
        string notificationMessage = string.Empty;

        switch (currentDayData.reward)
        {
            case Rewards.FreeCar:
                notificationMessage = "A splashy new ride magically unlocked today. Check it out";
                break;
            case Rewards.EnergyIncrease:
                notificationMessage = "Free +1 battery slot to energize your day. Come and get it";
                break;
            case Rewards.Coins:
                notificationMessage = "Grab your pocket money to enjoy the day!";
                break;
            case Rewards.PercentualCoinBonus:
                // The percentage message is sent only once, guarded by isLastDailyBonusNotified.
                // On later days notificationMessage stays empty and the daily message is skipped
                // below. Reward types not listed in the switch leave it empty the same way.
                if (data.isLastDailyBonusNotified == false)
                {
                    notificationMessage = "What a lovely day! " + (int)currentDayData.value + "% coin bonus every round.";

                    data.isLastDailyBonusNotified = true;
                }
                break;
            case Rewards.Blueprint:
                notificationMessage = "Out of the blue, free blueprint for you.";
                break;
        }

        //Celkem hodin
        System.DateTime dateTimeNow = System.DateTime.UtcNow;

        // Both values subtract the same epoch, so it cancels out. The difference is the time from
        // now to 10:00 on the next UTC calendar day: at 22:30 UTC that is 690 minutes, and at
        // 03:00 UTC it is 1860, never today's 10:00.
        double nowSeconds = (dateTimeNow - new DateTime(1970, 1, 1).ToLocalTime()).TotalSeconds;
        double tomorrowSeconds = (dateTimeNow.Date.AddDays(1).AddHours(10) - new DateTime(1970, 1, 1).ToLocalTime()).TotalSeconds;
        int minutesTillTomorrow = ((int)(tomorrowSeconds - nowSeconds)) / 60;

        //Baterky
        bool needEnergyNotification = Singleton<GameSettings>.Instance.data.battery == 0;

        string batteryNotificationMessage = "You got the power! Battery fully charged.";
        System.TimeSpan timeTillRefillFirstEnergy = Singleton<GameSettings>.Instance.data.batteryRefillTime - System.DateTime.UtcNow;
        // Minutes until full: the running timer brings the first missing battery, 20 minutes each
        // bring the others, plus 1 to cover the truncated fraction. With max 8, battery 0 and
        // 7.5 min left this gives 140 + 7 + 1 = 148.
        int minutesTillRefillEnergy = (((int)Singleton<GameSettings>.Instance.data.maxBattery - (int)Singleton<GameSettings>.Instance.data.battery - 1) * GameSettings.BATTERY_REFILL_TIME) + (int)timeTillRefillFirstEnergy.TotalMinutes + 1;

        // Gives each scheduled notification the next id, starting at 0.
        int notificationsCounter = 0;
        if (!string.IsNullOrEmpty(notificationMessage))
        {
            Notifications.ScheduleLocalNotificationAndroid(notificationsCounter++, minutesTillTomorrow, "Splash Cars", notificationMessage, new Color32(1, 1, 1, 1), true, true, true);
        }

        // The full-charge message is sent only when batteries are limited and the battery was at
        // exactly 0 when the app paused.
        if (Singleton<GameSettings>.Instance.UnlimitedBatteries == false)
        {
            if (needEnergyNotification)
            {
                Notifications.ScheduleLocalNotificationAndroid(notificationsCounter++, minutesTillRefillEnergy, "Splash Cars", batteryNotificationMessage, new Color32(1, 1, 1, 1), true, true, true);
            }
        }

        // Reminders follow one another two days apart, starting two days out: 2880, 5760 and 8640
        // minutes for i = 0, 1 and 2.
        for (int i = 0; i < collectedMessages.Count; i++)
        {
            Notifications.ScheduleLocalNotificationAndroid(notificationsCounter++, (2 * 24 * 60) + (2 * 24 * 60 * i), "Splash Cars", collectedMessages[i], new Color32(1, 1, 1, 1), true, true, true);
        }

        // Each loaded multiplayer schedule adds a reminder at its next round start, in whole
        // minutes from now. A round that has already started gives a delay of zero or less.
        if (Singleton<MultiplayerData>.Instance.multiplayerSettingsLoadedCommon)
        {
            System.TimeSpan roundTimeTill = (Singleton<MultiplayerData>.Instance.commonSettings.nextRoundStarts - System.DateTime.UtcNow);
            Notifications.ScheduleLocalNotificationAndroid(notificationsCounter++, (int)roundTimeTill.TotalMinutes, "Splash Cars", I2.Loc.ScriptLocalization.Get("LOCAL NOTIF1"), new Color32(1, 1, 1, 1), true, true, true);
        }

        if (Singleton<MultiplayerData>.Instance.multiplayerSettingsLoadedSpecial)
        {
            System.TimeSpan roundTimeTill = (Singleton<MultiplayerData>.Instance.specialSettings.nextRoundStarts - System.DateTime.UtcNow);
            Notifications.ScheduleLocalNotificationAndroid(notificationsCounter++, (int)roundTimeTill.TotalMinutes, "Splash Cars", I2.Loc.ScriptLocalization.Get("LOCAL NOTIF1"), new Color32(1, 1, 1, 1), true, true, true);
        }

    }

    /// <summary>
    /// Quitting runs the same notification and save path as pausing. In the editor, SaveAll then
    /// runs a second time.
    /// </summary>
    void OnApplicationQuit()
    {
        OnApplicationPause(true);
        if (Application.isEditor)
        {
            SaveAll();
        }
    }

    /// <summary>
    /// The flag is read before it is overwritten; a value above 0 means the last session never
    /// reached the pause path that writes 0. Writing 1 right after, with SetCrash saving at once,
    /// means a crash in this session is seen on the next start.
    /// </summary>
    void ApplicationStarted()
    {

        appStarted = true;

        //Zjisteni zda spadla aplikace, nebo ne

        if (PlayerPrefs.GetInt("Crashed", 0) > 0)
        {
            crashedLastTime = true;
        }
        else
        {
            crashedLastTime = false;
        }

        data.applicationStartupsCount++;
        GAController.Instance.logStartEvent();
        SetCrash(1);

    }

    /// <summary>
    /// The key is passed through AESKrypto Encrypt and the stored value through Decrypt, matching
    /// SetIntValue. With hasDefaultValue, the raw stored string is compared with defaultValue
    /// before decrypting, so a missing key returns the parsed default. A value that fails to parse
    /// returns 0, because TryParse sets its output to 0 on failure.
    /// </summary>
    public int GetIntValue(string stringKey, bool hasDefaultValue = false, string defaultValue = "0")
    {

        int returnValue = 0;

        if (hasDefaultValue)
        {

            string value = PlayerPrefs.GetString(new AESKrypto().Encrypt(stringKey), defaultValue);

            if (value.Equals(defaultValue))
            {
                int.TryParse(defaultValue, out returnValue);
            }
            else
            {
                int.TryParse(new AESKrypto().Decrypt(value), out returnValue);
            }

        }

        else
        {
            int.TryParse(new AESKrypto().Decrypt(PlayerPrefs.GetString(new AESKrypto().Encrypt(stringKey))), out returnValue);
        }

        return returnValue;

    }

    /// <summary>
    /// Same scheme as GetIntValue. bool.TryParse accepts only true or false text in any case, so
    /// the default "0" yields false, as does any stored value that cannot be parsed.
    /// </summary>
    public bool GetBoolValue(string stringKey, bool hasDefaultValue = false, string defaultValue = "0")
    {

        bool returnValue = false;

        if (hasDefaultValue)
        {

            string value = PlayerPrefs.GetString(new AESKrypto().Encrypt(stringKey), defaultValue);

            if (value.Equals(defaultValue))
            {
                bool.TryParse(defaultValue, out returnValue);
            }
            else
            {
                bool.TryParse(new AESKrypto().Decrypt(value), out returnValue);
            }

        }

        else
        {
            bool.TryParse(new AESKrypto().Decrypt(PlayerPrefs.GetString(new AESKrypto().Encrypt(stringKey))), out returnValue);
        }

        return returnValue;

    }

    /// <summary>
    /// Same scheme as GetIntValue. SetFloatValue writes value.ToString(), and this reads it back
    /// with float.TryParse; both use the current culture.
    /// </summary>
    public float GetFloatValue(string stringKey, bool hasDefaultValue = false, string defaultValue = "0")
    {

        float returnValue = 0;

        if (hasDefaultValue)
        {

            string value = PlayerPrefs.GetString(new AESKrypto().Encrypt(stringKey), defaultValue);

            if (value.Equals(defaultValue))
            {
                float.TryParse(defaultValue, out returnValue);
            }
            else
            {
                float.TryParse(new AESKrypto().Decrypt(value), out returnValue);
            }

        }

        else
        {
            float.TryParse(new AESKrypto().Decrypt(PlayerPrefs.GetString(new AESKrypto().Encrypt(stringKey))), out returnValue);
        }

        return returnValue;

    }

    /// <summary>
    /// The default "-1" is the value LoadAll checks to tell that no save exists yet. Unlike the
    /// other getters, the decrypted text is returned without parsing.
    /// </summary>
    public string GetStringValue(string stringKey, bool hasDefaultValue = false, string defaultValue = "-1")
    {

        if (hasDefaultValue)
        {

            string value = PlayerPrefs.GetString(new AESKrypto().Encrypt(stringKey), defaultValue);

            if (value.Equals(defaultValue))
            {
                return defaultValue;
            }
            else
            {
                return new AESKrypto().Decrypt(value);
            }

        }

        else
        {
            return new AESKrypto().Decrypt(PlayerPrefs.GetString(new AESKrypto().Encrypt(stringKey)));
        }

    }

    /// <summary>
    /// Key and value both pass through AESKrypto, so the Get methods look up the same encrypted
    /// key. Nothing reaches disk until PlayerPrefs.Save, which SaveAll calls.
    /// </summary>
    public void SetIntValue(string stringKey, int value)
    {
        PlayerPrefs.SetString(new AESKrypto().Encrypt(stringKey), new AESKrypto().Encrypt(value.ToString()));
    }

    public void SetBoolValue(string stringKey, bool value)
    {
        PlayerPrefs.SetString(new AESKrypto().Encrypt(stringKey), new AESKrypto().Encrypt(value.ToString()));
    }

    public void SetFloatValue(string stringKey, float value)
    {
        PlayerPrefs.SetString(new AESKrypto().Encrypt(stringKey), new AESKrypto().Encrypt(value.ToString()));
    }

    public void SetStringValue(string stringKey, string value)
    {
        PlayerPrefs.SetString(new AESKrypto().Encrypt(stringKey), new AESKrypto().Encrypt(value));
    }


    /// <summary>
    /// Each preferences object saves itself first. Then the serialized SaveData goes under the
    /// "savedata" key, and PlayerPrefs.Save flushes everything to disk in one step.
    /// </summary>
    public void SaveAll()
    {
        levelPreferences.Save();
        carPreferences.Save();
        dailyBonusPreferences.Save();
        Singleton<AchievementsPreferences>.Instance.Save();
        SetStringValue("savedata", Serializer.SerializeObject<SaveData>(data));
        PlayerPrefs.Save();
    }


    /// <summary>
    /// A missing save returns the "-1" default and takes the first-start path. That path builds a
    /// fresh SaveData with arrays sized to the configured level and car counts, runs each
    /// FirstStart, sets the starting coins and full batteries, and saves at once so the next launch
    /// takes the load path. An existing save is deserialized instead, and each preferences object
    /// reloads. Either way, completed but unrewarded goals are then granted and the session count
    /// grows.
    /// </summary>
    public void LoadAll()
    {
        string savedData = GetStringValue("savedata", true);

        if (savedData.Equals("-1"))
        {

            data = new SaveData();

            data.levels = new SL_Level[levelPreferences.levelSettingsCount];

            for (int i = 0; i < levelPreferences.levelSettingsCount; i++)
            {
                data.levels[i].rewardingAnimation = new bool[3];
                data.levels[i].isRewarded = new bool[3];
            }

            data.cars = new CarState[carPreferences.carSettingsCount];
            data.carsNotifiedEnoughtCoins = new bool[carPreferences.carSettingsCount];
            data.carsNotifiedEnoughtEarlyAccessCoins = new bool[carPreferences.carSettingsCount];

            data.dailyBonus = new SL_DailyBonus();

            levelPreferences.FirstStart();
            carPreferences.FirstStart();
            dailyBonusPreferences.FirstStart();
            Singleton<AchievementsPreferences>.Instance.Load();
            Singleton<DailyTaskPreferences>.Instance.FirstStart();
            data.coins = coinsAtStart;
            data.maxBattery = maxBatteryAtStart;
            data.battery = data.maxBattery;
            // A refill time of now with full batteries leaves no timer running; the first
            // UseBattery starts one.
            data.batteryRefillTime = System.DateTime.UtcNow;

            data.options.sound = true;
            data.options.music = true;

            data.bonusCoinsDate = 0;
            data.lastSavesUsed = 0;
            data.batteriesBought = 0;
            data.freeSaves = 0;

            data.notificationsEnabled = true;

            data.showedNotifPopupTime = 0;
            data.showedNotifPopupCounter = 0;
            data.carIconNotification.show = false;

            ResetTryOldLevelsNotification();

            SaveAll();
            Singleton<Tutorial>.Instance.FirstStart();
        }
        else
        {
            data = Serializer.DeserializeObject<SaveData>(savedData);

            levelPreferences.Load();
            carPreferences.Load();
            dailyBonusPreferences.Load();
            Singleton<AchievementsPreferences>.Instance.Load();
            Singleton<OverscanManager>.Instance.Load();
        }

        // Runs on every load. Any goal that is completed but not yet flagged as rewarded is
        // granted now, which can add coins, battery capacity, cars or maps.
        CheckRewardsInAllLevels();

        levelPreferences.UpdateHotFixLevel20();

        if (Application.platform == RuntimePlatform.Android)
        {

            SetFirstStartDisabledEveryplayAndroid();

        }

        data.appSessionCount++;

        // A one-time switch on Android. The flag is set together with turning notifications off,
        // so a later choice to enable them is kept on later loads.
        if (Application.platform == RuntimePlatform.Android && !data.isAndroidDefaultNotificationsTurnedOff)
        {
            data.isAndroidDefaultNotificationsTurnedOff = true;
            data.notificationsEnabled = false;
        }

    }


    #region Store a download data
    /// <summary>
    /// Replaces the save with the given serialized string and reloads the preference objects.
    /// Unlike LoadAll, it does not check rewards or bump counters. The new data reaches PlayerPrefs
    /// only at the next SaveAll.
    /// </summary>
    public void LoadAllWithData(string dataString)
    {
        data = Serializer.DeserializeObject<SaveData>(dataString);

        levelPreferences.Load();
        carPreferences.Load();
        dailyBonusPreferences.Load();
        Singleton<AchievementsPreferences>.Instance.Load();
    }

    #endregion

    public LevelPreferences LevelPreferences { get { return levelPreferences; } set { levelPreferences = value; } }
    public CarPreferences CarPreferences { get { return carPreferences; } set { carPreferences = value; } }

    /// <summary>
    /// The flag makes this run once per save, so a later change to isEveryplayEnabled is kept.
    /// </summary>
    void SetFirstStartDisabledEveryplayAndroid()
    {
        //Je to u prvni spusteni hry, nastavime everyplay na false
        if (data.isAlreadyDisabledEveryplayAndroid == false)
        {
            data.isAlreadyDisabledEveryplayAndroid = true;
            data.isEveryplayEnabled = false;
        }
    }

    public void CheckBattery()
    {

        var dateNow = System.DateTime.UtcNow;
        int timeDif = (int)(dateNow - data.batteryRefillTime).TotalSeconds;

        // (timeDif + 1200) / 1200 counts the battery that was due at batteryRefillTime, plus one
        // more for each full 20 minutes since. Being 1500 s late gives 2700 / 1200 = 2. The next
        // refill is then set to the rest of the running period: 1200 - 1500 % 1200 = 900 s from
        // now. AddBattery caps the gain at maxBattery, so with full batteries only the timer
        // moves.
        if (timeDif > 0)
        {
            //pridam celkovy cas
            AddBattery((timeDif + (BATTERY_REFILL_TIME * 60)) / (BATTERY_REFILL_TIME * 60));

            //Zbytek smazu
            data.batteryRefillTime = System.DateTime.UtcNow.AddSeconds((BATTERY_REFILL_TIME * 60) - (timeDif % (BATTERY_REFILL_TIME * 60)));

        }
    }

    /// <summary>
    /// Uses the same epoch as Update and SetPercentualCoinBonus, so its result can be compared with
    /// bonusCoinsDate.
    /// </summary>
    public int GetActualTimeInSeconds()
    {
        System.TimeSpan ts = (System.DateTime.UtcNow - new System.DateTime(1970, 1, 1).ToLocalTime());
        return (int)ts.TotalSeconds;
    }

    /// <summary>
    /// Spending from a full battery, or after the timer has run out, starts a fresh 20-minute
    /// timer. Otherwise the running timer keeps its time, so the refill already under way is not
    /// delayed. With 0 batteries nothing changes, and the caller is not told.
    /// </summary>
    public void UseBattery()
    {


        if (data.battery > 0)
        {
            //Nastaveni timeru na baterku - pokud je dokona 0, nebo nam jde do mine cely refill, nastavim casovac na nuly
            if ((data.batteryRefillTime - System.DateTime.UtcNow).TotalSeconds <= 0 || data.battery == data.maxBattery)
            {

                data.batteryRefillTime = System.DateTime.UtcNow.AddMinutes(BATTERY_REFILL_TIME);

            }



            //Odectu baterku
            data.battery--;

        }
    }

    /// <summary>
    /// Without addOverMax the result is capped at maxBattery: battery 6, max 8 and amount 5 give 8.
    /// A battery already above max, which only an over-max add can produce, is left as it is. The
    /// visible main bar is then refreshed in the menu or game scene.
    /// </summary>
    public void AddBattery(int amount, bool addOverMax = false)
    {

        if (!addOverMax)
        {
            if ((data.battery + amount) <= data.maxBattery)
            {
                data.battery += amount;
            }
            else if (data.battery <= data.maxBattery)
            {
                if ((data.battery + amount) > data.maxBattery)
                {
                    data.battery = data.maxBattery;
                }

            }



        }
        else
        { //Pokud jdeme nad max (debug) pridame baterky
            data.battery += amount;
        }


        //updatujeme UI pokud je zobrazena
        if (Singleton<UiLoader>.Instance.sceneLoaded == SceneType.Menu)
        {

            Singleton<UiManagerMenu>.Instance.uiMainBar.UpdateBattery();

        }
        else if (Singleton<UiLoader>.Instance.sceneLoaded == SceneType.Game)
        {

            Singleton<GuiManager>.Instance.GameGui.UpdateBattery();

        }

    }

    /// <summary>
    /// Only the cap grows. The new slot is filled by the refill timer, and if that timer had
    /// already expired, Update adds one battery on the next frame.
    /// </summary>
    public void IncreaseBatteryCapacity(int amount)
    {
        data.maxBattery += amount;

        //updatujeme UI pokud je zobrazena
        if (Singleton<UiLoader>.Instance.sceneLoaded == SceneType.Menu)
        {

            Singleton<UiManagerMenu>.Instance.uiMainBar.UpdateBattery();

        }
        else if (Singleton<UiLoader>.Instance.sceneLoaded == SceneType.Game)
        {

            Singleton<GuiManager>.Instance.GameGui.UpdateBattery();

        }
    }

    /// <summary>
    /// AddBattery caps the fill at maxBattery. Setting the refill time to now leaves no timer
    /// running, so the next UseBattery starts one.
    /// </summary>
    public void EnergyRefill()
    {
        AddBattery(data.maxBattery);
        data.batteryRefillTime = System.DateTime.UtcNow;
    }

    /// <summary>
    /// Returns false and changes nothing when coins are short. A price equal to the balance is
    /// allowed and leaves 0. In the game scene the bar is found with FindObjectOfType, and the
    /// refresh is skipped when no GUIGame exists.
    /// </summary>
    public bool BuyForPrice(int price)
    {

        if (price <= data.coins)
        {
            data.coins -= price;

            if (Singleton<UiLoader>.Instance.sceneLoaded == SceneType.Menu)
            {

                Singleton<UiManagerMenu>.Instance.uiMainBar.UpdateCoins();


            }
            else if (Singleton<UiLoader>.Instance.sceneLoaded == SceneType.Game)
            {
                GUIGame gameGui = FindObjectOfType(typeof(GUIGame)) as GUIGame;

                if (gameGui != null)
                {

                    gameGui.uiMainBar.UpdateCoins();

                }
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Same rule as BuyForPrice, applied to blueprints: false with no change when short, and equal
    /// amounts are allowed.
    /// </summary>
    public bool UnlockForBlueprints(int blueprints)
    {
        if (blueprints <= data.blueprints)
        {
            data.blueprints -= blueprints;

            if (Singleton<UiLoader>.Instance.sceneLoaded == SceneType.Menu)
            {

                Singleton<UiManagerMenu>.Instance.uiMainBar.UpdateBlueprints();


            }
            else if (Singleton<UiLoader>.Instance.sceneLoaded == SceneType.Game)
            {
                GUIGame gameGui = FindObjectOfType(typeof(GUIGame)) as GUIGame;

                if (gameGui != null)
                {

                    gameGui.uiMainBar.UpdateBlueprints();

                }
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Only the menu bar is refreshed here. In the game scene the new total shows once that bar
    /// next updates itself.
    /// </summary>
    public void AddCoins(int amount)
    {
        data.coins += amount;


        if (Singleton<UiLoader>.Instance.sceneLoaded == SceneType.Menu)
        {

            Singleton<UiManagerMenu>.Instance.uiMainBar.UpdateCoins();

        }
    }

    /// <summary>
    /// Stamps the current seconds since the epoch. Update keeps the bonus available to the end of
    /// that day number and then zeroes it.
    /// </summary>
    public void SetPercentualCoinBonus(int percentualBonus)
    {
        data.bonusCoinsDate = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1).ToLocalTime()).TotalSeconds;
        data.bonusCoinsPercentage = percentualBonus;
    }

    /// <summary>
    /// The return value of each check is ignored. Since CheckRewards resets unlockedNewCar and
    /// lastReceivedStars per call, both reflect only the last level afterwards.
    /// </summary>
    public void CheckRewardsInAllLevels()
    {
        for (int i = 0; i < levelPreferences.levelSettings.Count; i++)
        {
            if (CheckRewards(i))
            {

            }
        }
    }

    public bool CheckRewards(int levelIndex)
    {

        bool mapUnlocked = false;
        unlockedNewCar = false;

        lastReceivedStars = 0;

        for (int i = 0; i < levelPreferences.levelSettings[levelIndex].rewards.Length; i++)
        {
            RewardStruct tSettings = levelPreferences.levelSettings[levelIndex].rewards[i];

            // isRewarded is set before the reward is granted, so each goal pays out only once
            // across later calls from CheckRewardsInAllLevels or CheckSettingsAfterGame.
            if (levelPreferences.levelSettings[levelIndex].IsGoalCompleted(i) && tSettings.isRewarded == false)
            {

                //Nastavime ze jsme odmenu ziskali
                levelPreferences.levelSettings[levelIndex].rewards[i].isRewarded = true;

                switch (tSettings.rewardType)
                {
                    case Rewards.Coins:
                        AddCoins(tSettings.coinsReward);
                        break;
                    case Rewards.EnergyIncrease:
                        IncreaseBatteryCapacity(1);
                        break;
                    case Rewards.EnergyRefill:
                        EnergyRefill();
                        break;
                    case Rewards.FreeCar:
                        carPreferences.FreeCar(tSettings.carID);
                        break;
                    case Rewards.FreeSave:
                        AddFreeSave(1);
                        break;
                    case Rewards.PercentualCoinBonus:
                        SetPercentualCoinBonus((int)tSettings.GetUnlockPercent());
                        break;
                    case Rewards.UnlockCarPrice:
                        carPreferences.UnlockCar();//Odemknuti noveho auta pries bluprint
                        unlockedNewCar = true;
                        break;
                    case Rewards.UnlockMap:
                        //Odemknuti mapy

                        levelPreferences.BuyMap();
                        mapUnlocked = true;

                        break;
                    case Rewards.Blueprint:
                        AddBlueprint(tSettings.blueprintsReward);
                        break;
                }

                // Counts every reward granted in this call, whatever its type. A level with three
                // newly met goals gives 3.
                lastReceivedStars++;
            }
        }

        return mapUnlocked;
    }

    /// <summary>
    /// Checks the same condition as CheckRewards without flagging or granting anything, so it can
    /// preview whether a reward of the given type is pending.
    /// </summary>
    public bool IsNewRewardCompleted(int levelIndex, Rewards rewardtype)
    {
        bool isNewRewardCompleted = false;

        for (int i = 0; i < levelPreferences.levelSettings[levelIndex].rewards.Length; i++)
        {
            RewardStruct tSettings = levelPreferences.levelSettings[levelIndex].rewards[i];

            if (levelPreferences.levelSettings[levelIndex].IsGoalCompleted(i) && tSettings.isRewarded == false && tSettings.rewardType == rewardtype)
            {
                isNewRewardCompleted = true;
            }

        }

        return isNewRewardCompleted;
    }

    /// <summary>
    /// Runs after a round on the selected level. It grants that level's rewards, then updates the
    /// counters that drive the try-old-levels hint and the free-car offer for level index 10. It
    /// also starts the first sale, runs the car sale check when a car was unlocked, and counts
    /// rounds after that sale ends.
    /// </summary>
    public void CheckSettingsAfterGame()
    {

        bool mapUnlocked = CheckRewards(LevelPreferences.selectedLevelIndex);

        if (!mapUnlocked)
        {
            // A round counts as not finished progress when the next level exists and is already
            // unlocked, meaning the player replayed an earlier level.
            if (this.LevelPreferences.selectedLevelIndex + 1 < this.LevelPreferences.levelSettingsCount)
            {
                if (this.LevelPreferences.levelSettings[this.LevelPreferences.selectedLevelIndex + 1].state == LevelState.unlocked)
                {
                    data.notFinishedLevelCount++;
                }

            }

            // The hint is shown after three such rounds, or after one when a new car was bought.
            // ResetTryOldLevelsNotification clears all three values.
            if (data.notFinishedLevelCount >= 3 || (data.notFinishedLevelCount >= 1 && data.boughtNewCar == true))
            {
                data.showTryOldLevels = true;
            }

            Singleton<InAppSales>.Instance.ActivateInApp1Sale();

            // At level index 10, the count grows only while that level's UnlockMap reward is still
            // unclaimed. When there are several UnlockMap rewards, the last one decides.
            if (levelPreferences.selectedLevelIndex == 10)
            {

                bool mapBought = false;

                for (int i = 0; i < levelPreferences.CurrentLevel.rewards.Length; i++)
                {
                    if (levelPreferences.CurrentLevel.rewards[i].rewardType == Rewards.UnlockMap)
                    {
                        mapBought = levelPreferences.CurrentLevel.rewards[i].isRewarded;
                    }
                }

                if (!mapBought)
                {
                    data.notFinishedLevel10Count++;

                    // The second round at level 10 without its map gives a better car once.
                    // gotFreeCarLevel10 is set only when FreeBetterCar returns an index above 0,
                    // so a result of 0 lets the next round try again.
                    if (data.notFinishedLevel10Count >= 2 && !data.gotFreeCarLevel10)
                    {

                        data.gotFreeCarLevel10CarIndex = carPreferences.FreeBetterCar();

                        if (data.gotFreeCarLevel10CarIndex > 0)
                        {
                            data.gotFreeCarLevel10 = true;
                        }

                    }
                }

            }


        }

        // Any round on another level resets the count, so only back-to-back rounds at level 10 add
        // up.
        if (levelPreferences.selectedLevelIndex != 10)
        {
            data.notFinishedLevel10Count = 0;
        }

        if (unlockedNewCar == true)
        {
            CarPreferences.carSaleManager.Check();

        }

        if (Singleton<InAppSales>.Instance.IsInApp1SaleFinished == true)
        {
            data.gameCountAfterInApp1Sale++;
        }

    }

    /// <summary>
    /// Converts the stored whole percent to a fraction: 25 gives 0.25.
    /// </summary>
    public float GetCoinBonusPercentage()
    {
        return (int)data.bonusCoinsPercentage / 100f;
    }

    /// <summary>
    /// Clamped so it can index lastSavePrices: with 3 prices and 5 saves used, it gives 2, the last
    /// price. An empty array gives -1.
    /// </summary>
    public int GetLastSavesUsedCount()
    {
        int tCount = data.lastSavesUsed;

        if (tCount >= lastSavePrices.Length)
        {
            tCount = lastSavePrices.Length - 1;
        }

        return tCount;
    }

    /// <summary>
    /// Clamped the same way for batteryPrices: with 4 prices and 9 batteries bought, it gives 3.
    /// </summary>
    public int GetBatteriesBought()
    {
        int tCount = data.batteriesBought;

        if (tCount >= batteryPrices.Length)
        {
            tCount = batteryPrices.Length - 1;
        }

        return tCount;
    }

    public void AddFreeSave(int value)
    {
        data.freeSaves += value;
    }

    /// <summary>
    /// Does nothing at 0, so the count never goes negative.
    /// </summary>
    public void UseFreeSave()
    {
        if (data.freeSaves > 0)
        {
            data.freeSaves -= 1;
        }
    }

    public bool IsFreeSaveAvailable()
    {
        if (data.freeSaves > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void AddBlueprint(int value)
    {
        data.blueprints += value;


        if (Singleton<UiLoader>.Instance.sceneLoaded == SceneType.Menu)
        {

            Singleton<UiManagerMenu>.Instance.uiMainBar.UpdateBlueprints();

        }
    }

    /// <summary>
    /// Saves at once, so the flag is on disk even if the process ends before the next SaveAll.
    /// </summary>
    void SetCrash(int value)
    {
        PlayerPrefs.SetInt("Crashed", value);
        PlayerPrefs.Save();
    }

    public bool CrashedLastTime { get { return crashedLastTime; } }

    /// <summary>
    /// In the game scene it saves first, then loads the menu straight onto the coin store. In the
    /// menu it only switches screens. The counter grows after the check, so the comparison uses the
    /// count from before this call.
    /// </summary>
    public void TriedBuy()
    {

        if (triedBuyCount >= TRY_BUY_COUNT_MAX)
        {

            if (Singleton<UiLoader>.Instance.sceneLoaded == SceneType.Game)
            {
                Singleton<GameSettings>.Instance.SaveAll();

                Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click);
                Singleton<MusicManager>.Instance.AdjustVolume(Singleton<MusicManager>.Instance.defaultMusicVolume, 1.5f);
                Singleton<UiLoader>.Instance.LoadMenu(UiManagerMenu.Screens.StoreCoins);
            }
            else
            {

                Singleton<UiManagerMenu>.Instance.SwitchToScreen(UiManagerMenu.Screens.StoreCoins, 0.3f);

            }
        }
        triedBuyCount++;
    }

    /// <summary>
    /// Clears the values that CheckSettingsAfterGame compares to decide when to show the
    /// try-old-levels hint.
    /// </summary>
    public void ResetTryOldLevelsNotification()
    {
        data.notFinishedLevelCount = 0;
        data.showTryOldLevels = false;
        data.boughtNewCar = false;
    }

    public void ShowEnableNotificationsPopup()
    {
    }

    public void ShowNativeEnableNotificationPopup()
    {
    }



    /// <summary>
    /// With no icon showing, the new change is stored. A repeat for the same car and state with
    /// enough coins only upgrades hasEnoughtCoins to true. A stored earlyAccess to unlocked change
    /// is replaced only by the same change on a higher car index. Any other stored change is
    /// replaced unless its previous state is unlocked. So a stored unlocked-to-something change
    /// stays until the icon is cleared.
    /// </summary>
    public void SetCarIconNotification(int index, CarState previousState, CarState currentState, bool hasEnoughtCoins = false)
    {
        if (!data.carIconNotification.show)
        {
            data.carIconNotification = new SL_CarIconNotification(index, previousState, currentState, hasEnoughtCoins);
        }
        else
        {
            if (data.carIconNotification.currentState == currentState && data.carIconNotification.index == index && hasEnoughtCoins)
            {
                data.carIconNotification = new SL_CarIconNotification(index, data.carIconNotification.previousState, data.carIconNotification.currentState, true);
            }

            else if (data.carIconNotification.previousState == CarState.earlyAccess && data.carIconNotification.currentState == CarState.unlocked)
            {
                if (previousState == data.carIconNotification.previousState && currentState == data.carIconNotification.currentState && data.carIconNotification.index < index)
                {
                    data.carIconNotification = new SL_CarIconNotification(index, previousState, currentState, false);
                }
            }
            else if (data.carIconNotification.previousState != CarState.unlocked)
            {
                data.carIconNotification = new SL_CarIconNotification(index, previousState, currentState, hasEnoughtCoins);
            }
        }
    }
}
