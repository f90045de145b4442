/*
 * Holds the multiplayer tuning values: round length, power-up respawn time, the disconnection
 * penalty and the price limits for reviving a friend or yourself.
 */
using UnityEngine;

public class MultiplayerSettings : Singleton<MultiplayerSettings>
{
	[HideInInspector] 
	public const int PENALTY_FOR_DISCONNECTION = -70;
	public LevelSettings levelSettings;
	[Tooltip("Cas kola v sekundach")]
	public float gameTime = 300f;
	[Tooltip("Cas respawnu PU v sekundach")]
	public float puRespawnTime = 20f;
	public int reviveFriendMaxPrice = 100;
	public int reviveFriendMinPrice = 5;
	public int reviveYourMaxPrice = 200;
	public int reviveYourMinPrice = 10;
}
