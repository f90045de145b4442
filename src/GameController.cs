/*
 * Drives a single-player ride from the two static flags in GameStateManager. Before gameStarted is
 * set, Update only waits for a tap and then calls StartRide. After that it adds the car's movement
 * to the meters and, unless the game is paused, passes touch, pad and keyboard steering to the
 * car. Pickups add to private counters that the read-only properties expose. OutOfFuel waits
 * lastSaveDelay and any pause before it offers the last save. SetGameOver ends the ride once, and
 * its gameOver flag stops Update and makes every later start or end call return early.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The single-player ride. It readies the selected car on the level, starts the ride on the first
/// tap, steers the car from the player's input, counts the pickups and meters, offers the last
/// save when the fuel runs out and ends the ride into the GUI's meters and after-screen.
/// </summary>
public class GameController : Singleton<GameController>, IGameController
{
    public Car carScript;
    public CarCamera carCamera;
    public Transform spawnPoint;

    /// <summary>
    /// Painting this much of the grid ends the ride.
    /// </summary>
    public float finishPercent = 100f;
    /// <summary>
    /// Seconds IE_OfferLastSave waits after OutOfFuel before it checks whether to show the
    /// last-save screen.
    /// </summary>
    public float lastSaveDelay = 1.5f;

    [HideInInspector] public bool lastSaveUsed;
    [HideInInspector] public string lastSaveUsedType = string.Empty;

    private GUIGame guiGame;
    private int coinsCollected;
    private int blueprintsCollected;
    /// <summary>
    /// Counts canisters picked up; the fuel amount itself goes to the car in CollectFuel.
    /// </summary>
    private int fuelCollected;
    /// <summary>
    /// Summed as a float so the small distances of single frames are not lost; Meters truncates the
    /// total only when it is read.
    /// </summary>
    private float meters;
    /// <summary>
    /// Car position at the last measured frame; StartRide sets it again so movement before the tap
    /// is not counted.
    /// </summary>
    private Vector3 lastCarPosition;
    /// <summary>
    /// Set only by SetGameOver and never cleared here; it blocks Update, StartRide, OutOfFuel and a
    /// second SetGameOver.
    /// </summary>
    private bool gameOver;

    public GUIGame GuiGame
    {
        get { return guiGame; }
        set { guiGame = value; }
    }

    public Car CarScript
    {
        get { return carScript; }
    }

    public bool SnapshotsEnabled
    {
        get { return true; }
    }

    public bool IsMultiplayer
    {
        get { return false; }
    }

    public int CoinsCollected
    {
        get { return coinsCollected; }
    }

    public int BlueprintsCollected
    {
        get { return blueprintsCollected; }
    }

    public int FuelCollected
    {
        get { return fuelCollected; }
    }

    public int Meters
    {
        get { return (int)meters; }
    }

    void Awake()
    {
        // Static fields outlive scene loads, so the pause and start of an earlier ride must be
        // cleared before any Update reads them.
        GameStateManager.ResetStatesToDefault();
    }

    void Start()
    {
        SetupCar();
        Singleton<CollectableManager>.Instance.GenerateSinglePlayer();
    }

    void SetupCar()
    {
        // A car already in the scene with the Player tag is used before any prefab is loaded.
        if (carScript == null)
        {
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            if (player != null)
            {
                carScript = player.GetComponent<Car>();
            }
        }

        if (carScript == null)
        {
            CarPreferences carPreferences = Singleton<GameSettings>.Instance.CarPreferences;
            GameObject prefab = Resources.Load(carPreferences.carSettings[carPreferences.selectedCarIndex].resourceName, typeof(GameObject)) as GameObject;
            Vector3 position = spawnPoint != null ? spawnPoint.position : Vector3.zero;
            Quaternion rotation = spawnPoint != null ? spawnPoint.rotation : Quaternion.identity;
            // If the selected car's Resources prefab is missing, an empty object named Car gets a
            // bare Car component, so the setup below still has a target.
            GameObject car = prefab != null ? (GameObject)Instantiate(prefab, position, rotation) : new GameObject("Car");
            car.tag = "Player";
            carScript = car.GetComponent<Car>();
            if (carScript == null)
            {
                carScript = car.AddComponent<Car>();
            }
        }

        // Reuses a CarCamera on the main camera, or adds one to it.
        if (carCamera == null && Camera.main != null)
        {
            carCamera = Camera.main.GetComponent<CarCamera>();
            if (carCamera == null)
            {
                carCamera = Camera.main.gameObject.AddComponent<CarCamera>();
            }
        }

        carScript.isLocal = true;
        carScript.CarCamera = carCamera;
        carCamera.carTarget = carScript.MyTransform;
        carCamera.InitCameraPosition();
        carScript.InitializeAudioListeners();
        lastCarPosition = carScript.MyTransform.position;
    }

    void Update()
    {
        // Nothing runs until a GUI is assigned through GuiGame, and nothing runs after the ride
        // ends.
        if (carScript == null || guiGame == null || gameOver)
        {
            return;
        }

        if (!GameStateManager.gameStarted)
        {
            // A tap counts only while the GUI allows input and the pause screen is hidden, so a
            // tap while paused does not start the ride.
            if (guiGame.allowInputs && !guiGame.pauseScreen.gameObject.activeSelf && IsTapToRide())
            {
                StartRide();
            }
            return;
        }

        Vector3 position = carScript.MyTransform.position;
        // Measured before the pause check, so the car's movement while paused still counts; a move
        // from (0,0,0) to (3,0,4) adds 5.
        meters += Vector3.Distance(position, lastCarPosition);
        lastCarPosition = position;

        if (GameStateManager.gamePaused)
        {
            return;
        }

        // Touch always steers and the pad only when the Controller is enabled; the keyboard axis
        // is passed on only when it is non-zero.
        InputManager.TouchController(carScript);
        if (Singleton<Controller>.Instance.IsEnabled)
        {
            InputManager.PadController(carScript);
        }
        float horizontal = Input.GetAxis("Horizontal");
        if (horizontal != 0f)
        {
            carScript.Steer(horizontal);
        }
    }

    bool IsTapToRide()
    {
        // Any mouse press, any touch still on screen, forward on the Vertical axis or a pressed
        // pad button counts as the tap.
        return Input.GetMouseButtonDown(0) || Input.touchCount > 0 || Input.GetAxis("Vertical") > 0f
            || (Singleton<Controller>.Instance.IsEnabled && Singleton<Controller>.Instance.pad.isPressedAnyButton(true));
    }

    /// <summary>
    /// Tap to ride: the car sets off and the HUD comes alive.
    /// </summary>
    public void StartRide()
    {
        // One start per ride: a call after the start, after the end or without a car does nothing.
        if (GameStateManager.gameStarted || gameOver || carScript == null)
        {
            return;
        }
        GameStateManager.gameStarted = true;
        // Clears a pause that was set before the first tap.
        GameStateManager.gamePaused = false;
        guiGame.HideTapToRide();
        guiGame.StartGame();
        carScript.Activate();
        carScript.Accelerate(1f);
        carCamera.zoomBackIn = true;
        lastCarPosition = carScript.MyTransform.position;
    }

    public void CollectCoin(int value)
    {
        // Base value plus two bonuses, each floored on its own: for value 10, a coin bonus of 0.5
        // and an achievement value of 20 give 10 + 5 + 2 = 17.
        coinsCollected += value + Mathf.FloorToInt(value * Singleton<GameSettings>.Instance.GetCoinBonusPercentage())
            + Mathf.FloorToInt(value * Singleton<AchievementsPreferences>.Instance.GetAchievementValue(AchievementType.coinUpgrade) / 100f);
        Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.ClaimCoin);
    }

    public void CollectFuel(float value)
    {
        fuelCollected++;
        carScript.AddFuel(value);
        Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.ClaimGas);
    }

    public void CollectBlueprint(float value)
    {
        // The value is truncated: 2.7 adds 2.
        blueprintsCollected += (int)value;
        Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.RewardStar2);
    }

    /// <summary>
    /// Called by the car at no fuel or no health: it rolls to a stop, then the last-save screen is offered.
    /// </summary>
    public void OutOfFuel()
    {
        if (gameOver)
        {
            return;
        }
        guiGame.SetOutOfGasState(true);
        guiGame.StopFuelWarningCheck();
        // Runs as a coroutine, so StopAllCoroutines in SetGameOver cancels the offer if the ride
        // ends first.
        StartCoroutine(IE_OfferLastSave());
    }

    IEnumerator IE_OfferLastSave()
    {
        yield return new WaitForSeconds(lastSaveDelay);
        // Waits until the game is unpaused; an ended ride also stops the wait.
        while (GameStateManager.gamePaused && !gameOver)
        {
            yield return null;
        }
        // Checked again after the wait: fuel or health may have come back in the meantime, and a
        // last-save screen already showing is not opened twice.
        if (!gameOver && (carScript.CurrentFuel <= 0f || carScript.Health <= 0f) && !guiGame.LastSaveIsShowing())
        {
            guiGame.uiScreenLastSave.Show();
        }
    }

    public void PauseGame()
    {
        GameStateManager.gamePaused = true;
    }

    public void ResumeGame()
    {
        // After the ride the game stays paused: the after-screen runs in that state.
        GameStateManager.gamePaused = gameOver;
    }

    /// <summary>
    /// Ends the ride; fromPause is true when quitting from the pause screen.
    /// </summary>
    public void SetGameOver(bool fromPause)
    {
        if (gameOver)
        {
            return;
        }
        gameOver = true;
        // Cancels a pending last-save offer.
        StopAllCoroutines();
        GameStateManager.gamePaused = true;
        // The car is left to slow down instead of being stopped at once.
        carScript.slowingDown = true;
        guiGame.StopFuelWarningCheck();

        // Ending a ride at the GoToGame tutorial step moves the tutorial on to ShowWelcomeHelper.
        if (Singleton<Tutorial>.Instance.State == GameSettings.TutorialState.GoToGame)
        {
            Singleton<Tutorial>.Instance.State = GameSettings.TutorialState.ShowWelcomeHelper;
        }

        guiGame.ActivateAfterscreen(fromPause);
    }

    public void CheckGameOver(float paint)
    {
        // With finishPercent 100, paint of 99.9 lets the ride go on and paint of 100 ends it;
        // calls before the start or after the end are ignored.
        if (GameStateManager.gameStarted && !gameOver && paint >= finishPercent)
        {
            SetGameOver(false);
        }
    }

    /// <summary>
    /// After the snapshot is copied: the car stops painting and the traffic slows to a halt.
    /// </summary>
    public void EndCleanup()
    {
        carScript.SetGridUpdateState(false);
        carScript.Accelerate(0f);
        // Traffic is slowed only when a RouteController exists.
        if (!RouteController.IsNull)
        {
            Singleton<RouteController>.Instance.SlowlyStopAllTraffic();
        }
    }
}
