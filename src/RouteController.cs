/*
 * Spawns and recycles waypoint-following traffic cars on the WaypointRoute beside this component.
 * Requests are queued as SpawnPoolData entries. The SpawnPoolUpdate coroutine turns at most one of
 * them into a live car per half-second tick of unpaused time. It takes a parked instance with the
 * same prefab index from the static limbo list when there is one and instantiates otherwise. Cars
 * handed to PushToTrafficLimbo are moved far away and dropped from spawnedCars. Start launches the
 * coroutine, warms up one instance per prefab and queues maximumCars requests.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RouteController : Singleton<RouteController>
{
    /// <summary>
    /// A car's trafficID is its index in this array.
    /// </summary>
    public WaypointCarFollow[] trafficPrefabs;

    protected WaypointRoute myRoute;
    protected bool internalPause;
    protected List<SpawnPoolData> spawnWaitingPool;
    protected List<WaypointCarFollow> spawnedCars;

    [Header("Traffic Settigs")]
    public int maximumCars = 1;
    public int minDelay = 5;
    /// <summary>
    /// Seconds between timed spawns. The integer Random.Range excludes its maximum, hence maxDelay
    /// + 1 when a new delay is drawn.
    /// </summary>
    public int maxDelay = 10;

    protected struct SpawnPoolData
    {
        public int trafficID;
        /// <summary>
        /// False lets the entry spawn after only half a second instead of waiting for the random
        /// delay.
        /// </summary>
        public bool waitForTimer;

        public SpawnPoolData(int p_TrafficID, bool p_WaitForTimer)
        {
            trafficID = p_TrafficID;
            waitForTimer = p_WaitForTimer;
        }

    }

    public WaypointRoute MyRoute
    {
        get
        {
            return myRoute;
        }
    }


    /// <summary>
    /// Static, so every RouteController shares it, and each one's PregenerateTraffic empties it.
    /// </summary>
    protected static List<WaypointCarFollow> trafficLimbo = new List<WaypointCarFollow>();


    protected void Awake()
    {
        myRoute = GetComponent<WaypointRoute>();
        spawnWaitingPool = new List<SpawnPoolData>();
        spawnedCars = new List<WaypointCarFollow>();
    }

    protected void Start()
    {
        StartCoroutine(SpawnPoolUpdate());
        // Builds one instance of each prefab. The first is preloaded for a frame and the others go
        // straight to RemoveCar.
        PregenerateTraffic();
        for (int i = 0; i < maximumCars; i++)
        {
            PoolNewTraffic();
        }
    }

    protected void PregenerateTraffic()
    {
        trafficLimbo.Clear();

        for (int i = 0; i < trafficPrefabs.Length; i++)
        {

            WaypointCarFollow c = SpawnNewTraffic(i);
            if (i == 0) {
                StartCoroutine(Preload(c));
            } else {
                c.RemoveCar();
            }

        }
    }


    protected virtual IEnumerator SpawnPoolUpdate()
    {
        float poolMinDelay = .5f;
        float poolTimer = 0f;
        // The integer overload gives a first delay from 0 to maxDelay - 1, while later delays run
        // from minDelay to maxDelay.
        float nextRandomSpawn = Random.Range(0, maxDelay);
        int alreadySpawnedCars = 0;

        do
        {

            // While paused the timer does not advance, so paused time never counts toward a spawn
            // delay.
            while (GameStateManager.gamePaused || !GameStateManager.gameStarted || internalPause)
            {
                yield return new WaitForSeconds(poolMinDelay);
            }

            for (int i = 0; i < spawnWaitingPool.Count; i++)
            {
                // A timed entry needs poolTimer above the drawn delay. For example, with a delay
                // of 7 it spawns at 7.5 s, since the timer grows in 0.5 steps. Only timed spawns
                // reset the timer.
                if (poolTimer > nextRandomSpawn || (!spawnWaitingPool[i].waitForTimer && poolTimer > poolMinDelay))
                {
                    if (spawnWaitingPool[i].waitForTimer)
                    {
                        poolTimer = 0f;
                    }
                    spawnedCars.Add(SpawnNewTraffic(spawnWaitingPool[i].trafficID));
                    // Breaking right after RemoveAt avoids skipping the shifted next entry and
                    // limits spawning to one car per tick.
                    spawnWaitingPool.RemoveAt(i);
                    nextRandomSpawn = Random.Range(minDelay, maxDelay + 1);
                    break;
                }
            }

            yield return new WaitForSeconds(poolMinDelay);
            poolTimer += poolMinDelay;
        } while (true);
    }

    protected WaypointCarFollow SpawnNewTraffic(int trafficID, int spawnIndex = -1)
    {

        // A recycled car has StartUpdate called on it. A new instance appears at (1000, 1000,
        // 1000), and its ID and route are set here.
        WaypointCarFollow _newTraffic = GetFromTrafficLimbo(trafficID);


        _newTraffic.trafficID = trafficID;
        _newTraffic.routeController = this;
        // The default spawnIndex of -1 is passed straight to GetStartingWaypoint.
        _newTraffic.SetStartWaypoint(myRoute.GetStartingWaypoint(spawnIndex));

        return _newTraffic;
    }

    public WaypointCarFollow GetFromLimboWithoutRemoving(int trafficID) {
        for (int t = 0; t < trafficLimbo.Count; t++)
        {

            if (trafficLimbo[t].trafficID == trafficID)
            {

                return trafficLimbo[t];
            }
        }

        // Unlike GetFromTrafficLimbo, this leaves the car in limbo, creating and parking one when
        // none matches.
        WaypointCarFollow car = Instantiate(trafficPrefabs[trafficID], Vector3.one * 1000f, Quaternion.identity) as WaypointCarFollow;
        car.trafficID = trafficID;
        PushToTrafficLimbo(car);
        return car;
    }


    public void PoolNewTraffic(bool p_WaitForTimer = true)
    {
        spawnWaitingPool.Add(new SpawnPoolData(Random.Range(0, trafficPrefabs.Length), p_WaitForTimer));
    }

    public void PushToTrafficLimbo(WaypointCarFollow car)
    {

        // There is no duplicate check, so a car pushed twice is listed twice.
        trafficLimbo.Add(car);
        car.MyTransform.position = new Vector3(-1000f, -1000f, -1000f);
        car.brushParticles.enableEmission = false;
        car.ResetWaypointData();

        if (spawnedCars.Contains(car))
        {
            spawnedCars.Remove(car);
        }
    }

    public WaypointCarFollow GetFromTrafficLimbo(int trafficID)
    {

        for (int t = 0; t < trafficLimbo.Count; t++)
        {

            if (trafficLimbo[t].trafficID == trafficID)
            {

                WaypointCarFollow car = trafficLimbo[t];
                trafficLimbo.RemoveAt(t);
                car.StartUpdate();
                return car;
            }
        }

        return Instantiate(trafficPrefabs[trafficID], Vector3.one * 1000f, Quaternion.identity) as WaypointCarFollow;
    }


    public Waypoint GetFirstWaypoint()
    {
        return myRoute.GetStartingWaypoint(-1);
    }


    protected IEnumerator Preload(WaypointCarFollow c)
    {

        // Shows the car at the car preferences object at 1% scale for one frame before removing it
        // and restoring full scale.
        c.MyTransform.position = Singleton<GameSettings>.Instance.CarPreferences.transform.position;
        c.MyTransform.localScale = Vector3.one * .01f;
        yield return new WaitForEndOfFrame();
        c.RemoveCar();

        c.MyTransform.localScale = Vector3.one;

    }


    public void SlowlyStopAllTraffic()
    {
        internalPause = true;
        for (int i = 0; i < spawnedCars.Count; i++)
        {
            // Each call moves speeds 2 * deltaTime of the way to zero, so they only approach 0
            // when it is called repeatedly. At deltaTime 0.02 that is 4% per call. It also halts
            // spawning.
            spawnedCars[i].carSpeed = Mathf.Lerp(spawnedCars[i].carSpeed, 0, Time.deltaTime * 2f);
        }
    }

    public void RunAllTraffic()
    {
        // Resumes spawning and snaps every live car back to the speed captured in BaseAwake.
        internalPause = false;
        for (int i = 0; i < spawnedCars.Count; i++)
        {
            spawnedCars[i].carSpeed = spawnedCars[i].originalCarSpeed;
        }
    }

    public List<WaypointCarFollow> GetSpawnedCars()
    {
        // Returns the live list itself, so changes by the caller affect the controller.
        return spawnedCars;
    }


}
