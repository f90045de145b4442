/*
 * Seats are handed out by request and reply through EventBuffer. A client sends RequestLobbyID to
 * the master, and the master picks a free seat in seatOrder and raises a cached SeatEvent to
 * everyone. Every receiver records the owner in seatOwners. The player who gets the seat also
 * writes its team, seat, car and skin to its Photon player properties. Update waits for the local
 * seat, lets the master write the room's start time once, and counts down from that shared time.
 * StartMatch has the master publish each team's power-up groups and then loads the level.
 */
using System;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.UI;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// The multiplayer lobby (MPLobby scene). The master gives each player a seat, kept in the cached
/// event 18; the seat is the lobby ID, seats 0 and 1 are team 1, seats 2 and 3 team 2. When every
/// player is seated and the countdown is over, the match is loaded.
/// </summary>
public class LobbyController : Singleton<LobbyController>
{
	[Serializable]
	public class Seat
	{
		public Text nickname;
		public Image car;
	}

	public const byte SeatEvent = 18;
	/// <summary>
	/// Free seats are handed out in this order, so the first two players end up on opposite teams:
	/// seat 0 on team 1, then seat 2 on team 2.
	/// </summary>
	private static readonly int[] seatOrder = { 0, 2, 1, 3 };

	public UiMainBar uiMainBar;
	public Text powerUpPrice;
	public Text countdownText;
	public GameObject powerUpPanel;
	public Seat[] seats;
	[Tooltip("Seconds from the first seat to the match")]
	public float countdown = 15f;

	/// <summary>
	/// Photon player ID per seat, 0 for a free seat; the master fills it on a request and every
	/// client fills it on SeatEvent.
	/// </summary>
	private int[] seatOwners = new int[4];
	/// <summary>
	/// True once this client's own seat has arrived; it gates the countdown and the power-up
	/// selection.
	/// </summary>
	private bool seated;
	private bool matchStarting;

	private void Awake()
	{
		// Subscribed in Awake; EventBuffer holds events that arrive before any handler exists, so
		// cached seat events replayed on joining still reach this handler.
		EventBuffer.OnEventCall += EventHandler;
	}

	private void Start()
	{
		if (uiMainBar == null)
			return;
		powerUpPanel.SetActive(false);
		uiMainBar.Visibility = true;
		uiMainBar.UpdateCoins(false, false);
		uiMainBar.UpdateBlueprints(false, false);
	}

	private void OnDestroy()
	{
		EventBuffer.OnEventCall -= EventHandler;
	}

	private void Update()
	{
		Room room = PhotonNetwork.room;
		if (!seated || matchStarting || room == null)
			return;

		// The master writes the start time once into the room properties; until it arrives, no
		// client counts down.
		if (!room.customProperties.ContainsKey("start"))
		{
			if (PhotonNetwork.isMasterClient)
			{
				Hashtable props = new Hashtable();
				props.Add("start", PhotonNetwork.time);
				room.SetCustomProperties(props);
			}
			return;
		}

		// With countdown 15 and 4.2 s since the start, left is 10.8 and the text shows 11.
		float left = countdown - (float)(PhotonNetwork.time - (double)room.customProperties["start"]);
		countdownText.text = Mathf.CeilToInt(Mathf.Max(left, 0f)).ToString();
		// At or past zero, the match still waits until every player in the room has a LobbyID
		// property.
		if (left <= 0f && AllPlayersSeated())
		{
			StartMatch();
		}
	}

	public void RequestLobbyID()
	{
		RaiseEventOptions options = new RaiseEventOptions();
		// Only the master answers, because it alone chooses the seat.
		options.Receivers = ReceiverGroup.MasterClient;
		PhotonNetwork.RaiseEvent((byte)SplashCars.EventCode.RequestLobbyID, null, true, options);
	}

	public void RemoveFromLobby(int photonID)
	{
		// Frees every seat that the ID holds.
		for (int i = 0; i < seatOwners.Length; i++)
		{
			if (seatOwners[i] == photonID)
				seatOwners[i] = 0;
		}
		UpdateLobbyPlayerGraphics();
	}

