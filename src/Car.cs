/*
 * Update runs only for an activated car while the game is not paused. A local car then runs
 * power-ups, driving, fuel, pickups and HUD in that order, while a remote car only looks for its
 * name tag. ApplyPowerUps rebuilds speed, brush, pickup radius and scale every frame from base
 * values captured in Awake. CheckFuel sets a one-way outOfFuel flag that only AddFuel clears.
 * Pickups are found through the static Collectable.all list rather than physics contacts.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's car, in a single-player ride and as a networked car of a match. The local car
/// drives by its throttle and steering, burns fuel, picks up what it drives over and shows fuel and
/// health on the HUD. Every active car paints the grid under it unless grid updates are off.
/// </summary>
public class Car : MonoBehaviour
{
    public float maxSpeed = 8f;
    public float acceleration = 6f;
    public float steerSpeed = 120f;
    public float fuelCapacity = 100f;
    public float fuelPerSecond = 4f;
    public float brushSize = 3f;
    public float pickupRadius = 1.5f;
    public float damagePerHit = 0.25f;
    public float magnetRadiusFactor = 3f;
    public float brushUPSizeFactor = 2f;
    public float micromachineScale = 0.5f;
    public float turboSpeedFactor = 1.5f;

    /// <summary>
    /// Selects the Update branch: true drives, burns fuel, collects and updates the HUD; false only
    /// attaches a name tag.
    /// </summary>
    [HideInInspector] public bool isLocal;
    /// <summary>
    /// While set, Drive targets zero speed; a single-player empty tank sets it and AddFuel clears
    /// it.
    /// </summary>
    [HideInInspector] public bool slowingDown;
    [HideInInspector] public bool anyCarInAir;

    private Transform myTransform;
    private Collider myCollider;
    private float fuel;
    /// <summary>
    /// Full health is 1, and AddHealth keeps it within 0 to 1.
    /// </summary>
    private float health = 1f;
    /// <summary>
    /// Starts at a value health can never reach, so the first UpdateGui always pushes health to the
    /// HUD.
    /// </summary>
    private float shownHealth = -1f;
    private float throttle;
    private float steer;
    private float speed;
    private bool active;
    private bool gridUpdate = true;
    private bool outOfFuel;
    private GameObject nicknameObject;
    /// <summary>
    /// Snapshots taken in Awake; ApplyPowerUps recomputes from them, so effects never stack across
    /// frames and revert once a power-up ends.
    /// </summary>
    private float baseMaxSpeed;
    private float baseBrushSize;
    private float basePickupRadius;
    private Vector3 baseScale;

    public CarCamera CarCamera { get; set; }

    public Transform MyTransform
    {
        // Reads transform directly, so it works even before Awake has cached myTransform.
        get { return transform; }
    }

    public float Health
    {
        get { return health; }
    }

    public float CurrentFuel
    {
        get { return fuel; }
    }

    void Awake()
    {
        myTransform = transform;
        // fuelUpgrade is a percentage: capacity 100 with value 25 gives 125. This must come before
        // the next line so the tank starts full at the upgraded size.
        fuelCapacity += fuelCapacity * Singleton<AchievementsPreferences>.Instance.GetAchievementValue(AchievementType.fuelUpgrade) / 100f;
        fuel = fuelCapacity;
        // Captured after inspector values load but before any power-up changes them.
        baseMaxSpeed = maxSpeed;
        baseBrushSize = brushSize;
        basePickupRadius = pickupRadius;
        baseScale = myTransform.localScale;
        myCollider = GetComponent<Collider>();
        // CheckPickups passes this collider as the trigger argument, so the car always needs one.
        if (myCollider == null)
        {
            myCollider = gameObject.AddComponent<BoxCollider>();
        }
    }

    public void InitializeAudioListeners()
    {
        if (GetComponent<AudioListener>() == null)
        {
            gameObject.AddComponent<AudioListener>();
        }
    }

    public void Activate()
    {
        active = true;
    }

    public void Steer(float value)
    {
        // Scales steerSpeed in degrees per second; -1 is full left, 1 full right.
        steer = Mathf.Clamp(value, -1f, 1f);
    }

    public void Accelerate(float value)
    {
        // Ranges from 0 to 1, so there is no reverse; negative input gives 0.
        throttle = Mathf.Clamp01(value);
    }

    /// <summary>
    /// false stops this car writing the local paint grid (an enemy car in a match).
    /// </summary>
    public void SetGridUpdateState(bool state)
    {
        gridUpdate = state;
    }

    public void AddFuel(float amount)
    {
        // Capped at capacity: fuel 90 plus 30 with capacity 100 gives 100.
        fuel = Mathf.Min(fuel + amount, fuelCapacity);
        // Recovery runs only after CheckFuel has flagged the car empty and fuel is back. It
        // restores the HUD and, in a match, clears the networked flag.
        if (outOfFuel && fuel > 0f)
        {
            outOfFuel = false;
            slowingDown = false;
            IGameGui gui = Singleton<GuiManager>.Instance.GameGui;
            gui.SetOutOfGasState(false);
            gui.StartFuelWarningCheck();
            if (Singleton<GameControllerManager>.Instance.GameController.IsMultiplayer)
            {
                Singleton<MultiplayerController>.Instance.SetOutOfFuelProperty(false);
            }
        }
    }

    public void AddHealth(float amount)
    {
        // With damagePerHit 0.25, four hits take a full car to 0.
        health = Mathf.Clamp01(health + amount);
    }

    /// <summary>
    /// A hit on another car costs damagePerHit of the health; at no health the car stops as out of fuel.
    /// </summary>
    void OnCollisionEnter(Collision c)
    {
        GameObject other = c.collider.gameObject;
        if (other.CompareTag("Civil") || other.CompareTag("Enemy") || other.CompareTag("Player"))
        {
            AddHealth(-damagePerHit);
        }
    }

    public bool IsAnyPowerupWorthSnapshotActive()
    {
        PowerUpManager.PuReturn powerUp = Singleton<PowerUpManager>.Instance.GetActivePowerUps();
        // A type of Count means no power-up; the power-up must also have time left.
        return powerUp.type != PowerUpType.Count && powerUp.duration > 0f;
    }

    void Update()
    {
        // Inactive or paused cars do nothing at all, including painting the grid.
        if (!active || GameStateManager.gamePaused)
        {
            return;
        }

        if (isLocal)
        {
            // ApplyPowerUps runs first so Turbo and the magnet radius apply this frame. CheckFuel
            // follows Drive so it sees the fuel burnt this frame.
            ApplyPowerUps();
            Drive();
            CheckFuel();
            CheckPickups();
            UpdateGui();
        }
        else if (nicknameObject == null)
        {
            // SetNickname may find no match, so this retries every frame until a tag object
            // exists.
            SetNickname();
        }

        if (gridUpdate)
        {
            // Paints a square of side brushSize. Remote cars never run ApplyPowerUps, so they
            // paint at the inspector size.
            Singleton<MaskCamera>.Instance.UpdateGrid(myTransform.position, Vector2.one * brushSize, true);
        }
    }

    /// <summary>
    /// While a power-up of the car's team runs, CashOMagnet widens the pickups, BrushUP the brush and
    /// Micromachine shrinks the car, each more by its size bonus; Turbo raises the top speed.
    /// </summary>
    void ApplyPowerUps()
    {
        // In single-player, power-ups count as team 0.
        int team = Singleton<GameControllerManager>.Instance.GameController.IsMultiplayer ? Singleton<MultiplayerData>.Instance.localTeam : 0;
        List<PowerUpType> running = new List<PowerUpType>();
        foreach (PowerUpManager.RunningPuData powerUp in Singleton<PowerUpManager>.Instance.activePowerUps)
        {
            if (powerUp.team == team)
            {
                running.Add(powerUp.type);
            }
        }
        AchievementsPreferences achievements = Singleton<AchievementsPreferences>.Instance;
        // Base 1.5, factor 3 and bonus 0.5 give 1.5 × 3 × 1.5 = 6.75.
        pickupRadius = running.Contains(PowerUpType.CashOMagnet) ? basePickupRadius * magnetRadiusFactor * (1f + achievements.GetAchievementValue(AchievementType.magnetSizeBonus)) : basePickupRadius;
        brushSize = running.Contains(PowerUpType.BrushUP) ? baseBrushSize * brushUPSizeFactor * (1f + achievements.GetAchievementValue(AchievementType.brushUPSizeBonus)) : baseBrushSize;
        // The bonus divides the shrunk scale: 0.5 with a bonus of 0.25 gives 0.4 of the base size.
        myTransform.localScale = running.Contains(PowerUpType.Micromachine) ? baseScale * micromachineScale / (1f + achievements.GetAchievementValue(AchievementType.micromachineSizeBonus)) : baseScale;
        maxSpeed = running.Contains(PowerUpType.Turbo) ? baseMaxSpeed * turboSpeedFactor : baseMaxSpeed;
    }

    void Drive()
    {
        float targetSpeed = slowingDown || outOfFuel ? 0f : maxSpeed * throttle;
        float step = acceleration * Time.deltaTime;
        // Speed moves toward the target by at most acceleration × dt: at 6 and 0.02 s that is 0.12
        // a frame, so reaching 8 takes about 1.3 s.
        speed = speed < targetSpeed ? Mathf.Min(speed + step, targetSpeed) : Mathf.Max(speed - step, targetSpeed);

        // Turning needs forward motion, so a stopped car cannot spin in place.
        if (speed > 0f)
        {
            myTransform.Rotate(0f, steer * steerSpeed * Time.deltaTime, 0f);
            myTransform.position += myTransform.forward * speed * Time.deltaTime;
        }

        // Fuel burns whenever throttle asks for speed, not by actual speed, so coasting after
        // release costs nothing; 4 a second empties 100 in 25 s.
        if (targetSpeed > 0f)
        {
            fuel = Mathf.Max(fuel - fuelPerSecond * Time.deltaTime, 0f);
        }
    }

    void CheckFuel()
    {
        // Zero health counts as empty too. The outOfFuel check makes the handling below run once
        // per empty tank.
        if (fuel > 0f && health > 0f || outOfFuel)
        {
            return;
        }
        outOfFuel = true;

        // In a match slowingDown stays unset, because outOfFuel alone already stops Drive.
        if (Singleton<GameControllerManager>.Instance.GameController.IsMultiplayer)
        {
            Singleton<MultiplayerController>.Instance.OutOfFuel();
        }
        else
        {
            slowingDown = true;
            Singleton<GameController>.Instance.OutOfFuel();
        }
    }

    /// <summary>
    /// With no physics, a pickup within pickupRadius gets the trigger message a collider would send.
    /// </summary>
    void CheckPickups()
    {
        // Walks from the end and rechecks the index, so the list shrinking during the loop cannot
        // go out of range.
        for (int i = Collectable.all.Count - 1; i >= 0; i--)
        {
            if (i >= Collectable.all.Count)
            {
                continue;
            }
            Collectable collectable = Collectable.all[i];
            Vector3 delta = collectable.transform.position - myTransform.position;
            // Height is ignored, so only ground distance counts.
            delta.y = 0f;
            if (delta.sqrMagnitude <= pickupRadius * pickupRadius)
            {
                // A pickup stays in range over several frames, so it gets this repeatedly;
                // Collectable's collected flag ignores the repeats.
                collectable.gameObject.SendMessage("OnTriggerEnter", myCollider, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    void UpdateGui()
    {
        IGameGui gui = Singleton<GuiManager>.Instance.GameGui;
        if (gui == null)
        {
            return;
        }
        // Fuel is sent as a fraction: 50 of 125 is 0.4.
        gui.SetFuel(fuel / fuelCapacity);
        if (health != shownHealth)
        {
            shownHealth = health;
            gui.SetHealth(health);
        }
    }

    /// <summary>
    /// A remote car of a match carries its player's name tag once the controller knows its player.
    /// </summary>
    void SetNickname()
    {
        if (!Singleton<GameControllerManager>.Instance.GameController.IsMultiplayer)
        {
            return;
        }
        // Finds this car among teams 1 and 2, then matches lobbyID and team in MultiplayerData to
        // get the nickname.
        for (int team = 1; team <= 2; team++)
        {
            MultiplayerController.PlayerInfo[] infos = Singleton<MultiplayerController>.Instance.GetTeamPlayerInfo(team);
            for (int i = 0; i < infos.Length; i++)
            {
                if (infos[i].carScript != this)
                {
                    continue;
                }
                MultiplayerData.PlayerInfo[] players = Singleton<MultiplayerData>.Instance.players;
                for (int p = 0; p < players.Length; p++)
                {
                    if (players[p].lobbyID == infos[i].lobbyID && players[p].team == team)
                    {
                        // Storing the returned object stops Update from searching again.
                        nicknameObject = Singleton<MPGameGui>.Instance.SetNickname(myTransform, players[p].nickname, 1f);
                        return;
                    }
                }
            }
        }
    }
}
