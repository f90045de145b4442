/*
 * Tracks the power-ups lying on the map and the ones currently running. Pickups register when
 * placed and unregister when gone, and a collected one becomes a RunningPuData entry whose
 * duration Update counts down in game time until it is removed. Update also drops destroyed
 * pickups and, outside multiplayer, places a random unlocked power-up every spawnDelay seconds
 * while fewer than maxPlacedPowerUps lie on the map. GetActivePowerUps reports the newest running
 * entry.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places the power-ups unlocked by achievements during a single-player ride and runs each collected
/// power-up for its duration: baseDuration plus the value of its time achievement.
/// </summary>
public class PowerUpManager : Singleton<PowerUpManager>
{
	/// <summary>
	/// team is 0 outside multiplayer; actualDuration is the remaining seconds, decremented by
	/// Update.
	/// </summary>
	public class RunningPuData
	{
		public int team;
		public PowerUpType type;
		public float actualDuration;
	}

	/// <summary>
	/// A type of Count means nothing is running, with duration left at 0.
	/// </summary>
	public struct PuReturn
	{
		public PowerUpType type;
		public float duration;
	}

	public PowerUp powerUpPrefab;
	public Transform[] spawnPoints;
	public float spawnRange = 40f;
	public float spawnDelay = 20f;
	public int maxPlacedPowerUps = 1;
	public float baseDuration = 5f;

	public List<RunningPuData> activePowerUps = new List<RunningPuData>();

	private List<PowerUp> placedPowerUps = new List<PowerUp>();
	private float spawnTimer;

	public void RegisterPowerUp(PowerUp powerUp)
	{
		// Skips duplicates, which would count one pickup twice toward maxPlacedPowerUps.
		if (!placedPowerUps.Contains(powerUp))
		{
			placedPowerUps.Add(powerUp);
		}
	}

	public void UnregisterPowerUp(bool collected, PowerUp powerUp)
	{
		placedPowerUps.Remove(powerUp);
		if (collected)
		{
			// Only a collected pickup starts its effect; one removed otherwise just frees its
			// slot.
			RunPowerUp(powerUp.powerUpType);
		}
	}

	public PuReturn GetActivePowerUps()
	{
		PuReturn result = new PuReturn();
		result.type = PowerUpType.Count;
		if (activePowerUps.Count > 0)
		{
			// The last entry is the most recently started one, since RunPowerUp appends.
			RunningPuData last = activePowerUps[activePowerUps.Count - 1];
			result.type = last.type;
			result.duration = last.actualDuration;
		}
		return result;
	}

	private void RunPowerUp(PowerUpType type)
	{
		bool multiplayer = IsMultiplayer();
		int team = multiplayer ? Singleton<MultiplayerData>.Instance.localTeam : 0;
		// A ride runs one power-up at a time; a match keeps one of each type per team.
		for (int i = activePowerUps.Count - 1; i >= 0; i--)
		{
			// Outside multiplayer every entry is removed, so the new power-up replaces whatever
			// ran.
			if (!multiplayer || (activePowerUps[i].team == team && activePowerUps[i].type == type))
			{
				activePowerUps.RemoveAt(i);
			}
		}
		RunningPuData data = new RunningPuData();
		data.team = team;
		data.type = type;
		// Relies on the time achievements following the PowerUpType order: Turbo (6) reads
		// copFreezerTime + 6, and with baseDuration 5 and a value of 3 it lasts 8 s.
		data.actualDuration = baseDuration + Singleton<AchievementsPreferences>.Instance.GetAchievementValue(AchievementType.copFreezerTime + (int)type);
		activePowerUps.Add(data);
	}

	private void Update()
	{
		if (!GameStateManager.gameStarted || GameStateManager.gamePaused)
		{
			return;
		}
		for (int i = activePowerUps.Count - 1; i >= 0; i--)
		{
			activePowerUps[i].actualDuration -= Time.deltaTime;
			if (activePowerUps[i].actualDuration <= 0f)
			{
				activePowerUps.RemoveAt(i);
			}
		}
		// Destroyed pickups compare equal to null in Unity, which frees their slots even without
		// an unregister call.
		placedPowerUps.RemoveAll(p => p == null);
		if (powerUpPrefab == null || placedPowerUps.Count >= maxPlacedPowerUps)
		{
			return;
		}
		// The timer runs only while a slot is free, and in multiplayer it resets without placing
		// anything.
		spawnTimer += Time.deltaTime;
		if (spawnTimer >= spawnDelay)
		{
			spawnTimer = 0f;
			if (!IsMultiplayer())
			{
				PlaceRandomPowerUp();
			}
		}
	}

	private void PlaceRandomPowerUp()
	{
		List<PowerUpType> unlocked = new List<PowerUpType>();
		for (int i = 0; i < (int)PowerUpType.Count; i++)
		{
			// Same ordering as the time achievements: unlockCopFreezer + i unlocks PowerUpType i.
			if (Singleton<AchievementsPreferences>.Instance.IsAchievementUnlocked(AchievementType.unlockCopFreezer + i))
			{
				unlocked.Add((PowerUpType)i);
			}
		}
		if (unlocked.Count == 0)
		{
			return;
		}
		Vector3 pos;
		if (spawnPoints != null && spawnPoints.Length > 0)
		{
			pos = spawnPoints[Random.Range(0, spawnPoints.Length)].position;
		}
		else
		{
			// Without spawn points, picks a random spot on the y = 0 plane within spawnRange of
			// the origin on both axes.
			pos = new Vector3(Random.Range(-spawnRange, spawnRange), 0f, Random.Range(-spawnRange, spawnRange));
		}
		PowerUp powerUp = Instantiate(powerUpPrefab, pos, Quaternion.identity) as PowerUp;
		powerUp.Init(unlocked[Random.Range(0, unlocked.Count)], true, true);
	}

	private bool IsMultiplayer()
	{
		return Singleton<GameControllerManager>.Instance.GameController.IsMultiplayer;
	}
}
