/*
 * Owns the Photon connection for multiplayer. On Start it persists across scene loads, sets send
 * and resend limits, connects, and runs a coroutine that waits until the client is ready before
 * joining a random room. If no room is free, the random-join failure callback creates one, and
 * joining a room requests a lobby ID. Create, join and connection failures set flags on
 * MultiplayerData and tear everything down through DisconnectAndDestroyMultiplayer. The other
 * callbacks keep lobby, seat and power-up state in step when players leave, change properties or
 * the master client changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Manages the photon stuff
/// </summary>

public class PhotonController : Singleton<PhotonController>, IPunCallbacks
{
	[SerializeField]
	private Text debugPhotonInfoText;

	[SerializeField]
	private Text debugPhotonRoomInfo;

	[SerializeField]
	private Button debugButton;

	/// <summary>
	/// Shared generator for both RandomRange overloads; it must be assigned before either one is
	/// called.
	/// </summary>
	public static System.Random random;

	/// <summary>
	/// Copied from PhotonNetwork.ResentReliableCommands every frame so the resend count can be
	/// watched from outside.
	/// </summary>
	public int punResends;

	/// <summary>
	/// Scales NextDouble's [0,1) into [minimum, maximum): for 2 and 5, a draw of 0.5 gives 0.5 * 3
	/// + 2 = 3.5.
	/// </summary>
	public static float RandomRange(float minimum, float maximum)
	{
		return (float)(PhotonController.random.NextDouble() * (maximum - minimum) + minimum);
	}

	/// <summary>
	/// The upper bound is exclusive, as with System.Random.Next: RandomRange(0, 4) returns 0 to 3.
	/// </summary>
	public static int RandomRange(int minimum, int maximum)
	{
		return PhotonController.random.Next(minimum, maximum);
	}

	public void DebugButtonPressed()
	{
		SaveData data = GameSettings.Instance.data;
		int coins = (int)data.coins;
		// Adds a million coins through the SecuredInt casts, then calls the lobby's debug power-up
		// purchase hook.
		data.coins = (SecuredInt)(coins + 1000000);
		LobbyController.Instance.DebugEnablePUBuy();
	}

	private void Start()
	{
		DontDestroyOnLoad(gameObject);
		// Thirty sends and thirty serializations per second; ten unacknowledged resends of a
		// reliable command end the connection.
		PhotonNetwork.sendRate = 30;
		PhotonNetwork.sendRateOnSerialize = 30;
		PhotonNetwork.MaxResendsBeforeDisconnect = 10;
		// The string "5" is the game version, and only clients with the same version are matched
		// together.
		PhotonNetwork.ConnectUsingSettings(5.ToString());
		// Joining is deferred to the coroutine because JoinRandomRoom needs a connected and ready
		// client.
		StartCoroutine(this.IE_JoinRandomRoom());
	}

	private void Update()
	{
		if (this.debugPhotonInfoText != null)
		{
			this.debugPhotonInfoText.text = PhotonNetwork.connectionStateDetailed.ToString();
			if (PhotonNetwork.room == null)
			{
				// Room and player counts are shown only outside a room; inside one, this line is
				// cleared.
				this.debugPhotonRoomInfo.text = "Rooms: " + PhotonNetwork.countOfRooms.ToString() + " ... Players: " + PhotonNetwork.countOfPlayers.ToString();
			}
			else
			{
				this.debugPhotonRoomInfo.text = string.Empty;
			}
		}
		this.punResends = PhotonNetwork.ResentReliableCommands;
	}

	public void CreateRoom()
	{
		// Does nothing unless connected and not already in a room.
		if (PhotonNetwork.connected && PhotonNetwork.room == null)
		{
			RoomOptions roomOptions = new RoomOptions();
			roomOptions.isOpen = true;
			roomOptions.isVisible = true;
			roomOptions.maxPlayers = 4;
			// With cleanupCacheOnLeave, the server drops a leaving player's cached events and
			// instantiations.
			roomOptions.cleanupCacheOnLeave = true;
			ExitGames.Client.Photon.Hashtable roomProperties = new ExitGames.Client.Photon.Hashtable();
			// Initial room state is a random multiplayer level index, both team groups at 0 and
			// both team power values at 1.
			roomProperties.Add("lvl", MPLevelSelection.Instance.GetRandomMultiplayerLevelIndex());
			roomProperties.Add("team1Group", 0);
			roomProperties.Add("team2Group", 0);
			roomProperties.Add("power1", 1);
			roomProperties.Add("power2", 1);
			roomOptions.customRoomProperties = roomProperties;
			// A fresh GUID as the room name keeps names from colliding.
			PhotonNetwork.CreateRoom(Guid.NewGuid().ToString(), roomOptions, TypedLobby.Default);
		}
	}

	public IEnumerator IE_JoinRandomRoom()
	{
		WaitForSeconds wait = new WaitForSeconds(1f);
		// Polls once a second with one reused WaitForSeconds; if readiness never comes, the loop
		// runs until the object is destroyed.
		while (!PhotonNetwork.connectedAndReady)
		{
			yield return wait;
		}
		this.JoinRandomRoom();
		yield break;
	}

	public void JoinRandomRoom()
	{
		PhotonNetwork.JoinRandomRoom();
	}

	public void OnConnectedToPhoton()
	{
	}

	public void OnLeftRoom()
	{
	}

	public void OnMasterClientSwitched(PhotonPlayer newMasterClient)
	{
		// Any client that still lacks a LobbyID asks for one again after the master changes.
		if (!PhotonNetwork.player.customProperties.ContainsKey(PlayerProperties.LobbyID))
		{
			LobbyController.Instance.RequestLobbyID();
		}
		if (!MultiplayerController.IsNull && PhotonNetwork.isMasterClient)
		{
			// On the client that has just become master, the request ID counter jumps ahead by
			// 1000.
			MultiplayerController.Instance.reqIDCounter += 1000;
		}
	}

	public void OnPhotonCreateRoomFailed(object[] codeAndMsg)
	{
		// A failed create or join counts as a disconnect, and the flag is set before teardown.
		MultiplayerData.Instance.wasDisconnected = true;
		PhotonController.DisconnectAndDestroyMultiplayer(false);
	}

	public void OnPhotonJoinRoomFailed(object[] codeAndMsg)
	{
		MultiplayerData.Instance.wasDisconnected = true;
		PhotonController.DisconnectAndDestroyMultiplayer(false);
	}

	public void OnCreatedRoom()
	{
	}

	public void OnJoinedLobby()
	{
	}

	public void OnLeftLobby()
	{
	}

	public void OnFailedToConnectToPhoton(DisconnectCause cause)
	{
		MultiplayerData.Instance.cannotConnect = true;
		PhotonController.DisconnectAndDestroyMultiplayer(false);
		// These connection failures send the player to the multiplayer main screen rather than the
		// main menu.
		UiLoader.Instance.LoadMenu(UiManagerMenu.Screens.MpMain);
	}

	public void OnConnectionFail(DisconnectCause cause)
	{
		MultiplayerData.Instance.wasDisconnected = true;
		PhotonController.DisconnectAndDestroyMultiplayer(false);
		UiLoader.Instance.LoadMenu(UiManagerMenu.Screens.MpMain);
	}

	public void OnDisconnectedFromPhoton()
	{
	}

	public void OnPhotonInstantiate(PhotonMessageInfo info)
	{
	}

	public void OnReceivedRoomListUpdate()
	{
	}

	public void OnJoinedRoom()
	{
		LobbyController.Instance.RequestLobbyID();
	}

	public void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
	{
	}

	public void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
	{
		// Lobby and seat cleanup runs only while this client is in a room, and only the master
		// edits the room's event cache and power-up purchases.
		if (PhotonNetwork.room != null)
		{
			if (!LobbyController.IsNull)
			{
				LobbyController.Instance.RemoveFromLobby(otherPlayer.ID);
			}
			if (PhotonNetwork.isMasterClient)
			{
				ExitGames.Client.Photon.Hashtable seatFilter = new ExitGames.Client.Photon.Hashtable();
				seatFilter.Add("sID", otherPlayer.ID);
				RaiseEventOptions raiseEventOptions = new RaiseEventOptions();
				// With RemoveFromRoomCache, this clears cached seat events matching this
				// content, so later joiners stop receiving them.
				raiseEventOptions.CachingOption = (EventCaching.RemoveFromRoomCache);
				PhotonNetwork.RaiseEvent(LobbyController.SeatEvent, seatFilter, true, raiseEventOptions);
				// A leaving player who never set a Team property has bought nothing for a team.
				if (!LobbyController.IsNull && !MultiplayerPowerUpManager.IsNull && otherPlayer.customProperties[PlayerProperties.Team] != null)
				{
					MultiplayerPowerUpManager.Instance.RequestRemoveBoughtPuOfDisconnectedPlayer(otherPlayer.ID, (int)otherPlayer.customProperties[PlayerProperties.Team]);
				}
			}
		}
		if (!MultiplayerController.IsNull)
		{
			ExitGames.Client.Photon.Hashtable disconnectData = new ExitGames.Client.Photon.Hashtable();
			// Team and LobbyID are copied from the leaving player's properties, even when null,
			// and sent as a reliable event.
			disconnectData.Add("team", otherPlayer.customProperties[PlayerProperties.Team]);
			disconnectData.Add("lobbyID", otherPlayer.customProperties[PlayerProperties.LobbyID]);
			PhotonNetwork.RaiseEvent((byte)SplashCars.EventCode.PlayerDisconnected, disconnectData, true, new RaiseEventOptions());
		}
	}

	public void OnPhotonRandomJoinFailed(object[] codeAndMsg)
	{
		// A room is created here when no open room was found.
		this.CreateRoom();
	}

	public void OnConnectedToMaster()
	{
	}

	public void OnPhotonMaxCccuReached()
	{
		// Only records that the CCU limit was hit; no teardown happens here.
		MultiplayerData.Instance.maxCcuReached = true;
	}

	public void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
	{
	}

	public void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
	{
		// PUN passes the player first and the changed properties second; only Team or Car changes
		// redraw the lobby.
		PhotonPlayer photonPlayer = playerAndUpdatedProps[0] as PhotonPlayer;
		ExitGames.Client.Photon.Hashtable changedProps = playerAndUpdatedProps[1] as ExitGames.Client.Photon.Hashtable;
		if (!LobbyController.IsNull && (changedProps.ContainsKey(PlayerProperties.Team) || changedProps.ContainsKey(PlayerProperties.Car)))
		{
			LobbyController.Instance.UpdateLobbyPlayerGraphics();
		}
	}

	public void OnUpdatedFriendList()
	{
	}

	public void OnCustomAuthenticationFailed(string debugMessage)
	{
	}

	public void OnCustomAuthenticationResponse(Dictionary<string, object> data)
	{
	}

	public void OnWebRpcResponse(OperationResponse response)
	{
	}

	public void OnOwnershipRequest(object[] viewAndPlayer)
	{
	}

	public void OnLobbyStatisticsUpdate()
	{
	}

	public static void DisconnectAndDestroyMultiplayer(bool goToMenu = false)
	{
		// Resets game state, disconnects, then destroys the multiplayer objects by name, including
		// this controller's own; Find sees only active objects, and Destroy takes effect at the
		// end of the frame.
		GameStateManager.ResetStatesToDefault();
		PhotonNetwork.Disconnect();
		UnityEngine.Object.Destroy(GameObject.Find("PhotonController"));
		UnityEngine.Object.Destroy(GameObject.Find("MultiplayerController"));
		UnityEngine.Object.Destroy(GameObject.Find("MultiplayerSettings"));
		UnityEngine.Object.Destroy(GameObject.Find("MPLoading"));
		UnityEngine.Object.Destroy(GameObject.Find("MultiplayerPowerUpManager"));
		if (goToMenu)
		{
			UiLoader.Instance.LoadMenu(UiManagerMenu.Screens.MainMenu);
		}
	}

	public static void ClearPlayerCustomProperties(PhotonPlayer player = null)
	{
		if (player == null)
		{
			player = PhotonNetwork.player;
		}
		ExitGames.Client.Photon.Hashtable customProperties = player.customProperties;
		// The keys are copied first because the loop writes into the same Hashtable.
		List<object> keys = new List<object>(customProperties.Keys);
		foreach (object key in keys)
		{
			customProperties[key] = null;
		}
		// Sending each key with a null value makes Photon delete that property.
		player.SetCustomProperties(customProperties, null, false);
	}
}
