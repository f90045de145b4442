/*
 * Singleton holding multiplayer session state: player slots, team percentages, collected items,
 * connection flags, server settings and leaderboard rank changes. Update waits until the player is
 * logged in and both settings are loaded, then once fetches the online count, pending rewards and
 * crown holders, and starts IE_CheckNewEvent. That coroutine polls once a second while the menu is
 * loaded. When either round end passes it refetches settings, and when a settings id changes it
 * returns to the main menu and asks for rewards again. Server calls answer through callbacks, so
 * the fields they write change when the reply arrives, not when the calling method returns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MultiplayerData : Singleton<MultiplayerData> {
	/// <summary>
	/// Stays 0 until the server replies; the callback stores the count without checking the error.
	/// </summary>
	public int onlinePlayerCount {get; private set;}
	[HideInInspector]
	public PlayerInfo[] players;
	public struct PlayerInfo
	{
		public string nickname;
		public int team;
		public int lobbyID;
		public int playerID;
		public float percent;
		public int carIndex;
		public int skinIndex;
		public bool disconnected;
	}
	[HideInInspector]
	public float Team1Percent { get; set; }
	[HideInInspector]
	public float Team2Percent { get; set; }
	[HideInInspector]
	public int localTeam;
	[HideInInspector]
	public int coinsCollected;
	[HideInInspector]
	public int blueprintsCollected;


	private bool initiated;

	[HideInInspector]
	public bool wasDisconnected;
	[HideInInspector]
	public bool cannotConnect;
	[HideInInspector]
	public bool maxCcuReached;

	[HideInInspector]
	public WebAccount.Operations.CommonSettings commonSettings;
	[HideInInspector]
	public WebAccount.Operations.SpecialSettings specialSettings;
	/// <summary>
	/// True only once both the common and the special settings flags are set.
	/// </summary>
	[HideInInspector]
	public bool multiplayerSettingsLoaded {
		get {
			return multiplayerSettingsLoadedCommon && multiplayerSettingsLoadedSpecial;
		}
	}
	[HideInInspector]
	public int leaderboardProgressCommon;
	[HideInInspector]
	public int leaderboardProgressSpecial;
	[HideInInspector]
	public int leaderboardProgressLegendary;
	[HideInInspector]
	public int localTrophys;
	[HideInInspector]
	public int enemyTrophys;
	[HideInInspector]
	public bool teammateQuit;

	[HideInInspector]
	public bool multiplayerSettingsLoadedCommon=false;
	[HideInInspector]
	public bool multiplayerSettingsLoadedSpecial=false;

	public struct PlayerWithCrown
	{
		public int playerID;
		public int crownType; //1-3
	}
	[HideInInspector]
	public PlayerWithCrown[] playersWithCrown;


	/// <summary>
	/// Replaces players with four empty slots and clears revive counts and teammateQuit; team
	/// percents, coins and wasDisconnected are kept.
	/// </summary>
	public void ResetMultiplayerData()
	{
		teammateQuit = false;
		players = new PlayerInfo[4];
		friendReviveCount = 0;
		myReviveCount = 0;
	}

	void Start()
	{
		players = new PlayerInfo[4];
	}
	private int lastSettingIdCommon;
	private int lastSettingIdSpecial;
	private bool needNewMpSettings;
	void Update(){
		// initiated is only ever set to true, so this setup runs once per instance.
		if (initiated == false && WebAccount.LoginInfo.getInstance ().IsPlayerLoggedIn () && multiplayerSettingsLoaded) {
			initiated = true;

			// Baseline ids that the coroutine compares against to detect a new event.
			lastSettingIdCommon = commonSettings.id;
			lastSettingIdSpecial = specialSettings.id;

			WebAccount.Operations.GetInstance ().GetOnlinePlayerCount (new System.Action<WebAccount.Operations.OperationError, int> ((error, count) => {
				onlinePlayerCount = count;
			}));

			WebAccount.Operations.GetInstance().CommonGetRewards(
				new System.Action<WebAccount.Operations.OperationError, int, string>((error, rank, reward) => {

					// A popup appears only with no error, a non-zero rank and a reward string.
					if(error==null && rank!=0 && reward!=null)
					{
						PopupManager.Instance.ShowMpRewardCommonPopup(rank, reward);
					}
				})
			);
			WebAccount.Operations.GetInstance().SpecialGetRewards(
				new System.Action<WebAccount.Operations.OperationError, int, string>((error, rank, reward) => {

					if(error==null && rank!=0 && reward!=null)
					{
						PopupManager.Instance.ShowMpRewardSpecialPopup(rank, reward);
					}
				})
			);

			LoadPlayersWithCrown();

			StartCoroutine(IE_CheckNewEvent());
		}
	}

	IEnumerator IE_CheckNewEvent()
	{
		var waitFor = new WaitForSeconds(1);
		// Two phases: false while waiting for a round to end, true from the refetch request until
		// a new settings id arrives.
		needNewMpSettings=false;

		while(true)
		{
			if(multiplayerSettingsLoaded==true &&
				Singleton<UiLoader>.Instance.sceneLoaded == SceneType.Menu)
			{
				// Server-time gap to the next round; a negative value means the round has ended.
				var timeToEndCommon = commonSettings.nextRoundStarts - WebAccount.WebAccount.ServerUtcNow();
				var timeToEndSpecial = specialSettings.nextRoundStarts - WebAccount.WebAccount.ServerUtcNow();

				// not need new event yet
				if(needNewMpSettings==false)
				{
					// The refetch is requested once; if the reply keeps the same ids, the loop
					// keeps waiting without asking again.
					if(timeToEndCommon.TotalSeconds<0 ||
						timeToEndSpecial.TotalSeconds<0)
					{
						needNewMpSettings=true;

						// again fetch settings
						WebAccount.LoginInfo.getInstance().GetMultiplayerSettings();
					}
				}

				// check new event
				if(needNewMpSettings==true)
				{
					if(commonSettings.id!=lastSettingIdCommon || specialSettings.id!=lastSettingIdSpecial)
					{
						lastSettingIdCommon = commonSettings.id;
						lastSettingIdSpecial = specialSettings.id;
						needNewMpSettings=false;

						// exit out of mp menu to main menu
						if(Singleton<UiLoader>.Instance.sceneLoaded==SceneType.Menu)
						{
							if(Singleton<UiManagerMenu>.Instance.CurrentScreen!= UiManagerMenu.Screens.MainMenu)
							{
								Singleton<UiManagerMenu>.Instance.SwitchToScreen(UiManagerMenu.Screens.MainMenu, 0.3f);
							}
						}

						// wait some time
						yield return new WaitForSeconds(3);

						// Runs about three seconds after the switch to the main menu starts.
						WebAccount.Operations.GetInstance().CommonGetRewards(
							new System.Action<WebAccount.Operations.OperationError, int, string>((error, rank, reward) => {

								if(error==null && rank!=0 && reward!=null)
								{
									PopupManager.Instance.ShowMpRewardCommonPopup(rank, reward);
								}
							})
						);
						WebAccount.Operations.GetInstance().SpecialGetRewards(
							new System.Action<WebAccount.Operations.OperationError, int, string>((error, rank, reward) => {

								if(error==null && rank!=0 && reward!=null)
								{
									PopupManager.Instance.ShowMpRewardSpecialPopup(rank, reward);
								}
							})
						);
					}
				}


			}
			// The one-second wait is reused each pass and also runs outside the menu, where the
			// checks are skipped.
			yield return waitFor;
		}
	}

	public float GetTeamPercent(int team)
	{
		// Any team other than 1 reads Team2Percent.
		return team == 1?Team1Percent:Team2Percent;
	}

	public void SendScore(int score, int carIndex, int skinIndex)
	{
		// Progress values reset to 0 first, so they stay 0 if the player is not logged in or a
		// reply has no result.
		leaderboardProgressCommon=0;
		leaderboardProgressSpecial=0;
		leaderboardProgressLegendary=0;
		if(WebAccount.LoginInfo.getInstance().IsPlayerLoggedIn()) {
			WebAccount.Operations.GetInstance().CommonLeaderboardSaveScore(
				WebAccount.LoginInfo.getInstance().commonSettingsId, score, carIndex, skinIndex, 
				new System.Action<WebAccount.Operations.OperationError,WebAccount.Operations.CommonLeaderboardSaveScoreResult>(
					(error, result) => {
						if (result != null) {
							// Positive means places gained, e.g. old rank 15 and new rank 10 gives
							// 5; an old rank of 0 gives 0.
							leaderboardProgressCommon = result.oldRank - result.newRank;
							if(result.oldRank==0)
							{
								leaderboardProgressCommon=0;
							}
						}
						if(error != null) {
						}
						
					})
			);

			WebAccount.Operations.GetInstance().SpecialLeaderboardSaveScore(
				WebAccount.LoginInfo.getInstance().specialSettingsId, score, carIndex, skinIndex, 
				new System.Action<WebAccount.Operations.OperationError,WebAccount.Operations.SpecialLeaderboardSaveScoreResult>(
					(error, result) => {
						if (result != null) {
							leaderboardProgressSpecial = result.oldRank - result.newRank;
							if(result.oldRank==0)
							{
								leaderboardProgressSpecial=0;
							}
						}
						if(error != null) {
						}
					})
				);

			
			WebAccount.Operations.GetInstance().LegendaryLeaderboardSaveScore(
				score, carIndex, skinIndex, 
				new System.Action<WebAccount.Operations.OperationError,WebAccount.Operations.LegendaryLeaderboardSaveScoreResult>(
				(error, result) => {
					if (result != null) {
						leaderboardProgressLegendary = result.oldRank - result.newRank;
						if(result.oldRank==0)
						{
							leaderboardProgressLegendary=0;
						}
					}
					if(error != null) {
					}
				})
			);
		}
	}

	public void LoadPlayersWithCrown()
	{
		// load players wit crown
		WebAccount.Operations.GetInstance().GetLegendaryLeaderboard2Short(
			new System.Action<WebAccount.Operations.OperationError, System.Collections.Generic.List<WebAccount.Operations.LegendaryLeaderboardLine>> (
				(WebAccount.Operations.OperationError e, System.Collections.Generic.List<WebAccount.Operations.LegendaryLeaderboardLine> l) => {
					if (l != null) {
					
						// The array is replaced only on a non-null list, so a failed load keeps
						// the previous crowns; crownType is the leaderboard rank.
						playersWithCrown = new PlayerWithCrown[l.Count];
						for (int i = 0; i < l.Count; i++) {
							var player = new PlayerWithCrown();
							var pline = l [i];
							player.crownType = pline.rank;
							player.playerID = pline.player.id_player;
							playersWithCrown[i] = player;
						}
					}
				})
		);
	}
	
	public bool HasCrown(int playerID, out int crownType)
	{
		// crownType is 1 when false is returned; only entries with rank 3 or better count, and the
		// first match wins.
		crownType = 1;
		if(playersWithCrown!=null)
		{
			for(int i=0;i<playersWithCrown.Length;i++)
			{
				if(playerID==playersWithCrown[i].playerID && playersWithCrown[i].crownType<=3)
				{
					crownType=playersWithCrown[i].crownType;
					return true;
				}
			}
		}
		
		return false;
	}

	[HideInInspector]
	public int friendReviveCount;
	[HideInInspector]
	public int myReviveCount;

	public void SetWasDisconnected()
	{
		// Nothing in this class clears the flag, not even ResetMultiplayerData.
		wasDisconnected = true;
	}

}