	public void UpdateLobbyPlayerGraphics()
	{
		for (int i = 0; i < seats.Length; i++)
		{
			PhotonPlayer player = PlayerInSeat(i);
			// An empty seat shows no name and no car.
			seats[i].nickname.text = player == null ? string.Empty : player.name;
			seats[i].car.enabled = player != null && player.customProperties.ContainsKey(PlayerProperties.Car);
			if (seats[i].car.enabled)
			{
				CarSettings car = Singleton<GameSettings>.Instance.CarPreferences.carSettings[(int)player.customProperties[PlayerProperties.Car]];
				int skin = (int)player.customProperties[PlayerProperties.Skin];
				// Skin -1 shows the car's own sprite; any other value shows that skin's sprite.
				seats[i].car.sprite = skin == -1 ? car.uiSprite : car.skinSettings[skin].uiSprite;
			}
		}
	}

	public void SelectFocusOnScreen()
	{
		if (seated)
			Singleton<MultiplayerPowerUpManager>.Instance.SelectFocusOnScreen();
		if (Controller.selectedGameObject == null && uiMainBar != null)
			Controller.selectedGameObject = uiMainBar.buttonBack;
	}

	public void DebugEnablePUBuy()
	{
		uiMainBar.UpdateCoins(true, true);
		Singleton<MultiplayerPowerUpManager>.Instance.RecalculatePrices();
	}

	/// <summary>
	/// Raised by the master when the match starts: each group a team bought from (room properties
	/// team1Group, team2Group: one bit a group) with places for its power-ups.
	/// </summary>
	public static void RequestGeneratePowerups()
	{
		int[] groups = { (int)PhotonNetwork.room.customProperties["team1Group"], (int)PhotonNetwork.room.customProperties["team2Group"] };
		// Loops while either mask still has a set bit at or above the group: masks 0b101 and 0b010
		// visit groups 0, 1 and 2.
		for (int group = 0; ((groups[0] | groups[1]) >> group) != 0; group++)
		{
			Hashtable data = new Hashtable();
			for (int team = 1; team <= 2; team++)
			{
				if ((groups[team - 1] & (1 << group)) != 0)
				{
					data.Add("team" + team + "Group", group);
					// Two positions for each team that bought the group; a group that neither team
					// bought raises no event.
					data.Add("positions" + team, Singleton<CollectableManager>.Instance.GenerateCollectablePositions(2));
				}
			}
			if (data.Count == 0)
				continue;
			data.Add("reqID", Singleton<MultiplayerController>.Instance.ReqIDCounter);
			RaiseEventOptions options = new RaiseEventOptions();
			options.Receivers = ReceiverGroup.All;
			// One reliable event per group, sent to every player including the master.
			PhotonNetwork.RaiseEvent((byte)SplashCars.EventCode.RequestGeneratePowerups, data, true, options);
		}
	}

	private void EventHandler(byte eventCode, object content, int senderID)
	{
		Hashtable data = (Hashtable)content;
		if (eventCode == (byte)SplashCars.EventCode.RequestLobbyID && PhotonNetwork.isMasterClient)
		{
			// A player who already has a seat gets the same seat again, so a repeated request does
			// not take a second one.
			int seat = Array.IndexOf(seatOwners, senderID);
			for (int i = 0; seat < 0 && i < seatOrder.Length; i++)
			{
				// A seat is free only if no owner is recorded for it and no player claims it in
				// their properties.
				if (seatOwners[seatOrder[i]] == 0 && PlayerInSeat(seatOrder[i]) == null)
					seat = seatOrder[i];
			}
			// With all four seats taken, the request is dropped.
			if (seat < 0)
				return;
			seatOwners[seat] = senderID;

			Hashtable ht = new Hashtable();
			ht.Add("sID", senderID);
			ht.Add("lobbyID", seat);
			RaiseEventOptions options = new RaiseEventOptions();
			options.Receivers = ReceiverGroup.All;
			// Cached in the room so that players who join later replay the seat assignments.
			options.CachingOption = EventCaching.AddToRoomCache;
			PhotonNetwork.RaiseEvent(SeatEvent, ht, true, options);
		}
		else if (eventCode == SeatEvent && data != null && data.ContainsKey("lobbyID"))
		{
			int owner = (int)data["sID"];
			int seat = (int)data["lobbyID"];
			// Clears the owner's earlier seat before recording the new one, so a player never
			// holds two seats.
			RemoveFromLobby(owner);
			seatOwners[seat] = owner;
			if (owner == PhotonNetwork.player.ID)
				TakeSeat(seat);
		}
	}

