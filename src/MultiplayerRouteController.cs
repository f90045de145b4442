/*
 * Synchronises traffic spawning across clients. Only the master client runs the spawn loop. Each
 * tick it picks an entry from its waiting pool and broadcasts the pool index, a random starting
 * waypoint and the car's flags. Every client, the master included, then spawns from its own pool
 * at that same index, so the pools must hold the same entries in the same order on every client.
 * Request IDs registered with MultiplayerController keep a request from being handled twice.
 */
using ExitGames.Client.Photon;
using System.Collections;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class MultiplayerRouteController : RouteController {

	private Coroutine spawnPoolUpdateCoroutine = null;

	private void Start()
	{
		EventBuffer.OnEventCall += EventHandler;
		CheckSpawnPoolCoroutine();
		PregenerateTraffic();
		for (int i = 0; i < maximumCars * 2; i++) // Spawni rovnaky pocet aut lokalne
		{
			PoolNewTraffic(true);
		}
	}

	private void OnDestroy()
	{
		EventBuffer.OnEventCall -= EventHandler;
	}

	private void EventHandler(byte eventCode, object content, int senderID)
	{
		Hashtable data = (Hashtable)content;
		switch ((SplashCars.EventCode)eventCode)
		{
			case SplashCars.EventCode.RequestSpawnTraffic:
				int reqID = (int)data["reqID"];
				// A request ID seen before is ignored, so a repeated event cannot spawn a second
				// car.
				if (Singleton<MultiplayerController>.Instance.IsRequestIDRegistered(reqID))
					return;
				Singleton<MultiplayerController>.Instance.RegisterRequestID(reqID);
				SpawnTraffic((int)data["i"], (int)data["i2"], (bool)data["n"],(bool)data["f"]);
				break;
		}
	}

	private void CheckSpawnPoolCoroutine()
	{
		if (PhotonNetwork.isMasterClient && spawnPoolUpdateCoroutine == null)
			spawnPoolUpdateCoroutine = StartCoroutine(SpawnPoolUpdate());
	}

	private void Update()
	{
		// Checked every frame so that a client which becomes master later also starts the spawn
		// loop.
		CheckSpawnPoolCoroutine();
	}

	protected override IEnumerator SpawnPoolUpdate()
	{
		float poolMinDelay = 0.5f;
		float poolTimer = 0;
		float nextRandomSpawn = Random.Range(0, maxDelay);
		while (true)
		{
			while (GameStateManager.gamePaused || !GameStateManager.gameStarted || internalPause )
			{
				yield return new WaitForSeconds(poolMinDelay);
			}

			for (int i = 0; i < spawnWaitingPool.Count; i++)
			{
				// An entry with waitForTimer spawns only once poolTimer passes nextRandomSpawn;
				// other entries wait until poolTimer passes 0.5 s, which first happens on the
				// third tick, at 1.0 s. At most one request is sent per tick.
				if(!(poolTimer > nextRandomSpawn) && (spawnWaitingPool[i].waitForTimer || !(poolTimer > poolMinDelay)))
				{
					continue;
				}
				// Only timed spawns reset the timer, so the next timed spawn waits a fresh random
				// delay.
				if (spawnWaitingPool[i].waitForTimer)
					poolTimer = 0;
				RequestSpawnTraffic(i);
				nextRandomSpawn = Random.Range(minDelay, maxDelay + 1);
				break;
			}
			yield return new WaitForSeconds(poolMinDelay);
			poolTimer += poolMinDelay;
		}
	}

	private void RequestSpawnTraffic(int index)
	{
		RaiseEventOptions raiseEventOptions = new RaiseEventOptions { Receivers = ReceiverGroup.All };
		// The car is read without being taken out of limbo, so its flags can be sent while the
		// spawn itself happens in SpawnTraffic.
		var trafficCar = Singleton<RouteController>.Instance.GetFromLimboWithoutRemoving(spawnWaitingPool[index].trafficID);
		Hashtable eventHashtable = new Hashtable();
		eventHashtable.Add("i", index);
		eventHashtable.Add("i2", Singleton<RouteController>.Instance.MyRoute.GetRandomStartingWaypointIndex());
		eventHashtable.Add("n", trafficCar.IsNeutral);
		eventHashtable.Add("f", trafficCar.ParticlesFriendly);
		eventHashtable.Add("reqID", Singleton<MultiplayerController>.Instance.ReqIDCounter);
		PhotonNetwork.RaiseEvent((byte)SplashCars.EventCode.RequestSpawnTraffic, eventHashtable, true, raiseEventOptions);
	}

	private void SpawnTraffic(int trafficIndex, int spawnIndex, bool isNeutral, bool particlesFriendly)
	{
		// Ignores an index that is out of range for this client's pool.
		if (trafficIndex < 0 || trafficIndex >= spawnWaitingPool.Count)
			return;
		var trafficCar = SpawnNewTraffic(spawnWaitingPool[trafficIndex].trafficID , spawnIndex);
		trafficCar.IsNeutral = isNeutral;
		trafficCar.ParticlesFriendly = particlesFriendly;
		trafficCar.SetNeutral();
		spawnedCars.Add(trafficCar);
		// Removing the entry shifts the later indices down, which keeps the pools aligned only if
		// every client handles the same requests in the same order.
		spawnWaitingPool.RemoveAt(trafficIndex);
	}
}
