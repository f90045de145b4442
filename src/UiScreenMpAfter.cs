/*
 * Runs the results screen shown after a two-team multiplayer match, in two stages.
 * ScreenActivation fills both team panels, banks the collected coins and blueprints, and starts
 * IE_After. IE_After drives the first panel: it counts the rewards up, then waits for either No
 * Thanks or a doubled reward. Either choice ends in HideAfter1, which fades that panel out and
 * starts IE_After2 on the second panel. IE_After2 plays the paint percentages, headlines, car
 * lights and trophy counters, with menu input blocked until it finishes. Several bool fields pass
 * these hand-offs between the coroutines, checked once per frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets the scene for after multiplayer game play
/// </summary>
public class UiScreenMpAfter : UiScreen
{
    #region - Inspector Variables -
    /// <summary>
    /// When set, ScreenActivation overwrites the match percentages and trophies with fixed values,
    /// and CreateSnapshotCoroutine keeps whatever texture the snapshot image already has.
    /// </summary>
    public bool testMode { get; set; }
    public UiMainBar uiMainBar;
    /// <summary>
    /// First panel, with the reward counters and the double or no-thanks choice; IE_After switches
    /// it off once its buttons have faded out.
    /// </summary>
    public GameObject after1;
    /// <summary>
    /// Second panel, with paint, headlines and trophies; it is activated only after after1 is
    /// hidden.
    /// </summary>
    public GameObject after2;
    /// <summary>
    /// Panel for the local team; every player whose team equals localTeam is shown here.
    /// </summary>
    public UiMpAfterTeamContainer teamContainer1;
    /// <summary>
    /// Panel for every other non-zero team.
    /// </summary>
    public UiMpAfterTeamContainer teamContainer2;
    
    public GameObject headlineWinner;
    public GameObject headlineLoser;
    public GameObject headlineDraw;
    public GameObject headlineWinnerParticle;
    public GameObject headlineLoserParticle;
    /// <summary>
    /// Anchors the headline swap between: the local team's side gets the winner headline when it
    /// painted more than half.
    /// </summary>
    public Transform headlinePlaceholderLeft;
    public Transform headlinePlaceholderRight;
    public GameObject inGameCoins;
    public GameObject inGameBlueprints;
    /// <summary>
    /// Counter labels written by IE_UpdateCoins and IE_UpdateBlueprints as "+N".
    /// </summary>
    public Text infoCoinsText;
    public Text infoBlueprintsText;
    /// <summary>
    /// Both animators receive the "Start" trigger in HideAfter1 when the first panel begins to
    /// close.
    /// </summary>
    public Animator animatorInGameCoins;
    public Animator animatorInGameBlueprints;
    /// <summary>
    /// Its alpha is reset to 1 on activation and faded to 0 by IE_After at two units per second,
    /// about half a second.
    /// </summary>
    public CanvasGroup after1ButtonsCanvas;
    /// <summary>
    /// Enabled only when there is something to double and a rewarded video is ready; it is disabled
    /// again after one press or a failed video.
    /// </summary>
    public Button buttonDoubleRewards;
    public GameObject everyplayObject;
    public RawImage snapshotImage;
    /// <summary>
    /// Overlay whose colour CreateSnapshotCoroutine animates to flash white over the snapshot.
    /// </summary>
    public Image snapshotFlash;
    public Text shareText;
    public Button shareButton;
    public Text peopleOnline;
    public Text rideText;
    /// <summary>
    /// Hidden on activation and shown by IE_After2 only as its last step, after input is allowed
    /// again.
    /// </summary>
    public UiCanvasGroupFader buttonsFader;
    public Button noThanksButton;
    public Button nextButton;
    #endregion
    public UiScreenMpAfter()
    {

    }
    #region - Private Variables -
    /// <summary>
    /// Set by IE_UpdateCoins when its count reaches the target; the blueprint counter reads it to
    /// decide whether to play its own coin sound, and both counters wait on the pair.
    /// </summary>
    private bool coinRewardingAnimationFinished = false;
    /// <summary>
    /// Blueprint counterpart of coinRewardingAnimationFinished; IE_UpdateCoins keeps running until
    /// this is true. Both flags are cleared only in ScreenActivation.
    /// </summary>
    private bool blueprintRewardingAnimationFinished = false;
    /// <summary>
    /// Once true, each pass of the IE_After loop advances the close-out of the first panel.
    /// </summary>
    private bool hidingAfter1Buttons = false;
    /// <summary>
    /// Seconds left before the main bar animates its coin and blueprint totals and the button fade
    /// begins; HideAfter1 sets it to 0.6.
    /// </summary>
    private float hidingAfter1ButtonsDelay = 0f;
    /// <summary>
    /// Set by DoubleReward and consumed once by the IE_After loop on the next frame.
    /// </summary>
    private bool doubleRewardAnimAfter1 = false;

    /// <summary>
    /// Arms the fallback in Update that gives menu input back after a double-reward press.
    /// </summary>
    private bool shouldAllowRaycasts = false;
    /// <summary>
    /// Countdown for that fallback, reset to 2 seconds on each double-reward press.
    /// </summary>
    private float allowRaycastsForTime = 2f;
    /// <summary>
    /// Team paint shares truncated to whole percents in ScreenActivation, e.g. 70.9 becomes 70;
    /// IE_After2 counts the labels up to these values.
    /// </summary>
    private int percentLocal;
    private int percentRemote;
    #endregion

    /// <summary>
    /// Per-frame fallback timer: after the double-reward button blocks input, this turns input back
    /// on once allowRaycastsForTime has run out, whether or not the video flow has done so.
    /// </summary>
    private void Update()
    {
        if (shouldAllowRaycasts)
        {
            allowRaycastsForTime -= Time.deltaTime;
            if (allowRaycastsForTime <= 0)
            {
                shouldAllowRaycasts = false;
                Singleton<UiManagerMenu>.Instance.allowInputs = true;
            }
        }
    }

    /// <summary>
    /// Rebuilds the whole screen for each visit. It clears every flag, counter label, particle and
    /// light, then lays out players and headline positions. Next it banks the collected rewards
    /// into saved data, and only then starts IE_After, which relies on that state.
    /// </summary>
    protected override void ScreenActivation()
    {
        // Counted on every activation of this screen, so the count grows by one per visit rather
        // than per finished match.
        Singleton<GameSettings>.Instance.data.mpPlayedGamesCount++;
        this.hidingAfter1Buttons = false;
        this.coinRewardingAnimationFinished = false;
        this.blueprintRewardingAnimationFinished = false;
        this.after1ButtonsCanvas.alpha = 1f;
        buttonsFader.Hide(true);

        uiMainBar.SetVisual();
        uiMainBar.Visibility = true;

        //ConnectionRelated
        this.peopleOnline.text = Functions.GetNumberFormat(Singleton<MultiplayerData>.Instance.onlinePlayerCount);
        MultiplayerData mpData = Singleton<MultiplayerData>.Instance;

        #region testing
        // Test values: a 70/30 split gives percentLocal 70, percentRemote 30, a winner headline on
        // the left, and a red trophy counter running down to -156.
        if (testMode)
        {
            mpData.Team1Percent = 70f;
            mpData.Team2Percent = 30f;
            mpData.localTrophys = -156;
            mpData.enemyTrophys = 80;
        }
        #endregion

        int teamContainer1Count = 0;
        int teamContainer2Count = 0;

        // Labels and effects go back to a neutral "0" state here because IE_After2 only touches
        // the trophy side whose value is non-zero; a trophy change of 0 leaves "0" in white.
        this.teamContainer1.cupText.text = "0";
        this.teamContainer1.cupText.color = Color.white;
        this.teamContainer2.cupText.text = "0";
        this.teamContainer2.cupText.color = Color.white;
        this.teamContainer1.losersCupParticle.gameObject.SetActive(false);
        this.teamContainer1.winnersCupParticle.gameObject.SetActive(false);
        this.teamContainer1.cupAnimator.enabled = false;
        this.teamContainer2.losersCupParticle.gameObject.SetActive(false);
        this.teamContainer2.winnersCupParticle.gameObject.SetActive(false);
        this.teamContainer2.cupAnimator.enabled = false;

        #region carLights
        this.teamContainer1.carImage1Light1.SetActive(false);
        this.teamContainer1.carImage1Light2.SetActive(false);

        this.teamContainer1.carImage2Light1.SetActive(false);
        this.teamContainer1.carImage2Light2.SetActive(false);

        this.teamContainer2.carImage1Light1.SetActive(false);
        this.teamContainer2.carImage1Light2.SetActive(false);

        this.teamContainer2.carImage2Light1.SetActive(false);
        this.teamContainer2.carImage2Light2.SetActive(false);
        #endregion

        //Sort the players in their respective position.
        for (int i = 0; i < mpData.players.Length; i++)
        {
            // Team 0 is ignored, so those players appear in neither panel.
            if (mpData.players[i].team == 0) continue;

            // Within a team, the first player fills slot 1 and every later player is written to
            // slot 2, so with three teammates the last one in array order is shown there.
            if (mpData.players[i].team == mpData.localTeam)
            {
                teamContainer1Count++;

                if (teamContainer1Count == 1)
                {
                    SetCar(this.teamContainer1.carImage1, mpData.players[i].carIndex, mpData.players[i].skinIndex);
                    this.teamContainer1.nick1.text = mpData.players[i].nickname;
                    this.teamContainer1.disconnect1.SetActive(mpData.players[i].disconnected);
                    int crownId = 1;
                    //Crown Part
                    if(Singleton<MultiplayerData>.Instance.HasCrown(mpData.players[i].playerID, out crownId))
                    {
                        this.teamContainer1.crownImage1.gameObject.SetActive(true);
                        this.teamContainer1.crownImage1.sprite = this.teamContainer1.crownSprites[crownId - 1];
                    }
                    else
                    {
                        this.teamContainer1.crownImage1.gameObject.SetActive(false);
                    }

                }
                else
                {
                    SetCar(this.teamContainer1.carImage2, mpData.players[i].carIndex, mpData.players[i].skinIndex);
                    this.teamContainer1.nick2.text = mpData.players[i].nickname;
                    this.teamContainer1.disconnect2.SetActive(mpData.players[i].disconnected);
                    int crownId = 1;
                    //Crown Part
                    if (Singleton<MultiplayerData>.Instance.HasCrown(mpData.players[i].playerID, out crownId))
                    {
                        this.teamContainer1.crownImage2.gameObject.SetActive(true);
                        this.teamContainer1.crownImage2.sprite = this.teamContainer1.crownSprites[crownId - 1];
                    }
                    else
                    {
                        this.teamContainer1.crownImage2.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                teamContainer2Count++;
                if (teamContainer2Count == 1)
                {
                    SetCar(this.teamContainer2.carImage1, mpData.players[i].carIndex, mpData.players[i].skinIndex);
                    this.teamContainer2.nick1.text = mpData.players[i].nickname;
                    this.teamContainer2.disconnect1.SetActive(mpData.players[i].disconnected);
                    int crownId = 1;
                    //Crown Part
                    if (Singleton<MultiplayerData>.Instance.HasCrown(mpData.players[i].playerID, out crownId))
                    {
                        this.teamContainer2.crownImage1.gameObject.SetActive(true);
                        this.teamContainer2.crownImage1.sprite = this.teamContainer2.crownSprites[crownId - 1];
                    }
                    else
                    {
                        this.teamContainer2.crownImage1.gameObject.SetActive(false);
                    }
                }
                else
                {
                    SetCar(this.teamContainer2.carImage2, mpData.players[i].carIndex, mpData.players[i].skinIndex);
                    this.teamContainer2.nick2.text = mpData.players[i].nickname;
                    this.teamContainer2.disconnect2.SetActive(mpData.players[i].disconnected);
                    int crownId = 1;
                    //Crown Part
                    if (Singleton<MultiplayerData>.Instance.HasCrown(mpData.players[i].playerID, out crownId))
                    {
                        this.teamContainer2.crownImage2.gameObject.SetActive(true);
                        this.teamContainer2.crownImage2.sprite = this.teamContainer2.crownSprites[crownId - 1];
                    }
                    else
                    {
                        this.teamContainer2.crownImage2.gameObject.SetActive(false);
                    }
                }
            }
        }

        this.percentLocal = (int)mpData.GetTeamPercent(mpData.localTeam);
        // The opposing team is taken as 2 when the local team is 1 and as 1 otherwise.
        this.percentRemote = (int)mpData.GetTeamPercent((mpData.localTeam == 1) ? 2 : 1);
        SetRideText(this.percentLocal);

        // When the build turns photo sharing off, the label is hidden and the button stops
        // responding, but the snapshot is still taken later.
        if (!Singleton<BuildPreferences>.Instance.showSharePhoto)
        {
            this.shareText.gameObject.SetActive(false);
            this.shareButton.enabled = false;
        }

        this.teamContainer1.paintText.text = "0%";
        this.teamContainer2.paintText.text = "0%";

        this.headlineWinner.SetActive(false);
        this.headlineLoser.SetActive(false);
        this.headlineDraw.SetActive(false);

        // Only strictly more than 50% counts as a win here, so a 50% draw takes the loser layout;
        // IE_After2 then shows only the draw headline, so the positions have no visible effect.
        if (mpData.GetTeamPercent(mpData.localTeam) > 50f)
        {
            this.headlineWinner.transform.position = this.headlinePlaceholderLeft.position;
            this.headlineLoser.transform.position = this.headlinePlaceholderRight.position;
            //Register local player victory
            Singleton<RateAppManager>.Instance.WonMultiplayerGame();
        }
        else
        {
            this.headlineWinner.transform.position = this.headlinePlaceholderRight.position;
            this.headlineLoser.transform.position = this.headlinePlaceholderLeft.position;
        }

        // Doubling is offered only when at least one reward is non-zero, and then only if an ad is
        // already loaded at this moment.
        if(Singleton<MultiplayerData>.Instance.blueprintsCollected > 0 || Singleton<MultiplayerData>.Instance.coinsCollected > 0)
        {
            this.buttonDoubleRewards.interactable = Singleton<AdsController>.Instance.rewardedVideosReady;
        }
        else
        {
            this.buttonDoubleRewards.interactable = false;
        }

        // The main bar is refreshed before the collected amounts are added to the saved totals.
        // The animated refresh comes later, in IE_After once the hide delay runs out.
        this.uiMainBar.UpdateCoins(false, true);
        this.uiMainBar.UpdateBlueprints(false, true);

        // The base reward is banked here, before any animation runs, so it is kept even if the
        // screen is left early; a doubled reward later adds the same amounts a second time.
        Singleton<GameSettings>.Instance.data.coins += Singleton<MultiplayerData>.Instance.coinsCollected;
        Singleton<GameSettings>.Instance.data.blueprints += Singleton<MultiplayerData>.Instance.blueprintsCollected;

        if (Singleton<BuildPreferences>.Instance.everyplay)
        {
            this.everyplayObject.SetActive(Singleton<GameSettings>.Instance.data.isEveryplayEnabled);
        }
        else
        {
            this.everyplayObject.SetActive(false);
        }

        // Starts the first-panel flow; it runs until after2 is shown.
        this.StartCoroutine(IE_After());
    }
    protected override void ScreenDeactivation()
    {

    }
    /// <summary>
    /// Moves controller focus to the main button of whichever panel is active; if neither is active
    /// the focus is left unchanged.
    /// </summary>
    public override void SelectFocusOnScreen()
    {
        if(after1.activeSelf) Controller.selectedGameObject = noThanksButton.gameObject;
        else if (after2.activeSelf) Controller.selectedGameObject = nextButton.gameObject;
    }

    /// <summary>
    /// Chooses one of seven localized messages by descending thresholds, taking the first one
    /// reached; e.g. 70 fails 90 and 75, passes 60, and gives message 3; anything below 15,
    /// including negatives, gives message 7.
    /// </summary>
    private void SetRideText(int yourPercent)
    {
        if(yourPercent >= 90)
        {
            rideText.text = I2.Loc.ScriptLocalization.Get("PAINT MESSAGE 1");
        }
        else if (yourPercent >= 75)
        {
            rideText.text = I2.Loc.ScriptLocalization.Get("PAINT MESSAGE 2");
        }
        else if (yourPercent >= 60)
        {
            rideText.text = I2.Loc.ScriptLocalization.Get("PAINT MESSAGE 3");
        }
        else if (yourPercent >= 45)
        {
            rideText.text = I2.Loc.ScriptLocalization.Get("PAINT MESSAGE 4");
        }
        else if (yourPercent >= 30)
        {
            rideText.text = I2.Loc.ScriptLocalization.Get("PAINT MESSAGE 5");
        }
        else if (yourPercent >= 15)
        {
            rideText.text = I2.Loc.ScriptLocalization.Get("PAINT MESSAGE 6");
        }
        else
        {
            rideText.text = I2.Loc.ScriptLocalization.Get("PAINT MESSAGE 7");
        }
    }
    /// <summary>
    /// A skinIndex of -1 means the car's default sprite; any other value indexes that car's skin
    /// list, and an index outside either list throws.
    /// </summary>
    private void SetCar(Image carImage, int carIndex, int skinIndex)
    {
        if (skinIndex == -1)
            carImage.sprite = Singleton<GameSettings>.Instance.CarPreferences.carSettings[carIndex].uiSprite;
        else
            carImage.sprite = Singleton<GameSettings>.Instance.CarPreferences.carSettings[carIndex].skinSettings[skinIndex].uiSprite;
    }
    /// <summary>
    /// Removes every PermanentTexture object before leaving for the leaderboard, so the snapshot
    /// and Share button lose their source after this call. The screen switch uses a 0.30 value.
    /// </summary>
    public void ExecuteNextButton()
    {
        PermanentTexture[] perm = (PermanentTexture[])GameObject.FindObjectsOfType(typeof(PermanentTexture));
        if(perm != null)
        {
            for (int i = 0; i < perm.Length; i++)
            {
                Destroy(perm[i].gameObject);
            }
        }
        Singleton<GameSettings>.Instance.CarPreferences.carSaleManager.MultiplayerCheck();
        Singleton<UiManagerMenu>.Instance.SwitchToScreen(UiManagerMenu.Screens.MpLeaderboard, 0.30f);
        Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click);
    }

    /// <summary>
    /// Drives the first panel. When a reward is non-zero, the blueprint and coin counters run
    /// together, and this waits on the coin one, which ends only after both are done. It then polls
    /// once per frame for the double-reward flag and for the close-out that HideAfter1 starts. It
    /// leaves the loop only after after2 is shown.
    /// </summary>
    private IEnumerator IE_After()
    {
        after1.SetActive(true);
        after2.SetActive(false);
        WaitForEndOfFrame endOfFrame = new WaitForEndOfFrame();

        this.SelectFocusOnScreen();

        inGameCoins.SetActive(true);
        inGameBlueprints.SetActive(true);
        // With nothing collected no counter runs, and the labels keep whatever text they already
        // had.
        if (Singleton<MultiplayerData>.Instance.blueprintsCollected > 0 || Singleton<MultiplayerData>.Instance.coinsCollected > 0)
        {
            StartCoroutine(IE_UpdateBlueprints(0, Singleton<MultiplayerData>.Instance.blueprintsCollected));
            yield return StartCoroutine(IE_UpdateCoins(0, Singleton<MultiplayerData>.Instance.coinsCollected));
        }

        while (true)
        {

            //If hiding after1, wait and go to next screen...
            if (hidingAfter1Buttons)
            {
                // Phase one of the close-out: count the 0.6 s delay down frame by frame, then have
                // the main bar animate its totals.
                if (hidingAfter1ButtonsDelay > 0f)
                {
                    hidingAfter1ButtonsDelay -= Time.deltaTime;
                    if (hidingAfter1ButtonsDelay <= 0f)
                    {
                        uiMainBar.UpdateCoins(true, true);
                        uiMainBar.UpdateBlueprints(true, true);
                    }
                }
                else
                {
                    // Phase two: fade the buttons at two units per second, about 0.5 s from full
                    // alpha. Then wait 0.6 s, save, swap panels and take the snapshot. Together
                    // that is about 1.7 s, while IE_After2, started at the same moment, is still
                    // in its 2 s wait.
                    after1ButtonsCanvas.alpha -= Time.deltaTime * 2f;
                    if (after1ButtonsCanvas.alpha <= 0f)
                    {
                        yield return new WaitForSeconds(0.6f);
                        Singleton<GameSettings>.Instance.SaveAll();                        
                        after1.SetActive(false);
                        after2.SetActive(true);
                        this.SelectFocusOnScreen();

                        CreateSnapshot();

                        break;//exit while to finish corutine
                    }
                }
            }

            if (doubleRewardAnimAfter1)
            {
                doubleRewardAnimAfter1 = false;
                // Counts from the base amount to twice it, e.g. 30 coins run from 30 to 60. The
                // completion flags are still set from the first count, so neither counter waits
                // for the other this time.
                StartCoroutine(IE_UpdateBlueprints(Singleton<MultiplayerData>.Instance.blueprintsCollected, Singleton<MultiplayerData>.Instance.blueprintsCollected * 2));
                yield return StartCoroutine(IE_UpdateCoins(Singleton<MultiplayerData>.Instance.coinsCollected, Singleton<MultiplayerData>.Instance.coinsCollected * 2));
                yield return new WaitForSeconds(0.3f);
                // Only after the count has finished and 0.3 s has passed is the second copy of the
                // reward banked. Then the panel closes as if No Thanks had been pressed.
                Singleton<GameSettings>.Instance.data.coins += Singleton<MultiplayerData>.Instance.coinsCollected;
                Singleton<GameSettings>.Instance.data.blueprints += Singleton<MultiplayerData>.Instance.blueprintsCollected;
                this.HideAfter1();
            }

            yield return endOfFrame;
        }
    }
    /// <summary>
    /// Second-panel sequence on fixed delays, with menu input blocked throughout. Its order is 2 s,
    /// then the paint counters; 1 s, then the headlines; 1 s, then winner lights; 1 s, then the
    /// trophy counters; 1.6 s, then reset of the cups; 0.4 s, then sound stop, input back on and
    /// buttons shown.
    /// </summary>
    private IEnumerator IE_After2()
    {
        MultiplayerData mpData = Singleton<MultiplayerData>.Instance;
        Singleton<UiManagerMenu>.Instance.allowInputs = false;

        yield return new WaitForSeconds(2f);

        #region Paint Counter
        // A team at 0% is not animated and keeps the "0%" set at activation. With speed 0.5 each
        // frame adds a thirtieth of the target, so 70% climbs about 2.33 per frame and arrives in
        // about 30 frames.
        if (percentLocal > 0)
            StartCoroutine(IE_UpdateValue(this.teamContainer1.paintText, "{0}%", 0, percentLocal, 0.5f));
        if (percentRemote > 0)
            StartCoroutine(IE_UpdateValue(this.teamContainer2.paintText, "{0}%", 0, percentRemote, 0.5f));
        #endregion

        yield return new WaitForSeconds(1f);


        #region Headlines
        // Exact float comparison: only a value of exactly 50 counts as a draw, and it shows the
        // draw headline alone.
        if (mpData.GetTeamPercent(mpData.localTeam) == 50f)
        {
            this.headlineDraw.SetActive(true);
        }
        else if (mpData.GetTeamPercent(mpData.localTeam) > 50f)
        {
            this.headlineWinner.SetActive(true);
            this.headlineLoser.SetActive(true);
            this.headlineWinnerParticle.SetActive(true);
            this.headlineLoserParticle.SetActive(false);            
            Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.MpWinner);
        }
        else
        {
            this.headlineWinner.SetActive(true);
            this.headlineLoser.SetActive(true);
            this.headlineWinnerParticle.SetActive(false);
            this.headlineLoserParticle.SetActive(true);
            Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.MpLoser);
        }
        #endregion
        yield return new WaitForSeconds(1f);

        // Only the local team's cars flash, and only on a strict win.
        if (mpData.GetTeamPercent(mpData.localTeam) > 50f)
        {
            //Winner Lights
            StartCoroutine(IE_CarLightAnimation(teamContainer1.carImage1Light1, teamContainer1.carImage1Light2, true));
            StartCoroutine(IE_CarLightAnimation(teamContainer1.carImage2Light1, teamContainer1.carImage2Light2, true));
        }
        //Local player trophy
        yield return new WaitForSeconds(1f);
        // The coin loop runs under the trophy counters and is stopped 2 s later, after the cups
        // reset.
        Singleton<MusicManager>.Instance.PlaySound(MusicManager.SoundType.CoinsLoop, true);
        // A negative change counts down in red with the loser effects; the "BlowUp" parameter is
        // set before the animator is enabled. With speed 0.26, -156 falls about 2.7 per frame and
        // takes about 58 frames.
        if (mpData.localTrophys < 0)
        {
            this.StartCoroutine(IE_UpdateValue(this.teamContainer1.cupText, "{0}", 0, mpData.localTrophys, 0.26f));
            this.teamContainer1.cupText.color = Color.red;
            this.teamContainer1.losersCupParticle.gameObject.SetActive(true);
            this.teamContainer1.cupAnimator.SetBool("BlowUp", false);
            this.teamContainer1.cupAnimator.enabled = true;
            this.teamContainer1.losersCupParticle.Play();
        }
        else if(mpData.localTrophys > 0)
        {
            this.StartCoroutine(IE_UpdateValue(this.teamContainer1.cupText, "+{0}", 0, mpData.localTrophys, 0.26f));
            this.teamContainer1.cupText.color = Color.white;
            this.teamContainer1.winnersCupParticle.gameObject.SetActive(true);
            this.teamContainer1.cupAnimator.SetBool("BlowUp", true);
            this.teamContainer1.cupAnimator.enabled = true;
            this.teamContainer1.winnersCupParticle.Play();
        }
        //Enemy trophy
        if (mpData.enemyTrophys < 0)
        {
            this.StartCoroutine(IE_UpdateValue(this.teamContainer2.cupText, "{0}", 0, mpData.enemyTrophys, 0.26f));
            this.teamContainer2.cupText.color = Color.red;
            this.teamContainer2.losersCupParticle.gameObject.SetActive(true);
            this.teamContainer2.cupAnimator.SetBool("BlowUp", false);
            this.teamContainer2.cupAnimator.enabled = true;
            this.teamContainer2.losersCupParticle.Play();
        }
        else if (mpData.enemyTrophys > 0) 
        {
            this.StartCoroutine(IE_UpdateValue(this.teamContainer2.cupText, "+{0}", 0, mpData.enemyTrophys, 0.26f));
            this.teamContainer2.cupText.color = Color.white;
            this.teamContainer2.winnersCupParticle.gameObject.SetActive(true);
            this.teamContainer2.cupAnimator.SetBool("BlowUp", true);
            this.teamContainer2.cupAnimator.enabled = true;
            this.teamContainer2.winnersCupParticle.Play();
        }

        yield return new WaitForSeconds(1.6f);
        // "Origin" returns both cups and stops both particle kinds on both panels, whichever were
        // actually played.
        this.teamContainer1.cupAnimator.SetTrigger("Origin");
        this.teamContainer1.losersCupParticle.Stop();
        this.teamContainer1.winnersCupParticle.Stop();
        this.teamContainer2.cupAnimator.SetTrigger("Origin");
        this.teamContainer2.losersCupParticle.Stop();
        this.teamContainer2.winnersCupParticle.Stop();

        yield return new WaitForSeconds(0.4f);
        Singleton<MusicManager>.Instance.StopSound();

        Singleton<UiManagerMenu>.Instance.allowInputs = true;

        this.buttonsFader.Show();

        yield break;
    }

	/// <summary>
	/// Shared exit of the first panel for both No Thanks and a finished double reward. It blocks
	/// input, plays the counters' exit animations and arms the two-phase close-out that the
	/// IE_After loop runs. IE_After2 starts right away and runs alongside it.
	/// </summary>
	private void HideAfter1()
    {
        Singleton<UiManagerMenu>.Instance.allowInputs = false;
        animatorInGameBlueprints.SetTrigger("Start");
        animatorInGameCoins.SetTrigger("Start");
        this.hidingAfter1Buttons = true;
        this.hidingAfter1ButtonsDelay = 0.6f;
        StartCoroutine(IE_After2());
    }
    /// <summary>
    /// Only raises the flag; the doubling, the extra banking and the panel change all happen on the
    /// IE_After loop's next frame. Focus is cleared so no button stays selected meanwhile.
    /// </summary>
    public void DoubleReward()
    {
        doubleRewardAnimAfter1 = true;
        Controller.selectedGameObject = null;		
    }
    /// <summary>
    /// Counts the coin label up to endValue, stepping one fifteenth of the difference per frame.
    /// For example, 0 to 30 steps by 2 and finishes in 15 frames. When start is not below end, e.g.
    /// 0 to 0, it finishes on the first frame. After finishing it keeps rewriting the final text
    /// every frame until the blueprint flag is also set. Then it stops the looping sound and waits
    /// 1 s before returning.
    /// </summary>
    private IEnumerator IE_UpdateCoins(int startValue, int endValue)
    {
        // The loop sound starts only when there is something to count.
        if(endValue > 0)
        {
            Singleton<MusicManager>.Instance.PlaySound(MusicManager.SoundType.CoinsLoop, true);
            yield return new WaitForSeconds(0.1f);
        }
        float value = startValue;
        float highestValue = endValue;
        float absValue = Mathf.Abs(value - highestValue);

        float animatedValue = value;
        float delta = 0.0666666666666666666666666666f * absValue;
        bool isAnimationFinished = false;

        while (true)
        {
            yield return new WaitForEndOfFrame();
            if (!isAnimationFinished)
            {
                if (value < highestValue)
                {
                    animatedValue += delta;
                    if (animatedValue >= highestValue)
                    {
                        isAnimationFinished = true;
                        coinRewardingAnimationFinished = true;
                    }
                    else
                    {
                        infoCoinsText.text = "+" + (int)animatedValue;
                    }
                }
                else
                {
                    isAnimationFinished = true;
                    coinRewardingAnimationFinished = true;
                }
            }

            if (isAnimationFinished)
            {
                infoCoinsText.text = "+" + (int)highestValue;
            }

            if (isAnimationFinished && blueprintRewardingAnimationFinished)
            {
                Singleton<MusicManager>.Instance.StopSound();
                yield return new WaitForSeconds(1f);
                yield break;
            }

        }
    }
    /// <summary>
    /// Counts blueprints like IE_UpdateCoins but three times faster, a third of the difference per
    /// frame, e.g. 0 to 6 in steps of 2 over three frames. Each time the whole number goes up while
    /// the coin counter has already finished, it plays a single coin sound. When both flags are set
    /// it waits 1 s and returns.
    /// </summary>
    private IEnumerator IE_UpdateBlueprints(int startValue, int endValue)
    {
        if (endValue > 0)
        {
            yield return new WaitForSeconds(0.1f);
        }
        float value = startValue;
        float highestValue = endValue;
        float absValue = Mathf.Abs(value - highestValue);
        float animatedValue = value;
        float delta = 0.33333333333f * absValue;
        bool isAnimationFinished = false;
        int lastCount = 0;

        while (true)
        {
            yield return new WaitForEndOfFrame();
            if (!isAnimationFinished)
            {
                if (value < highestValue)
                {
                    animatedValue += delta;
                    if (animatedValue >= highestValue)
                    {
                        isAnimationFinished = true;
                        blueprintRewardingAnimationFinished = true;
                    }
                    else
                    {
                        infoBlueprintsText.text = "+" + (int)animatedValue;
                    }
                    // lastCount starts at 0, so when counting up from a non-zero start the first
                    // frame always counts as an increase.
                    if ((int)animatedValue > lastCount)
                    {
                        lastCount = (int)animatedValue;

                        //If win sound counter has ended, play another coins sfx
                        if (coinRewardingAnimationFinished)
                        {
                            MusicManager.Instance.PlayOneShotSound(MusicManager.SoundType.CoinsLoop);
                        }
                    }
                }
                else
                {
                    isAnimationFinished = true;
                    blueprintRewardingAnimationFinished = true;
                }
            }
            
            if(isAnimationFinished)
            {
                infoBlueprintsText.text = "+" + (int)highestValue;
            }

            if (isAnimationFinished && coinRewardingAnimationFinished)
            {
                yield return new WaitForSeconds(1f);
                yield break;
            }

        }
    }
    /// <summary>
    /// Moves a label from startValue to endValue in either direction, writing each whole value
    /// through stringFormat. Each frame it moves one fifteenth of the gap, scaled by speed: 0 to 70
    /// at 0.5 moves about 2.33 per frame. It writes the start value right away and the exact end
    /// value last, then returns. Equal values finish on the first frame.
    /// </summary>
    private IEnumerator IE_UpdateValue(Text label, string stringFormat, int startValue, int endValue, float speed = 1f)
    {
        float value = startValue;
        float highestValue = endValue;
        float absValue = Mathf.Abs(value - highestValue);
        float animatedValue = value;
        float delta = 0.06666666666666666666666666666666f * absValue * speed;
        bool isAnimationFinished = false;

        label.text = string.Format(stringFormat, (int)animatedValue);

        while (true)
        {
            yield return new WaitForEndOfFrame();
            if (!isAnimationFinished)
            {
                if (value < highestValue)
                {
                    animatedValue += delta;
                    if (animatedValue >= highestValue)
                    {
                        isAnimationFinished = true;
                    }
                    else
                    {
                        label.text = string.Format(stringFormat, (int)animatedValue);
                    }
                }
                else if (value > highestValue)
                {
                    animatedValue -= delta;
                    if (animatedValue <= highestValue)
                    {
                        isAnimationFinished = true;
                    }
                    else
                    {
                        label.text = string.Format(stringFormat, (int)animatedValue);
                    }
                }
                else
                {
                    isAnimationFinished = true;
                }
            }

            if (isAnimationFinished)
            {
                label.text = string.Format(stringFormat, (int)highestValue);
                yield break;
            }
        }
    }
    /// <summary>
    /// Handles a failed ad video: no further double offer, input back, and focus on the active
    /// panel's button.
    /// </summary>
    public void VideoFailed()
    {
        this.buttonDoubleRewards.interactable = false;
        Singleton<UiManagerMenu>.Instance.allowInputs = true;
        this.SelectFocusOnScreen();
    }
    public void ExecuteButtonNoThanks()
    {
        Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click);
        this.HideAfter1();
    }

    /// <summary>
    /// Plays the ad, blocks menu input, arms the 2 s fallback in Update and disables the button so
    /// it can be used once per visit. Doubling happens only once DoubleReward is called.
    /// </summary>
    public void ExecuteButtonDoubleRewards()
    {
        Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click);
        Singleton<AdsController>.Instance.callVideo();
        Singleton<UiManagerMenu>.Instance.allowInputs = false;
        this.shouldAllowRaycasts = true;
        this.allowRaycastsForTime = 2f;
        this.buttonDoubleRewards.interactable = false;
        GAController.Instance.logMPDoubleRewardEvent();
    }

    /// <summary>
    /// Does nothing beyond the click when recording is turned off in saved settings.
    /// </summary>
    public void ExecuteButtonEveryplay()
    {
        Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click);
        if(Singleton<GameSettings>.Instance.data.isEveryplayEnabled) Everyplay.PlayLastRecording();
    }

    public void CreateSnapshot()
    {
        StartCoroutine(CreateSnapshotCoroutine());
    }

    /// <summary>
    /// Takes the photo with a flash: the overlay goes from black to white in about a sixth of a
    /// second, since t rises six times faster than real time. The texture is swapped while the
    /// overlay is fully white, then white fades to transparent over the same time. It expects a
    /// PermanentTexture to exist in the scene.
    /// </summary>
    private IEnumerator CreateSnapshotCoroutine()
    {
        #region Flash and Snapshot
        PermanentTexture pt = (PermanentTexture)GameObject.FindObjectOfType(typeof(PermanentTexture));
        Color flashColor = Color.black;
        snapshotFlash.color = flashColor;
        float t = 0f;
        while (t < 1f)
        {
            t += Time.deltaTime * 6f;
            flashColor = Color.Lerp(Color.black, Color.white, t);
            snapshotFlash.color = flashColor;
            yield return 0;
        }

        Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.PUPTurbo);

        // Test mode and a missing texture both leave the previous snapshot in place.
        if (!testMode && pt.texture != null)
        {
            snapshotImage.texture = pt.texture;
        }

        Color alphaColor = new Color(1f, 1f, 1f, 0f);
        t = 0f;
        while (t < 1f)
        {
            t += Time.deltaTime * 6f;
            flashColor = Color.Lerp(Color.white, alphaColor, t);
            snapshotFlash.color = flashColor;
            yield return 0;
        }
        #endregion
    }

    /// <summary>
    /// Shares the current PermanentTexture's texture if it has one; after ExecuteNextButton has
    /// destroyed those objects there is nothing to share.
    /// </summary>
    public void ExecuteButtonShare()
    {
        Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click);

        PermanentTexture pt = (PermanentTexture)GameObject.FindObjectOfType(typeof(PermanentTexture));
        if (pt.texture != null)
        {
            Functions.SharePhoto(pt.texture);
        }

    }

    /// <summary>
    /// Flashes both lights three times, on 0.13 s and off 0.1 s, after an initial 0.1 s, and honks
    /// with each flash when sound is true. The lights end off.
    /// </summary>
    private IEnumerator IE_CarLightAnimation(GameObject carLight1, GameObject carLight2, bool sound)
    {
        yield return new WaitForSeconds(0.1f);
        carLight1.SetActive(true);
        carLight2.SetActive(true);
        if (sound) Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Honk);
        yield return new WaitForSeconds(0.13f);
        carLight1.SetActive(false);
        carLight2.SetActive(false);
        yield return new WaitForSeconds(0.1f);
        carLight1.SetActive(true);
        carLight2.SetActive(true);
        if (sound) Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Honk);
        yield return new WaitForSeconds(0.13f);
        carLight1.SetActive(false);
        carLight2.SetActive(false);
        yield return new WaitForSeconds(0.1f);
        carLight1.SetActive(true);
        carLight2.SetActive(true);
        if (sound) Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Honk);
        yield return new WaitForSeconds(0.13f);
        carLight1.SetActive(false);
        carLight2.SetActive(false);
    }
}