	private void TakeSeat(int seat)
	{
		int team = seat < 2 ? 1 : 2;
		CarPreferences cars = Singleton<GameSettings>.Instance.CarPreferences;
		Hashtable props = new Hashtable();
		props.Add(PlayerProperties.Team, team);
		props.Add(PlayerProperties.LobbyID, seat);
		props.Add(PlayerProperties.Car, cars.selectedCarIndex);
		props.Add(PlayerProperties.Skin, cars.carSettings[cars.selectedCarIndex].selectedSkin);
		props.Add(PlayerProperties.PlayerID, WebAccount.LoginInfo.getInstance().GetPlayerID());
		// PlayerInSeat, AllPlayersSeated and UpdateLobbyPlayerGraphics read these properties on
		// every client.
		PhotonNetwork.player.SetCustomProperties(props);

		Singleton<MultiplayerData>.Instance.localTeam = team;
		seated = true;
		powerUpPanel.SetActive(true);
		Singleton<MultiplayerPowerUpManager>.Instance.RecalculatePrices();
	}

	private PhotonPlayer PlayerInSeat(int seat)
	{
		PhotonPlayer[] players = PhotonNetwork.playerList;
		for (int i = 0; i < players.Length; i++)
		{
			// Equals compares the boxed values, so an int property matches the int seat.
			if (Equals(players[i].customProperties[PlayerProperties.LobbyID], seat))
				return players[i];
		}
		return null;
	}

	private bool AllPlayersSeated()
	{
		PhotonPlayer[] players = PhotonNetwork.playerList;
		for (int i = 0; i < players.Length; i++)
		{
			if (!players[i].customProperties.ContainsKey(PlayerProperties.LobbyID))
				return false;
		}
		return true;
	}

	/// <summary>
	/// The power-up manager, the loading overlay and the match settings go on into the level;
	/// PhotonController.DisconnectAndDestroyMultiplayer removes them after it.
	/// </summary>
	private void StartMatch()
	{
		// Set first, so Update never starts the match twice.
		matchStarting = true;
		powerUpPanel.SetActive(false);
		if (PhotonNetwork.isMasterClient)
		{
			Hashtable props = new Hashtable();
			for (int team = 1; team <= 2; team++)
			{
				int groups = 0;
				// Bit n is set when the team has power-ups in group n: groups 0 and 2 give 0b101,
				// which is 5.
				for (int group = 0; group < Singleton<MultiplayerPowerUpManager>.Instance.powerUpGroups.Count; group++)
				{
					if (Singleton<MultiplayerPowerUpManager>.Instance.GetGroupPowerUps(group, team) != null)
						groups |= 1 << group;
				}
				props.Add("team" + team + "Group", groups);
				props.Add("power" + team, 1 + Singleton<MultiplayerPowerUpManager>.Instance.GetPowerUpsForTeam(team).Count);
			}
			PhotonNetwork.room.SetCustomProperties(props);
		}

		DontDestroyOnLoad(Singleton<MPLoading>.Instance.gameObject);
		DontDestroyOnLoad(Singleton<MultiplayerPowerUpManager>.Instance.gameObject);
		if (!MultiplayerSettings.IsNull)
			DontDestroyOnLoad(MultiplayerSettings.Instance.gameObject);
		Singleton<GameSettings>.Instance.LoadLevel(true);
	}
}
