/*
 * Runs the in-level UI: a HUD with paint, damage and fuel readouts, a pause screen, a meters
 * screen, and an afterscreen that counts up rewards and offers a car. Every screen change goes
 * through GoToScreen. It sets currentScreen and starts GoToScreenCoroutine, which fades the old
 * CanvasGroup out and the new one in; isScreenInTransition makes any request that arrives
 * mid-change get dropped. Update branches on GameStateManager.gamePaused. While unpaused it eases
 * the fuel bar and reads pause and finish-now input on the HUD; while paused, a tap or button
 * press can skip the afterscreen reward sequence. A snapshot is rendered by snapCamera into
 * snapRenderTexture, copied into snapTexture when the meters screen opens, and later shown and
 * shared from the afterscreen. Writing allowInputs pushes the flag to both the raycaster and the
 * shared Controller.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TutorialState = GameSettings.TutorialState;

public class GUIGame : MonoBehaviour, IGameGui 
{
    /// <summary>
    /// Pairs an image with the RectTransform used to place it. EnableFunnySprite shows one random
    /// entry at a position, and DisableFunnySprite hides every image.
    /// </summary>
    [System.Serializable] public struct FunnySpritesData
    {
        public Image image;
        public RectTransform rectTransform;
    }

    public GraphicRaycaster myRaycaster;
    public Camera snapCamera;
    public RenderTexture snapRenderTexture;
    public GameObject background;

    /// <summary>
    /// currentScreen holds one of these values. GoToScreenCoroutine uses it to choose which
    /// CanvasGroup to fade in and how to set it up, and Update tests it for screenHud and
    /// screenAfter.
    /// </summary>
    public enum GameScreens
	{
		screenHud, screenAfter, screenPause, screenMeters
	}

    [Header("****** LAST SAVE Screen ******")]
    public UiScreenLastSave uiScreenLastSave;

    [Header("****** HUD Screen ******")]
    public CanvasGroup hudScreen;
    /// <summary>
    /// These fade together with hudScreen. GoToScreenCoroutine builds an array with hudScreen at
    /// index 0 and these after it.
    /// </summary>
    public CanvasGroup[] hudScreenMove;

    public Text paintText;
    public Text healthText;
    public RectTransform healthRectTransform;
    public RectTransform paintRectTransform;
    public RectTransform healthIconRectTransform;
    public RectTransform paintIconRectTransform;
    /// <summary>
    /// Indexed in step with the current level's rewards array in SetPaintLines, so it needs at
    /// least as many entries as that level has rewards.
    /// </summary>
    public RectTransform[] paintLinesRectTransform;
    public Image healthProgressBar;
    public Image paintProgressBar;
    public RectTransform fuelSlider;
    public RectTransform fuelSliderContainer;
    /// <summary>
    /// UpdateFuel sets this when fuelTarget falls below 0.27 and clears it when fuelTarget rises
    /// above 0.27. FuelCheckCoroutine reads it to decide whether the icon blinks.
    /// </summary>
    private bool lowFuel = false;
    /// <summary>
    /// Fraction of the fuel bar to show, stored by SetFuel. UpdateFuel eases the slider toward it
    /// on each unpaused frame.
    /// </summary>
    private float fuelTarget = 1f;
    /// <summary>
    /// Loop condition of FuelCheckCoroutine. Clearing it ends the loop at the coroutine's next
    /// one-second wake-up, not at once.
    /// </summary>
    private bool fuelWarningActive = false;
    public Image fuelIcon;

    public UiRewards uiRewardsGame;
    public Transform ui3DCameraTransform;

    public Animator healthIconAnimator;
    public Animator healthTextAnimator;
    public Button pauseButton;

    public Animator finishNowAnimation;
    public GameObject finishNowButtonObject;
    public PlayAnimation[] playHudAnimation;
    /// <summary>
    /// Set as soon as IE_ShowFinishNow starts. It enables the pad A shortcut in Update, and it
    /// makes the HUD case of GoToScreenCoroutine fire the "Finish" trigger again.
    /// </summary>
    [HideInInspector] public bool isFinishNowActive = false;

    [Header("****** Options ******")]
    public Toggle toggleSound;
    public Toggle toggleMusic;
    public Toggle toggleZoomSize;
    public GameObject resumeButton;

    [Header("****** Afterscreen ******")]
    public CanvasGroup afterScreen;
    public Button menuButton;
    public CanvasGroup buttonsCanvasGroup;
    public Animation buttonsAnimation;
    public RawImage snapshotImage;
    public Image snapshotFlash;
    public Text[] infoPaintProgressTexts;
    public Text infoCoinsText;
    public Text infoBlueprintsText;
    public UiRewards uiRewardsMenu;
    public UiMainBar uiMainBar;
    public GameObject tapToRideObject;
    public GameObject outOfGasObject;
    public Animator animatorInGameCoins;
    public Animator animatorInGameBlueprints;
    public GameObject inGameCoins;
    public GameObject inGameBlueprints;
    public GameObject canvasGroupObject;
    public CanvasGroup canvasGroup;
    public Text rideText;
    public Animation shareAnimation;
    public Text shareText;
    public Button shareButton;

    /// <summary>
    /// True only between the point where the afterscreen sequence opens the skip window and the
    /// point where it closes it. Update consumes it on the first click, touch or pad press.
    /// </summary>
    private bool canSkipRewardingAnimation;
    /// <summary>
    /// Once true, the afterscreen sequence and both counter coroutines drop their remaining waits
    /// and jump to final values.
    /// </summary>
    private bool skipRewardingAnimation;

	/// <summary>
	/// Shared by IE_UpdateCoins and IE_UpdateBlueprints, so each coroutine can tell when the other
	/// one has finished counting.
	/// </summary>
	private bool coinRewardingAnimationFinished;
    private bool blueprintRewardingAnimationFinished;

    [Header("Car")]
    public GameObject carObject;
    public Image carImage;
    public Text carEngine;
    public Text carName;
    public Text carPrice;
    public GameObject carRareObject;
    public GameObject carContentUnlocked;
    public GameObject carLightLeft;
    public GameObject carLightRight;
    public Animation carScaleAnimation;

    /// <summary>
    /// Index of the car last shown by SetCar(int). The car store button passes it to UiLoader, and
    /// the afterscreen reads its showMenuLights flag. If SetCar finds no car, the index keeps its
    /// previous value.
    /// </summary>
    private int currentCarIndex;

    [Header("****** Pause Screen ******")]
	public CanvasGroup pauseScreen;

    [Header("****** Meters Screen ******")]
    public CanvasGroup metersScreen;

    [Header("****** Snapshot funny sprites ******")]
    public FunnySpritesData[] funnySprites;

    /// <summary>
    /// Created at 1024x1024 in Start and filled from snapRenderTexture in the meters case. The
    /// afterscreen displays it and ExecuteShareButton shares it.
    /// </summary>
    private Texture2D snapTexture;
    private GameScreens currentScreen = GameScreens.screenHud;
    private CanvasGroup currentScreenCanvas;
    /// <summary>
    /// Raised by GoToScreen and lowered only at the very end of GoToScreenCoroutine, so any screen
    /// request made during a fade is ignored.
    /// </summary>
    private bool isScreenInTransition = false;
    private string percentString = "%";
    GameObject snapshotFrameGo;

    /// <summary>
    /// Last paint percent drawn by UpdatePaint. It starts at 0, matching the SetPaint(0f) call in
    /// Start.
    /// </summary>
    float lastPercent;

    private bool controllsEnabled = true;

    #region BASICS

    /// <summary>
    /// Registers this canvas and the "PopupCanvas" object as the Controller's root objects,
    /// refreshes outlines and hands this instance to GameController and UiLoader. The pause button
    /// stays disabled until StartGame enables it.
    /// </summary>
    private void Awake()
    {
        // Cleared first so the list holds only these two roots when UpdateOutlines runs.
        Singleton<Controller>.Instance.canvasRootObjects.Clear();
        Singleton<Controller>.Instance.canvasRootObjects.Add(gameObject);
        Singleton<Controller>.Instance.canvasRootObjects.Add(GameObject.Find("PopupCanvas"));
        Singleton<Controller>.Instance.UpdateOutlines();
        Singleton<GameController>.Instance.GuiGame = this;
        Singleton<UiLoader>.Instance.GameLoaded();

        // Goes through the property rather than mAllowInputs so the raycaster and the Controller
        // receive the value too.
        allowInputs = true;
        canSkipRewardingAnimation = false;
        pauseButton.enabled = false;
    }

    private void Start ()
    {
        // The size must match the 1024x1024 rect that the meters case reads from
        // snapRenderTexture. The texture is RGB24 with no mipmaps.
        snapTexture = new Texture2D(1024, 1024, TextureFormat.RGB24, false);
        // currentScreenCanvas is still null here, so nothing fades out. The coroutine waits 0.35 s
        // and then fades in hudScreen together with hudScreenMove.
        GoToScreen(GameScreens.screenHud, 0.35f, 0.35f);
        // Starts the one-second blink loop, which keeps running until StopFuelWarningCheck clears
        // its flag.
        StartFuelWarningCheck();
        SetPaint(0f);
        // SetHealth stores one minus its argument, so full health draws an empty bar reading "0%"
        // and plays no hit animation.
        SetHealth(1f);
        SetPaintLines();
        background.SetActive(false);

        // The afterscreen buttons and the car/info group stay invisible until the reward sequence
        // or a skip raises their alpha.
        buttonsCanvasGroup.alpha = 0f;
        canvasGroup.alpha = 0f;

        outOfGasObject.SetActive(false);
        // The snapshot frame is optional. Each use checks for null, and it stays inactive except
        // during RenderSnapshot.
        snapshotFrameGo = GameObject.FindGameObjectWithTag ("SnapshotFrame");

        if (snapshotFrameGo != null) 
        {
            snapshotFrameGo.SetActive (false);
        }
    }

    /// <summary>
    /// Input is read differently depending on pause state. Unpaused, only the HUD listens for pause
    /// and finish-now. Paused, which covers the pause and after screens, any press may skip the
    /// reward sequence.
    /// </summary>
    void Update()
    {
        if (!GameStateManager.gamePaused)
        {
            UpdateFuel();

            if (currentScreen == GameScreens.screenHud)
            {
                // Polled every frame. Each frame it returns true starts another IE_ShowFinishNow
                // coroutine.
                if (uiRewardsGame.ShouldShowFinishNow())
                {
                    StartCoroutine(IE_ShowFinishNow());
                }

                uiRewardsGame.CheckAndNotifyInGame();

                //Keyboard and Bluetooth controller Logic

                if(Input.GetKeyDown(KeyCode.Escape)||(Singleton<Controller>.Instance.IsEnabled && Singleton<Controller>.Instance.pad.isPressed(ControllerButtons.BUTB)))
                {
                    // Escape or pad B opens the pause screen. ExecutePauseButton returns at once
                    // if the game is already paused.
                    ExecutePauseButton();
                }

                // Pad A only finishes the run once the finish-now prompt has been activated.
                if(isFinishNowActive && Singleton<Controller>.Instance.IsEnabled && Singleton<Controller>.Instance.pad.isPressed(ControllerButtons.BUTA))
                {
                    ExecuteFinishNow();
                }
            }
        }
        else
        {
            // A mouse click, any touch or any pad button counts as a press. It has an effect only
            // while the afterscreen sequence has the skip window open.
            if (Input.GetMouseButtonDown(0)||Input.touchCount>0||(Singleton<Controller>.Instance.IsEnabled && Singleton<Controller>.Instance.pad.isPressedAnyButton(true)))
            {
                if (canSkipRewardingAnimation)
                {
                    //Logic
                    canSkipRewardingAnimation = false;
                    // This flag makes the running sequence in GoToScreenCoroutine and both counter
                    // coroutines stop waiting and show final values.
                    skipRewardingAnimation = true;

                    //UI Logic
                    uiRewardsMenu.StopAfterscreenAnimation();
                    // Forces the end state of the afterscreen at once: info and buttons fully
                    // visible, car panel filled, and the rewards animation replayed with false.
                    canvasGroup.alpha = 1f;
                    buttonsCanvasGroup.alpha = 1f;
                    SetCar();
                    uiRewardsMenu.PlayAfterscreenAnimation(false);
                    allowInputs = true;
                    Controller.selectedGameObject = menuButton.gameObject;

                    //Audio. Music
                    inGameCoins.SetActive(false);
                    inGameBlueprints.SetActive(false);
                    // Stops the coin loop sound that IE_UpdateCoins may have started.
                    Singleton<MusicManager>.Instance.StopSound();

                    //Update Top Bar
                    uiMainBar.UpdateCoins(false, true);
                    uiMainBar.UpdateBlueprints(false, true);
                    uiMainBar.UpdateBattery();
                }
            }

            // The afterscreen buttons take clicks only once their group has reached full alpha.
            if (currentScreen == GameScreens.screenAfter && buttonsCanvasGroup.alpha >= 1f)
            {
                buttonsCanvasGroup.blocksRaycasts = true;
            }
        }
    }

    /// <summary>
    /// The prompt and flag are activated immediately, so the pad A shortcut already works during
    /// the 2 s before the "Show" trigger fires.
    /// </summary>
    IEnumerator IE_ShowFinishNow()
    {
        finishNowAnimation.gameObject.SetActive(true);
        isFinishNowActive = true;
        yield return new WaitForSeconds(2f);
        finishNowAnimation.SetTrigger("Show");
    }


	private void UpdateFuel()
	{
        // The target x is width*fuelTarget - width/2, which maps 0 to -width/2 and 1 to +width/2.
        // Each frame moves 15% of the way there. For example, with width 200, fuelTarget 0.5 and x
        // at -100, the target is 0 and the slider moves to -85.
        float sliderTarget = Mathf.Lerp(fuelSlider.anchoredPosition.x, fuelSliderContainer.rect.width*fuelTarget-fuelSliderContainer.rect.width/2f, 0.15f);
        fuelSlider.anchoredPosition = new Vector2(sliderTarget, fuelSlider.anchoredPosition.y);

        // A value of exactly 0.27 changes neither branch, so lowFuel keeps its current state.
        if (!lowFuel && fuelTarget < 0.27f)
        {
            lowFuel = true;
        }
        else if (lowFuel && fuelTarget > 0.27f)
        {
            lowFuel = false;
        }
    }

    /// <summary>
    /// Wakes once a second. While fuel is low it flips the icon between white and red and plays
    /// LowGas on each switch to red, so the sound repeats every 2 s. While paused, the colour is
    /// left as it is but the loop keeps ticking.
    /// </summary>
    IEnumerator FuelCheckCoroutine()
    {
        while (fuelWarningActive)
        {
            if (!GameStateManager.gamePaused)
            {
                if (lowFuel)
                {
                    if (fuelIcon.color == Color.red)
                    {
                        fuelIcon.color = Color.white;
                    }
                    else
                    {
                        Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.LowGas);
                        fuelIcon.color = Color.red;
                    }
                }
                else
                {
                    fuelIcon.color = Color.white;
                }
            }
            yield return new WaitForSeconds(1f);
        }
    }

    public void StartFuelWarningCheck()
    {
        fuelWarningActive = true;
        // Each call starts another coroutine. Calling this again while a loop is already running
        // leaves two loops flipping the same icon.
        StartCoroutine(FuelCheckCoroutine());
    }

    public void StopFuelWarningCheck()
    {
        // Existing loops exit after their current one-second wait. The icon keeps whatever colour
        // it last had.
        fuelWarningActive = false;
    }

    /// <summary>
    /// Runs only the flash effect. The picture it reveals is snapTexture, which the meters case
    /// must already have filled.
    /// </summary>
    public void CreateSnapshot()
    {
        StartCoroutine(CreateSnapshotCoroutine());
    }

    bool snapped;
    /// <summary>
    /// After a render, a later call with a lower priority is ignored, while an equal or higher one
    /// renders again. For example, priority 2 then 1 keeps the first shot, and 2 then 2 replaces
    /// it.
    /// </summary>
    int snappedPriority;

    /// <summary>
    /// The order of steps matters. The car camera moves to its absolute position and the frame
    /// object is shown; then the render happens; then the frame is hidden and the camera reset.
    /// This way the frame appears only in the snapshot.
    /// </summary>
    public void RenderSnapshot(int priority = 0)
    {
        if (snapped && snappedPriority > priority)
        {
            return;
        }
        snappedPriority = priority;
        snapped = true;

        //set new position for shot
        Singleton<GameController>.Instance.CarScript.CarCamera.SetAbsolutePos();
        if (snapshotFrameGo != null)
        {
            snapshotFrameGo.SetActive(true);
        }

        // Re-parented on every call at zero local offset and rotation, so the shot copies the main
        // camera's current view.
        snapCamera.transform.parent = Camera.main.transform;
        snapCamera.transform.localPosition = Vector3.zero;
        snapCamera.transform.localRotation = Quaternion.identity;
        // Ten units smaller than the main camera gives a tighter view. For example, main size 30
        // renders the shot at 20.
        snapCamera.orthographicSize = Camera.main.orthographicSize - 10f;

        // Render() draws a single frame into this texture. The pixels reach snapTexture only when
        // the meters case reads them back.
        snapCamera.targetTexture = snapRenderTexture;

        snapCamera.Render();
        if (snapshotFrameGo != null)
        {
            snapshotFrameGo.SetActive(false);
        }

        Singleton<GameController>.Instance.CarScript.CarCamera.ResetAbsolutePos();
    }

    void EnableFunnySprite(Vector3 pos)
    {
        // Integer Random.Range excludes its upper bound, so every entry can be picked. Only x and
        // y of pos are used for the anchored position.
        int index = Random.Range(0, funnySprites.Length);
        // The struct is a copy, but image and rectTransform are references, so the changes below
        // reach the shown objects.
        FunnySpritesData funnySprite = funnySprites[index];

        funnySprite.image.enabled = true;
        funnySprite.rectTransform.anchoredPosition = new Vector2(pos.x, pos.y);
    }

    void DisableFunnySprite()
    {
        for (int i = 0; i < funnySprites.Length; i++)
        {
            funnySprites[i].image.enabled = false;
        }
    }

    /// <summary>
    /// Fades the flash from black to white, swaps in the snapshot, then fades to transparent white.
    /// Each half advances t by deltaTime*6, about a sixth of a second; at 60 fps each step adds
    /// 0.1, so each half takes about 10 frames.
    /// </summary>
    IEnumerator CreateSnapshotCoroutine()
    {
        Color flashColor = Color.black;
        snapshotFlash.color = flashColor;
        float t = 0;

        while (t < 1.0f)
        {
            t += Time.deltaTime*6f;
            flashColor = Color.Lerp(Color.black, Color.white, t);
            snapshotFlash.color = flashColor;
            yield return 0;
        }

        Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.SnapShot);

        // Assigned while the flash is fully white, so the image change is hidden behind it.
        snapshotImage.texture = snapTexture;

        Color alphaColor = new Color(1f, 1f, 1f, 0f);
        t = 0f;
        while (t < 1.0f)
        {
            t += Time.deltaTime*6f;
            flashColor = Color.Lerp(Color.white, alphaColor, t);
            snapshotFlash.color = flashColor;
            yield return 0;
        }
    }

	// ACTIVATE AFTERSCREEN
	public void ActivateAfterscreen(bool fromPause)
	{
        // Opens the meters screen rather than the after screen. Coming from pause, the fade-out
        // time is zero.
        GoToScreen(GameScreens.screenMeters, fromPause ? 0 : 0.35f, 0.35f);

	}

    /// <summary>
    /// Expects 0 to 100. The text truncates, the fill uses percent/100, and the icon is clamped to
    /// 10%–90% of the bar width. For example, 47.8 shows "47%" with fill 0.478, while 95 puts the
    /// icon at 0.9*width.
    /// </summary>
    public void SetPaint(float percent)
    {
        paintText.text = ((int)percent).ToString() + percentString;

        percent /= 100f;

        paintProgressBar.fillAmount = percent;

        //Icon position
        float iconPositionNormalized = percent;
        if (iconPositionNormalized <= 0.1f)
        {
            iconPositionNormalized = 0.1f;
        }
        else if (iconPositionNormalized >= 0.9f)
        {
            iconPositionNormalized = 0.9f;
        }
        paintIconRectTransform.anchoredPosition = new Vector2(paintRectTransform.rect.width * iconPositionNormalized, paintIconRectTransform.anchoredPosition.y);
    }

	/// <summary>
	/// Lays markers along the paint bar for the current level's rewards. Markers for rewards
	/// already earned are hidden; the rest go to unlockPercent of the bar width. For example, width
	/// 400 and unlockPercent 50 gives x = 200. Markers beyond the level's reward count are left
	/// untouched.
	/// </summary>
	private void SetPaintLines()
	{
		LevelSettings level = Singleton<GameSettings>.Instance.LevelPreferences.CurrentLevel;
		for (int i = 0; i < level.rewards.Length; i++)
		{
			if (level.rewards[i].isRewarded)
			{
				paintLinesRectTransform[i].gameObject.SetActive(false);
			}
			else
			{
				paintLinesRectTransform[i].anchoredPosition = new Vector2(paintProgressBar.rectTransform.rect.width*(level.rewards[i].unlockPercent/100f), paintLinesRectTransform[i].anchoredPosition.y);
			}
		}
	}

    //HEALTH --- INTEGRITY --- DAMAGE
    public void SetHealth(float percent)
    {
        // The bar shows one minus the input. For example, 0.8 becomes 0.2: fill 0.2, text "20%",
        // and the hit animation plays. An input of 1 gives 0, which plays nothing.
        percent = Mathf.Abs(percent - 1);
		healthProgressBar.fillAmount = percent;
		healthText.text = (percent*100f).ToString("F0") + percentString;

		//Icon position
		float iconPositionNormalized = percent;
		if (iconPositionNormalized <= 0.1f)
		{
			iconPositionNormalized = 0.1f;
		}
		else if (iconPositionNormalized >= 0.9f)
		{
			iconPositionNormalized = 0.9f;
		}
		// The same 10%–90% clamp as SetPaint, but this sets localPosition rather than
		// anchoredPosition.
		healthIconRectTransform.localPosition = new Vector2(healthRectTransform.rect.width * iconPositionNormalized, healthIconRectTransform.localPosition.y);

		if (percent < 100f && percent > 0f)
		{
			PlayHealthAnimation();
		}
    }

    //FUEL
	public void SetFuel(float percent)
	{
        // Only stores the target. UpdateFuel moves the slider and evaluates low fuel on later
        // frames.
        this.fuelTarget = percent;
	}

    public void ExecuteFinishNow()
    {
        // Ends the run through GameController with false, where the pause menu's quit passes true.
        Singleton<GameController>.Instance.SetGameOver(false);
    }

    /// <summary>
    /// Saves and stops sound through CloseAfterscreen, then loads the car store if a sale is active
    /// or an affordable new car is flagged; otherwise it loads the lobby. Pause and game states are
    /// reset again after the load request.
    /// </summary>
    public void ExecuteMenuButton()
    {
        CloseAfterscreen();
        Singleton<GameSettings>.Instance.CarPreferences.CheckAndSetStates();
        Singleton<GameSettings>.Instance.CarPreferences.CheckAndSetStates();

        if (Singleton<GameSettings>.Instance.CarPreferences.carSaleManager.IsActive)
        {
            Singleton<UiLoader>.Instance.LoadMenu(UiManagerMenu.Screens.StoreCars);
        }
        else if (Singleton<GameSettings>.Instance.data.carIconNotification.show && Singleton<GameSettings>.Instance.data.carIconNotification.hasEnoughtCoins)
        {
            Singleton<UiLoader>.Instance.LoadMenu(UiManagerMenu.Screens.StoreCars);
        }
        else
        {
            Singleton<UiLoader>.Instance.LoadMenu(UiManagerMenu.Screens.Lobby);
        }

        GameStateManager.ResetStatesToDefault();
    }

    /// <summary>
    /// Always loads the car store. It preselects the afterscreen's car only when neither a sale nor
    /// an affordable new-car notification applies.
    /// </summary>
    public void ExecuteCarStoreButton()
    {
        CloseAfterscreen();
        Singleton<GameSettings>.Instance.CarPreferences.CheckAndSetStates();
        Singleton<GameSettings>.Instance.CarPreferences.CheckAndSetStates();

        if (Singleton<GameSettings>.Instance.CarPreferences.carSaleManager.IsActive)
        {
            //If car sale is active do not load car
        }
        else if (Singleton<GameSettings>.Instance.data.carIconNotification.show && Singleton<GameSettings>.Instance.data.carIconNotification.hasEnoughtCoins)
        {
            //If there is a new car, do nothing
        }
        else
        {
            Singleton<UiLoader>.Instance.loadScreenWithCar = currentCarIndex;
        }

        Singleton<UiLoader>.Instance.LoadMenu(UiManagerMenu.Screens.StoreCars);
    }

    /// <summary>
    /// Resets game states and saves settings before either button asks UiLoader to load the menu.
    /// It then plays a click, restores the default music volume over 1.5 s and stops the current
    /// sound.
    /// </summary>
    void CloseAfterscreen()
    {
        GameStateManager.ResetStatesToDefault();
        Singleton<GameSettings>.Instance.SaveAll();
        Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click);
        Singleton<MusicManager>.Instance.AdjustVolume(Singleton<MusicManager>.Instance.defaultMusicVolume, 1.5f);
        Singleton<MusicManager>.Instance.StopSound();
    }

    /// <summary>
    /// Waits 1.5 s and then asks UiLoader to load the level again.
    /// </summary>
    IEnumerator PlayAgainCoroutine()
    {
        yield return new WaitForSeconds(1.5f);
        Singleton<UiLoader>.Instance.LoadLevel();
    }

    public void ExecuteShareButton()
    {
        // Shares the same snapTexture that the afterscreen shows in snapshotImage.
        Functions.SharePhoto(snapTexture);
    }

	private void CrossFadeAlphaCanvasGroup(CanvasGroup cg, float from, float to, float duration, bool active = true, bool immediate = true, bool deactivateAtEnd = false)
	{
		// Wraps the single group in a one-element array so both overloads share one coroutine.
		CrossFadeAlphaCanvasGroup(new CanvasGroup[] {cg}, from, to, duration, active, immediate, deactivateAtEnd);
	}

	private void CrossFadeAlphaCanvasGroup(CanvasGroup[] cg, float from, float to, float duration, bool active = true, bool immediate = true, bool deactivateAtEnd = false)
	{
		StartCoroutine(CrossFadeAlphaCanvasGroupCoroutine(cg, from, to, duration, active, immediate, deactivateAtEnd));
	}

	/// <summary>
	/// Sets every group to from at once. With immediate, groups are activated or deactivated before
	/// the fade; otherwise after it. deactivateAtEnd always hides them last. With active false and
	/// immediate true, groups are hidden before the fade and it is never seen. GoToScreenCoroutine
	/// fades out with (false, false, true), so the groups stay visible while fading.
	/// </summary>
	private IEnumerator CrossFadeAlphaCanvasGroupCoroutine(CanvasGroup[] cgs, float from, float to, float duration, bool active = true, bool immediate = true, bool deactivateAtEnd = false)
	{
        for (int i = 0; i < cgs.Length; i++)
        {
            cgs[i].alpha = from;
        }

		if (active && immediate)
		{
            for (int i = 0; i < cgs.Length; i++)
            {
                cgs[i].gameObject.SetActive(true);
            }
		}
		else if (immediate)
		{
            for (int i = 0; i < cgs.Length; i++)
            {
                cgs[i].gameObject.SetActive(false);
            }
		}

		// A duration of exactly 0 jumps straight to to in the same frame, as the pause transitions
		// do.
		if (duration == 0)
		{
            for (int i = 0; i < cgs.Length; i++)
            {
                cgs[i].alpha = to;
            }
		}
		else
		{ 
			float t = 0.0f;
			while (t < 1.0f)
			{
				// Yields before each step, so the first frame still shows from. For example, 0.35
				// s at 0.05 s per frame takes 7 steps.
				yield return 0;
				t += Time.deltaTime / duration;

                for (int i = 0; i < cgs.Length; i++)
                {
                    // Mathf.Lerp clamps t to 1, so an overshoot on the last step still ends
                    // exactly at to.
                    cgs[i].alpha = Mathf.Lerp(from, to, t);
                }
			}
		}

		if (!immediate)
		{
			if (active)
			{
                for (int i = 0; i < cgs.Length; i++)
                {
                    cgs[i].gameObject.SetActive(true);
                }
			}
			else
			{
                for (int i = 0; i < cgs.Length; i++)
                {
                    cgs[i].gameObject.SetActive(false);
                }
			}
		}

        if (deactivateAtEnd)
        {
            for (int i = 0; i < cgs.Length; i++)
            {
                cgs[i].gameObject.SetActive(false);
            }
        }
	}

	#endregion
	#region PAUSE SCREEN
	/// <summary>
	/// The early return keeps an already paused game from being paused again. After pausing, the
	/// pause screen swaps in without fades.
	/// </summary>
	public void ExecutePauseButton()
	{
        if (GameStateManager.gamePaused)
        {
            return;
        }
		Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click);
		Singleton<GameController>.Instance.PauseGame();
		GoToScreen(GameScreens.screenPause, 0f, 0f);
	}

	public void ExecuteResumeButton()
	{
		Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click);
		Singleton<GameController>.Instance.ResumeGame();
		// Going back to the HUD through GoToScreen also re-initialises the in-game rewards for the
		// selected level.
		GoToScreen(GameScreens.screenHud, 0f, 0f);
	}

	public void ExecuteQuitButton()
	{
		Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click);
		Singleton<GameController>.Instance.ResumeGame();
		// Resumes the game, then ends the run with true, where the finish-now path passes false.
		Singleton<GameController>.Instance.SetGameOver(true);
	}
	#endregion

	#region SCREEN GENERAL

	/// <summary>
	/// While a transition runs, the call is dropped. Otherwise currentScreen changes at once, so
	/// Update sees the new screen before the fade finishes.
	/// </summary>
	public void GoToScreen(GameScreens targetScreen, float fadeOutTime = 0.35f, float fadeInTime = 0.35f)
	{
		if (isScreenInTransition)
		{
			return;
		}

		isScreenInTransition = true;

		currentScreen = targetScreen;
		StartCoroutine(GoToScreenCoroutine(fadeOutTime, fadeInTime));

        if (targetScreen == GameScreens.screenHud)
        {
            uiRewardsGame.InitAsGameReward(Singleton<GameSettings>.Instance.LevelPreferences.selectedLevelIndex);
        }
	}

    void SetRideText()
    {
        // Truncated to an integer and sorted into buckets of 15 points. For example, 62.9 becomes
        // 62, which is at least 60 and picks message 3; anything under 15 picks message 7.
        int painted = (int)Singleton<MaskCamera>.Instance.PercentCompleted;
        if (painted >= 90)
        {
            rideText.text = I2.Loc.ScriptLocalization.Get("PAINT MESSAGE 1");
        }
        else if (painted >= 75)
        {
            rideText.text = I2.Loc.ScriptLocalization.Get("PAINT MESSAGE 2");
        }
        else if (painted >= 60)
        {
            rideText.text = I2.Loc.ScriptLocalization.Get("PAINT MESSAGE 3");
        }
        else if (painted >= 45)
        {
            rideText.text = I2.Loc.ScriptLocalization.Get("PAINT MESSAGE 4");
        }
        else if (painted >= 30)
        {
            rideText.text = I2.Loc.ScriptLocalization.Get("PAINT MESSAGE 5");
        }
        else if (painted >= 15)
        {
            rideText.text = I2.Loc.ScriptLocalization.Get("PAINT MESSAGE 6");
        }
        else
        {
            rideText.text = I2.Loc.ScriptLocalization.Get("PAINT MESSAGE 7");
        }
    }

    private IEnumerator GoToScreenCoroutine(float fadeOutTime, float fadeInTime)
    {
        // Inputs are off for the whole transition. allowInputs is set back to true at the end of
        // the HUD, afterscreen and pause cases.
        allowInputs = false;
        uiRewardsGame.HideGameReward();

		if (currentScreenCanvas != null)
		{
            if (currentScreenCanvas == hudScreen)
            {
                // The HUD fades out together with its moving groups, so they all disappear in
                // step.
                CanvasGroup[] cgs = new CanvasGroup[1 + hudScreenMove.Length];

                cgs[0] = currentScreenCanvas;
                for (int i = 0; i < hudScreenMove.Length; i++)
                {
                    cgs[i + 1] = hudScreenMove[i];
                }

                CrossFadeAlphaCanvasGroup(cgs, 1f, 0f, fadeOutTime, false, false, true);
            }
            else
            {
                CrossFadeAlphaCanvasGroup(currentScreenCanvas, 1f, 0f, fadeOutTime, false, false, true);
            }
		}

        // The full fade-out finishes before the next screen is built, so the two screens never
        // show together.
        if (fadeOutTime > 0)
        {
            yield return new WaitForSeconds(fadeOutTime);
        }

        switch (currentScreen)
        {
            case GameScreens.screenHud: //IN GAME GUI GAME SCREEN

            healthText.color = Color.white;
            healthText.transform.localScale = Vector3.one;

            // The HUD array is built again with hudScreen first, matching the fade-out array built
            // above.
            currentScreenCanvas = hudScreen;

            CanvasGroup[] cgs = new CanvasGroup[1 + hudScreenMove.Length];

            cgs[0] = currentScreenCanvas;
            for (int i = 0; i < hudScreenMove.Length; i++)
            {
                cgs[i+1] = hudScreenMove[i];
            }


            CrossFadeAlphaCanvasGroup(cgs, 0f, 1f, fadeInTime);

            // Inputs return after a second wait of fadeOutTime. With the zero passed by resume,
            // they return at once.
            if (fadeOutTime > 0)
            {
                yield return new WaitForSeconds(fadeOutTime);
            }

            // If the finish-now prompt was already up before a pause, this fires its "Finish"
            // trigger again on the way back.
            if (isFinishNowActive)
            {
                finishNowAnimation.SetTrigger("Finish");
            }
            allowInputs = true;
            Singleton<Controller>.Instance.ClearFocus();

            break;

		case GameScreens.screenAfter:// AFTER SCREEN

			background.SetActive(true);

            carLightLeft.SetActive(false);
            carLightRight.SetActive(false);

			//Set UI elements visual
			uiMainBar.SetVisual();
            // When the build preference hides photo sharing, the share text is hidden and the
            // button disabled.
            if (!Singleton<BuildPreferences>.Instance.showSharePhoto)
            {
                shareText.gameObject.SetActive(false);
                shareButton.enabled = false;
            }

            // On the welcome-helper tutorial step, this requests a rewarded ad with a 3 s delay
            // and moves the tutorial on to GoToMainMenu.
            if (Singleton<Tutorial>.Instance.State == TutorialState.ShowWelcomeHelper)
            {
                Singleton<AdsController>.Instance.initSponsorPay();
                Singleton<AdsController>.Instance.RequestRewardedSponsorPayWithDelay(3f);

                Singleton<Tutorial>.Instance.State = TutorialState.GoToMainMenu;
            }


            //Set Info
            SetRideText();
            uiMainBar.UpdateCoins(false, true);
            uiMainBar.UpdateBlueprints(false, true);

            //Get Rewards
            Singleton<GameSettings>.Instance.data.coins += Singleton<GameController>.Instance.CoinsCollected;
            // Coins (above) and blueprints (here) collected this run are added to the saved totals
            // on each afterscreen visit. The top bar was refreshed before the add, and the
            // counters animate from "+0" up to the collected amounts.
            Singleton<GameSettings>.Instance.data.blueprints += Singleton<GameController>.Instance.BlueprintsCollected;
			inGameCoins.SetActive(false);
            inGameBlueprints.SetActive(false);
			infoCoinsText.text = "+0";
            infoBlueprintsText.text = "+0";
            currentScreenCanvas = afterScreen;

            uiMainBar.UpdateBattery();
            //Transition
            yield return new WaitForSeconds(0.25f);
            CrossFadeAlphaCanvasGroup(currentScreenCanvas, 0f, 1f, fadeInTime);

            //Get Rewards
            if (Singleton<MaskCamera>.Instance.PercentCompleted > Singleton<GameSettings>.Instance.LevelPreferences.CurrentLevel.percentCompleted)
            {
                // Only a new best paint percentage is stored for the level; a lower result leaves
                // the record unchanged.
                Singleton<GameSettings>.Instance.LevelPreferences.CurrentLevel.percentCompleted = Singleton<MaskCamera>.Instance.PercentCompleted;
            }

            uiRewardsMenu.InitAsAfterscreenReward(Singleton<GameSettings>.Instance.LevelPreferences.selectedLevelIndex);

            // The skip window opens here and closes after the car panel is set. Update checks it
            // while paused.
            canSkipRewardingAnimation = true;

            if (fadeOutTime > 0)
            {
                yield return new WaitForSeconds(fadeOutTime);
            }
			uiMainBar.Visibility = true;

            if (!skipRewardingAnimation)
            {
                // Counters run only if something was collected. Blueprints count alongside, while
                // the sequence waits for the coin coroutine to end.
                if (Singleton<GameController>.Instance.CoinsCollected > 0 || Singleton<GameController>.Instance.BlueprintsCollected > 0)
                {
                    inGameCoins.SetActive(true);
                    inGameBlueprints.SetActive(true);
                    StartCoroutine(IE_UpdateBlueprints());
                    yield return StartCoroutine(IE_UpdateCoins());

                    if (!skipRewardingAnimation)
                    {
                        yield return new WaitForSeconds(0.5f);
                    }

                    uiMainBar.UpdateCoins(false, true);
                    uiMainBar.UpdateBlueprints(false, true);

                    if (!skipRewardingAnimation)
                    {
                        yield return new WaitForSeconds(0.5f);
                    }
                }
            }

            // Shows the info/car group; it is instant if already shown by a skip.
            canvasGroup.alpha = 1f;

            // Plays the flash that reveals snapTexture, which was filled in the meters case.
            CreateSnapshot();

            Singleton<GameSettings>.Instance.CheckSettingsAfterGame();

            if (Singleton<MaskCamera>.Instance.PercentCompleted > 0)
            { //only add attempts if actually painted
                Singleton<RateAppManager>.Instance.FinishedNewLevel();
            }
            
            //Wait for heals, coins animation
            if (!skipRewardingAnimation)
            {
                yield return new WaitForSeconds(0.5f);
            }

            //Play button and painted area animation
            yield return new WaitForSeconds(0.1f);

            shareAnimation.Play();

            if (!skipRewardingAnimation)
            {
                // Waits for the rewards animation only when not skipping. On skip, Update has
                // already replayed it with false.
                yield return uiRewardsMenu.PlayAfterscreenAnimation();
            }

            // After a skip, the top bar gets the same (false, true) update as in Update's skip
            // path; otherwise it uses the default arguments.
            if (skipRewardingAnimation)
            {
                uiMainBar.UpdateCoins(false, true);
                uiMainBar.UpdateBlueprints(false, true);
            }
            else
            {
                uiMainBar.UpdateCoins();
                uiMainBar.UpdateBlueprints();
            }


            SetCar();

            if (!skipRewardingAnimation)
            {
                buttonsAnimation.Play();
            }

            // Closes the skip window, so presses after this point no longer change the screen.
            canSkipRewardingAnimation = false;

            allowInputs = true;
			Controller.selectedGameObject = menuButton.gameObject;

            // Flashes the car lights only when an affordable new-car notification is shown and the
            // car now displayed allows menu lights.
            if (Singleton<GameSettings>.Instance.data.carIconNotification.show && Singleton<GameSettings>.Instance.data.carIconNotification.hasEnoughtCoins && Singleton<GameSettings>.Instance.CarPreferences.carSettings[currentCarIndex].showMenuLights)
            {
                PlayCarLightAnimation();
            }
			GAController.DeathEvent deathEvent = new GAController.DeathEvent();

			deathEvent.painted = (int) Singleton<MaskCamera>.Instance.PercentCompleted;
			// Damage is 100 minus the truncated Health*100. For example, 0.634 gives 63 and damage
			// 37.
			deathEvent.damage = 100 - (int) (Singleton<GameController>.Instance.CarScript.Health *100);
			deathEvent.battery = (int) Singleton<GameSettings>.Instance.data.battery;
			deathEvent.stars = Singleton<GameSettings>.Instance.lastReceivedStars;
			deathEvent.map_type = Singleton<GameSettings>.Instance.LevelPreferences.levelSettings[Singleton<GameSettings>.Instance.LevelPreferences.selectedLevelIndex].name;
			deathEvent.car_type = Singleton<GameSettings>.Instance.CarPreferences.carSettings[Singleton<GameSettings>.Instance.CarPreferences.selectedCarIndex].name;
			deathEvent.coins_taken = Singleton<GameController>.Instance.CoinsCollected;
			deathEvent.petrol_taken = Singleton<GameController>.Instance.FuelCollected;
			deathEvent.lastsave_used = Singleton<GameController>.Instance.lastSaveUsed;
			deathEvent.played_count = Singleton<GameSettings>.Instance.LevelPreferences.levelSettings[Singleton<GameSettings>.Instance.LevelPreferences.selectedLevelIndex].playedCount;
			// Uses the last-save type when a save was used; otherwise "giveUp".
			deathEvent.lastsave_type = deathEvent.lastsave_used ? Singleton<GameController>.Instance.lastSaveUsedType : "giveUp";

			GAController.Instance.logDeathEvent(deathEvent);
			break;

        case GameScreens.screenPause://PAUSE SCREEN
            currentScreenCanvas = pauseScreen;
            // The pause screen fades in while its toggles are set from the saved sound, music and
            // zoom options.
            CrossFadeAlphaCanvasGroup(currentScreenCanvas, 0f, 1f, fadeInTime);

            toggleSound.isOn = Singleton<GameSettings>.Instance.data.options.sound;
            toggleMusic.isOn = Singleton<GameSettings>.Instance.data.options.music;
            toggleZoomSize.isOn = Singleton<GameSettings>.Instance.data.options.zoomSize;

            if (fadeOutTime > 0)
            {
                yield return new WaitForSeconds(fadeOutTime);
            }
            allowInputs = true;
            // The pad's focus starts on the resume button.
            Controller.selectedGameObject = resumeButton;
            break;

        case GameScreens.screenMeters://METERS SCREEN
            background.SetActive(true);

            // A snapshot is rendered here only if none was taken during play.
            if (!snapped)
            {
                RenderSnapshot();
            }

            // ReadPixels reads from the active render texture. The active one is swapped for
            // snapRenderTexture and restored afterwards, and the rect matches snapTexture's 1024
            // size.
            RenderTexture currentRT = RenderTexture.active;
            RenderTexture.active = snapRenderTexture;

            snapTexture.ReadPixels(new Rect(0, 0, 1024, 1024), 0, 0);
            snapTexture.Apply();
            RenderTexture.active = currentRT;

            // GameController's end cleanup waits until the end of the frame, after the pixels have
            // been copied.
            yield return new WaitForEndOfFrame();
            Singleton<GameController>.Instance.EndCleanup();

            currentScreenCanvas = metersScreen;
            CrossFadeAlphaCanvasGroup(currentScreenCanvas, 0f, 1f, fadeInTime);

            // Activates the meters screen's own component after its fade-in has started.
            metersScreen.GetComponent<UiScreenMeters>().Activate();

            if (fadeOutTime > 0)
            {
                yield return new WaitForSeconds(fadeOutTime);
            }

            break;
        }
        // Reached at the end of every case, so the next GoToScreen call is accepted.
        isScreenInTransition = false;
    }

    void SetCar()
    {
        // A result of -1 means no car for sale, and the car panel is hidden.
        int carForSaleIndex = Singleton<GameSettings>.Instance.CarPreferences.FindCarForSale();

        if (carForSaleIndex > -1)
        {
            SetCar(carForSaleIndex);
        }
        else
        {
            carObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fills the car panel from carSettings. If uiSprite is null, the previous sprite is kept.
    /// Early-access cars show coinPriceEarlyAccess; all other states show coinPrice.
    /// </summary>
    void SetCar(int carIndex)
    {
        currentCarIndex = carIndex;
        carObject.SetActive(true);
        CarPreferences carPreferences = Singleton<GameSettings>.Instance.CarPreferences;
        CarSettings thisCarSettings = carPreferences.carSettings[carIndex];

        if (thisCarSettings.uiSprite != null)
        {
            carImage.sprite = thisCarSettings.uiSprite;
        }
        carName.text = thisCarSettings.name;
        carEngine.text = thisCarSettings.engine;

        if (thisCarSettings.state == CarState.earlyAccess)
        {
            carPrice.text = Functions.GetCurrencyFormat(thisCarSettings.coinPriceEarlyAccess);
        }
        else
        {
            carPrice.text = Functions.GetCurrencyFormat(thisCarSettings.coinPrice);
        }

        carRareObject.SetActive(thisCarSettings.rare);
        carContentUnlocked.SetActive(true);
    }

		#endregion

	#region ANIMATION BEHAVIOURS

	/// <summary>
	/// Enables the pause button, which Awake disabled, and every HUD PlayAnimation component.
	/// </summary>
	public void StartGame()
    {
        pauseButton.enabled = true;
        for (int i = 0; i < playHudAnimation.Length; i++)
        {
            playHudAnimation[i].enabled = true;
        }
    }

	public void HideTapToRide()
	{
		tapToRideObject.SetActive(false);
	}

	private void PlayHealthAnimation()
	{
		// Integer Random.Range(1,3) yields 1 or 2, firing either "Animation1" or "Animation2".
		healthIconAnimator.SetTrigger("Animation" + Random.Range(1,3));
		healthTextAnimator.SetTrigger("Start");
	}

	#endregion

	#region AFTERSCREEN ANIMATIONS

    /// <summary>
    /// Counts the coin text up by total/15 per frame (15/225 of the total), so the count takes
    /// about 15 frames. For example, 45 coins step by 3 and show "+3" to "+42", then "+45". Zero
    /// coins finish on the first frame at "+0". The coroutine ends once blueprints are also done or
    /// a skip happens: it stops the loop sound, waits 0.6 s and fires both "Start" triggers.
    /// </summary>
    IEnumerator IE_UpdateCoins()
    {
        if (!skipRewardingAnimation && Singleton<GameController>.Instance.CoinsCollected > 0)
        {
            Singleton<MusicManager>.Instance.PlaySound(MusicManager.SoundType.CoinsLoop, true);
            yield return new WaitForSeconds(0.1f);
        }
        
        float value = 0;
        float highestValue = Singleton<GameController>.Instance.CoinsCollected;
        float absValue = Mathf.Abs(value - highestValue);

        float animatedValue = value;
        // For example, 30 coins give a delta of 2.
        float delta = 15f / 225 * absValue;

        bool isAnimationFinished = false;

        int count = 0;

        while (true)
        {
            yield return new WaitForEndOfFrame();

            if (!isAnimationFinished)
            {
                if (value < highestValue)
                {
                    animatedValue += delta;
                    count++;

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

            if (isAnimationFinished || skipRewardingAnimation)
            {
                infoCoinsText.text = "+" + (int)highestValue;
            }

            // Both counters fire the same two triggers after 0.6 s, whichever finishes last or
            // when a skip happens.
            if (isAnimationFinished && blueprintRewardingAnimationFinished || skipRewardingAnimation)
            {
                Singleton<MusicManager>.Instance.StopSound();
                yield return new WaitForSeconds(0.6f);
                animatorInGameBlueprints.SetTrigger("Start");
                animatorInGameCoins.SetTrigger("Start");
                yield break;
            }
        }
    }

    /// <summary>
    /// Counts the blueprint text up by a third of the total per frame, so the count takes about 3
    /// frames. For example, 6 blueprints show "+2", "+4", then "+6". A CoinsLoop one-shot plays
    /// each time the whole number rises, but only after the coin count has finished.
    /// </summary>
    IEnumerator IE_UpdateBlueprints()
    {
        if (!skipRewardingAnimation && Singleton<GameController>.Instance.BlueprintsCollected > 0)
        {
            yield return new WaitForSeconds(0.1f);
        }

        float value = 0;
        float highestValue = Singleton<GameController>.Instance.BlueprintsCollected;
        float absValue = Mathf.Abs(value - highestValue);

        float animatedValue = value;
        float delta = 10f / 30 * absValue;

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

                    // lastCount tracks the last whole number reached, so each one-shot plays at
                    // most once per whole-number step.
                    if ((int)animatedValue > lastCount)
                    {
                        lastCount = (int)animatedValue;
                        if (this.coinRewardingAnimationFinished)
                        {
                            Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.CoinsLoop);
                        }
                    }
                }
                else
                {
                    isAnimationFinished = true;
                    blueprintRewardingAnimationFinished = true;
                }
            }

            if (isAnimationFinished || skipRewardingAnimation)
            {
                infoBlueprintsText.text = "+" + (int)highestValue;
            }

            if (isAnimationFinished && coinRewardingAnimationFinished || skipRewardingAnimation)
            {
                yield return new WaitForSeconds(0.6f);
                animatorInGameBlueprints.SetTrigger("Start");
                animatorInGameCoins.SetTrigger("Start");
                yield break;
            }
        }
    }
    #endregion

    #region OPTIONS MENU

    public void OptionsOnToggleValueChangedSound()
	{
        // The sound and music toggles only write the saved options.
        Singleton<GameSettings>.Instance.data.options.sound = toggleSound.isOn;
	}

	public void OptionsOnToggleValueChangedMusic()
	{
        Singleton<GameSettings>.Instance.data.options.music = toggleMusic.isOn;
	}

    public void OptionsOnToggleValueChangedZoomSize()
    {

        // Besides saving the zoom option, this applies it to the car camera right away.
        Singleton<GameSettings>.Instance.data.options.zoomSize = toggleZoomSize.isOn;
        Singleton<GameController>.Instance.carCamera.SetOptionsZoom(Singleton<GameSettings>.Instance.data.options.zoomSize);

    }

    [ContextMenu("PlayCarLightAnimation")]
    public void PlayCarLightAnimation()
    {
        StartCoroutine(CarLightAnimation());
    }

    /// <summary>
    /// Plays the car's scale animation and BuyCar sound after 0.2 s, then blinks both lights on
    /// three times for 0.2 s each, with 0.1 s gaps between. The whole run takes about 1.4 s.
    /// </summary>
    public IEnumerator CarLightAnimation()
    {
        yield return new WaitForSeconds(0.2f);

        carScaleAnimation.Play();
        Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.BuyCar);

        yield return new WaitForSeconds(0.2f);
        carLightLeft.SetActive(true);
        carLightRight.SetActive(true);

        yield return new WaitForSeconds(0.2f);
        carLightLeft.SetActive(false);
        carLightRight.SetActive(false);

        yield return new WaitForSeconds(0.1f);
        carLightLeft.SetActive(true);
        carLightRight.SetActive(true);

        yield return new WaitForSeconds(0.2f);
        carLightLeft.SetActive(false);
        carLightRight.SetActive(false);

        yield return new WaitForSeconds(0.1f);
        carLightLeft.SetActive(true);
        carLightRight.SetActive(true);

        yield return new WaitForSeconds(0.2f);
        carLightLeft.SetActive(false);
        carLightRight.SetActive(false);
    }

    #endregion

    public void UpdateBattery()
    {
        uiMainBar.UpdateBattery();
    }

    public bool OutOfGasActive()
    {
        // activeSelf reads the object's own flag, ignoring whether its parents are active.
        return outOfGasObject.activeSelf;
    }

    public void SetOutOfGasState(bool setActive)
    {
        outOfGasObject.SetActive(setActive);
    }

    public bool LastSaveIsShowing()
    {
        return uiScreenLastSave.isShowing;
    }

    /// <summary>
    /// Redraws the paint readout only when the value changes, but passes every call on to
    /// CheckGameOver.
    /// </summary>
    public void UpdatePaint(float percent)
    {
        if (lastPercent != percent)
        {
            SetPaint(percent);
            lastPercent = percent;
        }
        Singleton<GameController>.Instance.CheckGameOver(percent);
    }

    #region allow inputs

    /// <summary>
    /// Backing value for allowInputs. Awake sets it to true through the property.
    /// </summary>
    private bool mAllowInputs = false;

    public bool allowInputs
    {
        get { return mAllowInputs; }
        set
        {
            mAllowInputs = value;
            UpdateInputs();
        }
    }


    /// <summary>
    /// Pushes the stored value to the raycaster and the Controller again without changing it.
    /// </summary>
    public void UpdateInputs()
    {
        allowRaycasting = mAllowInputs;
        Singleton<Controller>.Instance.allowInputs = mAllowInputs;
    }


    /// <summary>
    /// When the graphicRaycaster build preference is off, the raycaster is forced off whatever
    /// value is set. The getter reads the raycaster itself, so it can differ from allowInputs.
    /// </summary>
    public bool allowRaycasting
    {
        get { return myRaycaster.enabled; }
        set
        {
            if (Singleton<BuildPreferences>.Instance.graphicRaycaster)
            {
                myRaycaster.enabled = value;
            }
            else
            {
                myRaycaster.enabled = false;
            }
        }
    }
    #endregion
}
