/*
 * Runs one networked match on top of Photon events and player custom properties. Before the start,
 * the master client polls every player's InitDone and PlayerReady properties in Update. It then
 * broadcasts an init request carrying a random seed, followed by a start request carrying the
 * server time. Every client handles these in EventHandler: it spawns its car, counts down against
 * the shared timestamp, then activates all cars. During play, each client broadcasts its painted
 * percent, and the master combines team shares, schedules collectables and detects when all
 * players are out of fuel. Ending runs StopGame, a camera zoom-out, trophy scoring in QuitGame and
 * a return to the menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;


public class MultiplayerController : Singleton<MultiplayerController>, IGameController
{
	/// <summary>
	/// Countdown length in seconds, measured from the timestamp in the master's start request, so a
	/// client that receives it late starts with less time left.
	/// </summary>
	private float countdownTime = 3.5f;
	/// <summary>
	/// Seconds shown in the early-end countdown that starts once every player reports being out of
	/// fuel.
	/// </summary>
	private const int endGameEarlyTime = 5;

	private GameObject myGameObject;

	/// <summary>
	/// Keeps an audio listener in the scene from Awake until the spawned car sets up its own in
	/// SpawnLocalPlayer.
	/// </summary>
	private AudioListener tmpAudioListener;

	/// <summary>
	/// Set when the master sends the init request, so Update sends it only once.
	/// </summary>
	private bool guiInitSent;
	/// <summary>
	/// Set when this client publishes its InitDone property, so the property is written only once.
	/// </summary>
	private bool GUIInitDone;
	private bool playerReady;
	private bool startGameSent;
	private bool snapped;

	private bool waitingForPlayers = true;
	private float countdownTimer;
	/// <summary>
	/// Four slots: 0 and 1 hold team 1, 2 and 3 hold team 2, as filled by SetPlayerInfo;
	/// mpData.players is written with the same indices.
	/// </summary>
	private PlayerInfo[] playersInfo = new PlayerInfo[4];
	private float[] playerPercents = new float[4];
	/// <summary>
	/// Seconds left in the match. It is reset in InitGame, counted down in UpdateGameTimer and also
	/// scales the revive prices.
	/// </summary>
	private float gameTimer;

	[HideInInspector]
	public bool GUIInitialized;

	private Car localCar;

	/// <summary>
	/// myLobbyID comes from the player's lobbyID property and picks the spawn tag; myTeamID is
	/// learned in SetPlayerInfo when the local car is matched.
	/// </summary>
	private int myLobbyID, myTeamID;
	/// <summary>
	/// Frame counters that throttle the percent broadcasts.
	/// </summary>
	private int sendPercentCounter;
	private int sendTotalPercentCounter;
	private int coinsCollected = 0, blueprintsCollected = 0;
	private MultiplayerData mpData;
	private LevelSettings level;

	public int reqIDCounter;

	/// <summary>
	/// History of request IDs already handled, capped at 200 entries by RegisterRequestID.
	/// </summary>
	private List<int> registeredRequestIDs = new List<int>();

	/* Struct PlayerInfo
	 * @param team 	its team id
	 * @param lobbdyID	its lobby id of the player
	 * @param percent	its percentages of painted road
	 */
	public struct PlayerInfo
	{	
		public int team;
		public int lobbyID;
		/// <summary>
		/// Last painted percent reported for this player; SetPlayerInfo starts it at 50.
		/// </summary>
		public float percent;
		public Car carScript;
		/// <summary>
		/// Photon player ID of the owner of this car.
		/// </summary>
		public int photonID;
		public bool disconnected;
	}


	public Car LocalCar
	{
		get { return localCar; }
	}

	/// <summary>
	/// Team shares last broadcast by the master; ReceiveTotalPercentCompleted also copies them into
	/// mpData.
	/// </summary>
	public float Team1Percent{get;private set;}
	public float Team2Percent{get;private set;}

	public int CoinsCollected
	{
		get { return coinsCollected; }
	}

	public int BlueprintsCollected
	{
		get { return blueprintsCollected; }
	}


	/// <summary>
	/// Each read increments the counter, so reading the property has a side effect. Adding player
	/// ID × 100000 keeps IDs from different senders apart while a client issues fewer than 100000
	/// requests. For example, player 3's fifth request, with counter 4, yields 300004.
	/// </summary>
	public int ReqIDCounter
	{
		get { return (reqIDCounter++) + PhotonNetwork.player.ID * 100000; }
	}

	/// <summary>
	/// Subscribes EventHandler before any request can arrive; OnDestroy removes it again. The
	/// server timestamp is fetched because the countdown compares against PhotonNetwork.time.
	/// </summary>
	void Awake()
	{
		myGameObject = gameObject;

		mpData = MultiplayerData.Instance;

		PhotonNetwork.FetchServerTimestamp();


		GameStateManager.gamePaused = false;

		EventBuffer.OnEventCall += EventHandler;

		level = MultiplayerSettings.Instance.levelSettings;

		CreateTmpAudioListener();
	}



	void Start()
	{
		// Clears the UI layer bit and sets the Nicknames layer bit in the main camera's culling
		// mask.
		Camera.main.cullingMask &= ~(1 << LayerMask.NameToLayer("UI"));
		Camera.main.cullingMask |= 1 << LayerMask.NameToLayer("Nicknames");
		if(OverscanManager.Instance.isEnabled){
			OverscanCamera overscanCamera = Camera.main.gameObject.AddComponent<OverscanCamera>();
			overscanCamera.SetCamera(overscanCamera.GetComponent<Camera>());
			overscanCamera.Refresh();
		}
	}


	void OnDestroy()
	{
		EventBuffer.OnEventCall -= EventHandler;
	}


	/// <summary>
	/// Unity passes true when the app is paused and false when it resumes. On pause, the client
	/// submits the disconnection penalty and tells the others which team lost a player. On resume,
	/// it leaves the match entirely.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		if (!pause)
		{
			PhotonController.DisconnectAndDestroyMultiplayer(true);
		}
		else
		{
			mpData.SendScore(
				MultiplayerSettings.PENALTY_FOR_DISCONNECTION,
				GameSettings.Instance.CarPreferences.selectedCarIndex,
				GameSettings.Instance.CarPreferences.carSettings[GameSettings.Instance.CarPreferences.selectedCarIndex].selectedSkin);

			Hashtable data = new Hashtable();
			data.Add("team", PhotonNetwork.player.customProperties[PlayerProperties.Team]);
			// Default RaiseEventOptions target the other players only, so the sender does not flag
			// its own teammate as quitting.
			PhotonNetwork.RaiseEvent((byte)SplashCars.EventCode.TeammateQuit, data, true, new RaiseEventOptions());
		}
	}

	/// <summary>
	/// Dispatches incoming events by code. Init, start and spawn requests carry a reqID and are
	/// dropped when already registered, so a repeated delivery cannot restart the countdown or
	/// spawn items twice. Percent updates, disconnect notices and end-game events are not checked
	/// this way.
	/// </summary>
	private void EventHandler(byte eventCode, object content, int senderID)
	{
		Hashtable data = (Hashtable)content;
		switch (eventCode)
		{
		case (byte)SplashCars.EventCode.RequestInitGame:
			{
				int reqID = (int)data["reqID"];
				if (Singleton<MultiplayerController>.Instance.IsRequestIDRegistered(reqID))
					return;
				Singleton<MultiplayerController>.Instance.RegisterRequestID(reqID);

				InitGame(data);
			}
			break;

		case (byte)SplashCars.EventCode.RequestPercentCompleted:
			ReceivePercentCompleted((Hashtable)content);
			break;

		case (byte)SplashCars.EventCode.RequestTotalPercentCompleted:
			ReceiveTotalPercentCompleted((Hashtable)content);
			break;

		case (byte)SplashCars.EventCode.RequestStartGame:
			{
				int reqID = (int)data["reqID"];
				if (Singleton<MultiplayerController>.Instance.IsRequestIDRegistered(reqID))
					return;
				Singleton<MultiplayerController>.Instance.RegisterRequestID(reqID);

				// The master's timestamp is passed on so that the countdown can subtract the
				// delivery delay.
				StartCoroutine(IE_StartCountdown((double)data["time"]));
			}
			break;

		case (byte)SplashCars.EventCode.RequestGeneratePowerups:
			{
				int reqID = (int)data["reqID"];
				if (Singleton<MultiplayerController>.Instance.IsRequestIDRegistered(reqID))
					return;
				Singleton<MultiplayerController>.Instance.RegisterRequestID(reqID);

				// Each team's powerup group is optional; a team is only handled when its key is
				// present.
				if (data.ContainsKey("team1Group"))
				{
					Singleton<CollectableManager>.Instance.GeneratePowerUpsForTeam(1,
						(int)data["team1Group"],
						(Vector2[])data["positions1"]);
				}

				if (data.ContainsKey("team2Group"))
				{
					Singleton<CollectableManager>.Instance.GeneratePowerUpsForTeam(2,
						(int)data["team2Group"],
						(Vector2[])data["positions2"]);
				}
			}
			break;

		case (byte)SplashCars.EventCode.RequestGenerateCoins:
			{
				int reqID = (int)data["reqID"];
				if (Singleton<MultiplayerController>.Instance.IsRequestIDRegistered(reqID))
					return;
				Singleton<MultiplayerController>.Instance.RegisterRequestID(reqID);

				Singleton<CollectableManager>.Instance.GenerateMP(Collectables.coin, (Vector2[])data["positions"]);
			}
			break;

		case (byte)SplashCars.EventCode.RequestGenerateFuels:
		{
				int reqID = (int)data["reqID"];
				if (Singleton<MultiplayerController>.Instance.IsRequestIDRegistered(reqID))
					return;
				Singleton<MultiplayerController>.Instance.RegisterRequestID(reqID);

				Singleton<CollectableManager>.Instance.GenerateMP(Collectables.fuel, (Vector2[])data["positions"]);
			}
			break;

		case (byte)SplashCars.EventCode.RequestGenerateBlueprints:
		{
				int reqID = (int)data["reqID"];
				if (Singleton<MultiplayerController>.Instance.IsRequestIDRegistered(reqID))
					return;
				Singleton<MultiplayerController>.Instance.RegisterRequestID(reqID);

				Singleton<CollectableManager>.Instance.GenerateMP(Collectables.blueprint, (Vector2[])data["positions"]);
			}
			break;

		case (byte)SplashCars.EventCode.TeammateQuit:
			int team = (int)data["team"];
			if(team == (int)PhotonNetwork.player.customProperties[PlayerProperties.Team]){
				MultiplayerData.Instance.teammateQuit = true;
				MPGameGui.Instance.uiRevivePanel.HideOnFriendDisconnect();
			}
			break;

		case (byte)SplashCars.EventCode.PlayerDisconnected:
			int disconnectedTeam = (int)data["team"];
			int disconnectedLobbyID = (int)data["lobbyID"];
			SetPlayerDisconnected(disconnectedTeam, disconnectedLobbyID);
			break;

		case (byte)SplashCars.EventCode.RequestEndGameEarly:
			// Non-master clients mirror the master's early-end state here, restarting their own
			// timer at endGameEarlyTime.
			endGameEarlyActive = (bool)data["enable"];
			endGameEarlyTimer = endGameEarlyTime;
			MPGameGui.Instance.CountdownText.enabled = endGameEarlyActive;
			break;

		case (byte)SplashCars.EventCode.RequestEndGame:
			// The true argument marks an early end, which keeps the time-up banner hidden.
			StopGame(true);
			break;
		}
	}

	/// <summary>
	/// Prepares the local client once the master's init arrives. It sets up the paint grid and
	/// colouring for the local team and seeds the shared random generator with the master's seed,
	/// so every client draws the same sequence from it. It then spawns the car and resets the timer
	/// text. Readiness is reported only after the loading screen fades out, and the master waits
	/// for that before sending the start request.
	/// </summary>
	private void InitGame(Hashtable data)
	{
		int team = (int)PhotonNetwork.player.customProperties["team"];
		MaskCamera.Instance.InitMPGrid(team);
		
		CheckObjectsColorize(team);
		
		myLobbyID = (int)PhotonNetwork.player.customProperties["lobbyID"];
		PhotonController.random = new System.Random((int)data["seed"]);

		SpawnLocalPlayer();

		gameTimer = MultiplayerSettings.Instance.gameTime;
		MPGameGui.Instance.ActualizeGameTimerText((int)gameTimer);
		MPGameGui.Instance.CountdownText.fontSize = 50;
		MPGameGui.Instance.CountdownText.text = I2.Loc.ScriptLocalization.Get("WAITING FOR OTHER PLAYERS");
		// SetLocalPlayerReady runs from the fade-out callback, so the PlayerReady property is not
		// set while loading is still visible.
		MPLoading.Instance.onFadeOut += () => {
			SetLocalPlayerReady();
		};

		MPLoading.Instance.FadeOut();
	}

	/// <summary>
	/// Team 1 colourises objects with x &gt; 0, and team 2 colourises those with x ≤ 0. Example:
	/// for team 1, an object at x = 4 gives objInLeft true, which matches colorizeRight true, so it
	/// is colourised. For team 2, an object at x = -3 gives false, which matches false, so it is
	/// colourised as well.
	/// </summary>
	private void CheckObjectsColorize(int team)
	{
		ColorizeObject[] allColObjs = FindObjectsOfType<ColorizeObject>();
		
		bool colorizeRight = team == 1;
		
		for (int i = 0; i < allColObjs.Length; i++) {
			bool objInLeft = allColObjs[i].cachedTransform.position.x > 0;
			if(objInLeft == colorizeRight){
				allColObjs[i].Colorize();
			}
		}
	}

	/// <summary>
	/// Marks the first slot matching both team and lobby ID in the local and shared arrays. If the
	/// player was on the local team, the client reacts the same way as to TeammateQuit.
	/// </summary>
	private void SetPlayerDisconnected(int team, int lobbyID)
	{
		for (int i = 0; i < playersInfo.Length; i++) {
			if(playersInfo[i].team == team &&
				playersInfo[i].lobbyID == lobbyID){
				playersInfo[i].disconnected = true;
				mpData.players[i].disconnected = true;
				break;
			}
		}

		if(team == (int)PhotonNetwork.player.customProperties[PlayerProperties.Team]){
			MultiplayerData.Instance.teammateQuit = true;
			MPGameGui.Instance.uiRevivePanel.HideOnFriendDisconnect();
		}
	}

	private void SetLocalPlayerReady()
	{
		playerReady = true;

		Hashtable data = new Hashtable();
		data.Add(PlayerProperties.PlayerReady, true);
		PhotonNetwork.player.SetCustomProperties(data);
	}

	private void SetGuiInitDone()
	{
		GUIInitDone = true;

		Hashtable data = new Hashtable();
		data.Add(PlayerProperties.InitDone, true);
		PhotonNetwork.player.SetCustomProperties(data);
	}

	/// <summary>
	/// True only when every player in the room has the PlayerReady key; the stored value is not
	/// read. The same rule applies to InitDone in AllPlayersGUIInitDone.
	/// </summary>
	private bool AllPlayersReady()
	{
		bool allReady = true;
		for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
		{
			PhotonPlayer player = PhotonNetwork.playerList[i];
			if (!player.customProperties.ContainsKey(PlayerProperties.PlayerReady))
				allReady = false;
		}
		return allReady;
	}

	private bool AllPlayersGUIInitDone()
	{
		bool allDone = true;
		for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
		{
			PhotonPlayer player = PhotonNetwork.playerList[i];
			if (!player.customProperties.ContainsKey(PlayerProperties.InitDone))
				allDone = false;
		}
		return allDone;
	}

	/// <summary>
	/// Appends the ID and drops the oldest entry once there are more than 200, so an ID older than
	/// the last 200 would be accepted again.
	/// </summary>
	public void RegisterRequestID(int reqID)
	{
		registeredRequestIDs.Add(reqID);
		if(registeredRequestIDs.Count > 200)
			registeredRequestIDs.RemoveAt(0);
	}

	public bool IsRequestIDRegistered(int reqID)
	{
		for (int i = 0; i < registeredRequestIDs.Count; i++)
		{
			if (reqID == registeredRequestIDs[i])
				return true;
		}
		return false;
	}

	/// <summary>
	/// Spawns the local car at the point tagged "MPSpawn" plus the lobby ID; lobby ID 2, for
	/// example, uses "MPSpawn2". The car is placed 0.1 above the ground at the point's x and z and
	/// keeps only its yaw. The lobby ID goes into the instantiation data, so every client's
	/// SetPlayerInfo can read it from the car's PhotonView.
	/// </summary>
	private void SpawnLocalPlayer()
	{
		int carIndex = GameSettings.Instance.CarPreferences.selectedCarIndex;
		string carResourceName = GameSettings.Instance.CarPreferences.carSettings[carIndex].resourceName;

		object[] instanceData = new object[1];
		instanceData[0] = myLobbyID;
		
		GameObject spawnPoint = GameObject.FindGameObjectWithTag("MPSpawn" + myLobbyID);
		
		Vector3 spawnPos = Vector3.zero;
		Quaternion spawnRot = Quaternion.identity;
		spawnPos = new Vector3(spawnPoint.transform.position.x, 0.1f, spawnPoint.transform.position.z);
		spawnRot = Quaternion.AngleAxis(spawnPoint.transform.rotation.eulerAngles.y, Vector3.up);
		
		GameObject localPlayer = (GameObject)PhotonNetwork.Instantiate(carResourceName,
		                                                               spawnPos,
		                                                               spawnRot,
		                                                               0,instanceData);

		localCar = localPlayer.GetComponent<Car>();
		localCar.isLocal = true;

		// The main camera's CarCamera is bound to the local car before the start so that it can
		// position itself during the countdown.
		localCar.CarCamera = Camera.main.gameObject.GetComponent<CarCamera>();
		localCar.CarCamera.carTarget = localCar.MyTransform;
		localCar.CarCamera.InitCameraPosition();


		localCar.InitializeAudioListeners();
		// The temporary listener is removed only after the car's listeners are initialised, so the
		// scene is not left without one.
		RemoveTmpAudioListener();
	}
	

	private void CreateTmpAudioListener()
	{
		tmpAudioListener = myGameObject.AddComponent<AudioListener>();
	}

	private void RemoveTmpAudioListener()
	{
		DestroyImmediate(tmpAudioListener);
	}



	/// <summary>
	/// Before the start, only the master checks the two gates, and the sent flags make each request
	/// go out once. Init waits for every player's InitDone as well as this master's own
	/// GUIInitialized. The start request waits for every player's PlayerReady.
	/// </summary>
	void Update()
	{
		if (!GameStateManager.gameStarted)
		{
			if (PhotonNetwork.isMasterClient)
			{
				if (AllPlayersGUIInitDone() && !guiInitSent && GUIInitialized)
				{
					RequestInitGame();
				}
				
				if (AllPlayersReady() && !startGameSent)
				{
					RequestStartGame();
				} 
			}
		}

		// Every client, the master included, publishes InitDone once its GUI reports initialised;
		// the master's gate above depends on this.
		if (GUIInitialized && !GUIInitDone)
		{
			SetGuiInitDone();
		}

		if(GameStateManager.gameStarted)
		{
            InputManager.TouchController(localCar);

            if (Controller.Instance.IsEnabled)
            {
                InputManager.PadController(localCar);
            }
            
			// Each client reports its own paint; the master also aggregates team shares, schedules
			// collectables and watches fuel.
			SendPercentCompleted();
			if (PhotonNetwork.isMasterClient)
			{
				SendTotalPercentCompleted();
				CheckGenerateCollectables();
				CheckAllPlayersOutOfFuel();
			}
			
			UpdateGameTimer();


			if(endGameEarlyActive)
				UpdateEndGameEarly();

		}

	}


	private int outOfFuelCheckCounter = 0;
	private bool endGameEarlyActive = false;
	private float endGameEarlyTimer;
	/// <summary>
	/// The scan runs once every 17 calls: the counter climbs from 0 to 16, and the scan on the 17th
	/// call resets it. A player without the OutOfFuel property counts as still having fuel. State
	/// is broadcast only when it changes, so turning early end on or off sends one event each.
	/// </summary>
	void CheckAllPlayersOutOfFuel()
	{
		if(outOfFuelCheckCounter > 15){
			outOfFuelCheckCounter = 0;

			bool everyoneSlowingDown = true;
			for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
			{
				if (PhotonNetwork.playerList[i].customProperties.ContainsKey(PlayerProperties.OutOfFuel))
				{
					if(!(bool)PhotonNetwork.playerList[i].customProperties[PlayerProperties.OutOfFuel]){
						everyoneSlowingDown = false;
					}
				}
				else{
					everyoneSlowingDown = false;
				}
			}
		
			if(everyoneSlowingDown && !endGameEarlyActive)
			{
			
				endGameEarlyActive = true;
				endGameEarlyTimer = endGameEarlyTime;
				MPGameGui.Instance.CountdownText.enabled = true;
				// The master has already updated its own state above, because default options send
				// only to the other players.
				RequestEndGameEarly(true);
			}
			else if(!everyoneSlowingDown && endGameEarlyActive)
			{
				endGameEarlyActive = false;
				MPGameGui.Instance.CountdownText.enabled = false;
				RequestEndGameEarly(false);
			}
		}
		else{
			outOfFuelCheckCounter++;
		}
	}

	void RequestEndGameEarly(bool enable)
	{
		Hashtable data = new Hashtable();
		data.Add("enable", enable);
		PhotonNetwork.RaiseEvent((byte)SplashCars.EventCode.RequestEndGameEarly, data, true, new RaiseEventOptions());
	}


	private bool alreadyStoppingGame;
	/// <summary>
	/// Counts the early-end timer down and shows it with one decimal. At zero, the master sends
	/// RequestEndGame to all players including itself, so StopGame runs through EventHandler on
	/// every client. Disabling the text right after the send stops the master from sending again on
	/// later frames, since the enabled check gates the send.
	/// </summary>
	void UpdateEndGameEarly()
	{
		if(alreadyStoppingGame)
			MPGameGui.Instance.CountdownText.enabled = false;

		if(endGameEarlyActive){
			endGameEarlyTimer -= Time.deltaTime;
			MPGameGui.Instance.CountdownText.fontSize = 90;
			MPGameGui.Instance.CountdownText.text = string.Format(I2.Loc.ScriptLocalization.Get("GAME ENDS IN"), endGameEarlyTimer.ToString("0.0"));
			if(endGameEarlyTimer <= 0){

				if(PhotonNetwork.isMasterClient && MPGameGui.Instance.CountdownText.enabled){
					RaiseEventOptions option = new RaiseEventOptions();
					option.Receivers = ReceiverGroup.All;
					PhotonNetwork.RaiseEvent((byte)SplashCars.EventCode.RequestEndGame, null, true, option);
				}
				MPGameGui.Instance.CountdownText.enabled = false;
			}
		}
	}

	/// <summary>
	/// Master-only spawn schedule. For coins, the interval is gameTime / (coinsCount + 1), and a
	/// batch is allowed once gameTimer falls below gameTime − interval × generated. Example:
	/// gameTime 120 and coinsCount 5 give an interval of 20. The first batch goes out at once, but
	/// after two coins the next waits until gameTimer drops below 80.
	/// </summary>
	void CheckGenerateCollectables()
	{
		int time = (int)MultiplayerSettings.Instance.gameTime / (level.coinsCount + 1);
		if (Singleton<CollectableManager>.Instance.generatedCoinCount < level.coinsCount
			&& gameTimer < MultiplayerSettings.Instance.gameTime - time * Singleton<CollectableManager>.Instance.generatedCoinCount)
		{
			// The integer Random.Range excludes its maximum, so this yields 1 or 2, which is then
			// clamped to the number of coins still allowed.
			int generationCount = Random.Range(1 , 3);
			generationCount = Mathf.Clamp(generationCount,0, level.coinsCount - Singleton<CollectableManager>.Instance.generatedCoinCount);

			Vector2[] positions = Singleton<CollectableManager>.Instance.GenerateCollectablePositions(generationCount);

			if (positions.Length > 0)
			{
				// Counts advance by the positions actually returned, which may be fewer than
				// requested.
				Singleton<CollectableManager>.Instance.generatedCoinCount += positions.Length;
				RequestGenerateCollectables(Collectables.coin, positions);
			}
		}

		time = (int)MultiplayerSettings.Instance.gameTime / (level.fuelCanistersCount + 1);
		if (Singleton<CollectableManager>.Instance.generatedFuelCount < level.fuelCanistersCount
			&& gameTimer < MultiplayerSettings.Instance.gameTime - time * Singleton<CollectableManager>.Instance.generatedFuelCount)
		{
			int generationCount = Random.Range(1, 3);
			generationCount = Mathf.Clamp(generationCount, 0, level.fuelCanistersCount - Singleton<CollectableManager>.Instance.generatedFuelCount);
			
			Vector2[] positions = Singleton<CollectableManager>.Instance.GenerateCollectablePositions(generationCount);
			if (positions.Length > 0)
			{
				Singleton<CollectableManager>.Instance.generatedFuelCount += positions.Length;
				RequestGenerateCollectables(Collectables.fuel, positions);
			}
		}

		// At most two blueprints are spawned, with an interval of a third of the game. With
		// gameTime 120, the first spawns at once and the second once gameTimer drops below 80.
		time = (int)MultiplayerSettings.Instance.gameTime / 3;
		if (Singleton<CollectableManager>.Instance.generatedBlueprintCount < 2
			&& gameTimer < MultiplayerSettings.Instance.gameTime - time * Singleton<CollectableManager>.Instance.generatedBlueprintCount)
		{
			Vector2[] positions = Singleton<CollectableManager>.Instance.GenerateCollectablePositions(1);
			
			if (positions.Length > 0)
			{
				Singleton<CollectableManager>.Instance.generatedBlueprintCount += positions.Length;
				RequestGenerateCollectables(Collectables.blueprint, positions);
			}
		}
	}

	/// <summary>
	/// Sends to all players, so the master spawns its own items through EventHandler like everyone
	/// else. Coins are the default, and fuel and blueprints override the code.
	/// </summary>
	void RequestGenerateCollectables(Collectables type, Vector2[] positions)
	{
		RaiseEventOptions option = new RaiseEventOptions();
		option.Receivers = ReceiverGroup.All;
		Hashtable data = new Hashtable();
		data.Add("positions", positions);
		data.Add("reqID", Singleton<MultiplayerController>.Instance.ReqIDCounter);

		SplashCars.EventCode eventCode = SplashCars.EventCode.RequestGenerateCoins;
		switch(type){
		case Collectables.fuel:
			eventCode = SplashCars.EventCode.RequestGenerateFuels;
			break;

		case Collectables.blueprint:
			eventCode = SplashCars.EventCode.RequestGenerateBlueprints;
			break;
		}
		PhotonNetwork.RaiseEvent((byte)eventCode, data, true, option);
	}
	
	/// <summary>
	/// StopGame is called only on the frame where the timer crosses zero, because later frames skip
	/// the decrement. The display truncates to whole seconds.
	/// </summary>
	void UpdateGameTimer()
	{
		if (GameStateManager.gameStarted)
		{
			if (gameTimer > 0)
			{
				gameTimer -= Time.deltaTime;
				if (gameTimer <= 0)
				{
					StopGame();
				}
			}
			MPGameGui.Instance.ActualizeGameTimerText((int)gameTimer);
		}
	}

	private float lastPercentCompleted;

	/// <summary>
	/// The post-increment compares before adding, so a send is considered every 12th call. The
	/// event goes out only when the percent changed, is unreliable, and reaches all players,
	/// including this client's own slot.
	/// </summary>
	void SendPercentCompleted()
	{
		if(sendPercentCounter++ > 10){
			sendPercentCounter = 0;
			if(lastPercentCompleted != MaskCamera.Instance.PercentCompleted){
				lastPercentCompleted = MaskCamera.Instance.PercentCompleted;
				RaiseEventOptions options = new RaiseEventOptions();
				options.Receivers = ReceiverGroup.All;
				Hashtable data = new Hashtable();
				data.Add("percent", MaskCamera.Instance.PercentCompleted);
				data.Add("id", myLobbyID);
				PhotonNetwork.RaiseEvent((byte)SplashCars.EventCode.RequestPercentCompleted, data, false, options);
			}
		}
	}

	void ReceivePercentCompleted(Hashtable data)
	{
		SetPlayerPercent((int)data["id"], (float)data["percent"]);
	}


	private float lastTeam1Percent, lastTeam2Percent;

	/// <summary>
	/// Master-only. The check uses the same post-increment pattern, so it runs every 17th call, and
	/// both team shares go out unreliably when either one changes.
	/// </summary>
	void SendTotalPercentCompleted()
	{
		if(sendTotalPercentCounter++ > 15)
		{
			sendTotalPercentCounter = 0;
			float team1Percent = 0, team2Percent = 0;
			team1Percent = GetTeamPercent(1);
			team2Percent = GetTeamPercent(2);

			if(lastTeam1Percent != team1Percent || lastTeam2Percent != team2Percent)
			{
				lastTeam1Percent = team1Percent;
				lastTeam2Percent = team2Percent;
				RaiseEventOptions options = new RaiseEventOptions();
				options.Receivers = ReceiverGroup.All;
				Hashtable data = new Hashtable();
				data.Add("team1Percent", team1Percent);
				data.Add("team2Percent", team2Percent);
				PhotonNetwork.RaiseEvent((byte)SplashCars.EventCode.RequestTotalPercentCompleted, data, false, options);
			}
		}

	}

	void ReceiveTotalPercentCompleted(Hashtable data)
	{
		Team1Percent = (float)data["team1Percent"];
		Team2Percent =  (float)data["team2Percent"];

		mpData.Team1Percent = Team1Percent;
		mpData.Team2Percent = Team2Percent;
	}

	/// <summary>
	/// The seed is drawn from the whole int range and is used by every client to seed
	/// PhotonController.random in InitGame.
	/// </summary>
	void RequestInitGame()
	{
		guiInitSent = true;
		RaiseEventOptions option = new RaiseEventOptions();
		option.Receivers = ReceiverGroup.All;
		Hashtable data = new Hashtable();
		data.Add("seed", Random.Range(int.MinValue, int.MaxValue));
		data.Add("reqID", Singleton<MultiplayerController>.Instance.ReqIDCounter);
		PhotonNetwork.RaiseEvent((byte)SplashCars.EventCode.RequestInitGame, data, true, option);
	}

	/// <summary>
	/// PhotonNetwork.time is the synchronised server time, so each client's countdown in
	/// IE_StartCountdown can end at about the same moment.
	/// </summary>
	void RequestStartGame()
	{
		startGameSent = true;
		RaiseEventOptions option = new RaiseEventOptions();
		option.Receivers = ReceiverGroup.All;
		Hashtable data = new Hashtable();
		data.Add("time", PhotonNetwork.time);
		data.Add("reqID", Singleton<MultiplayerController>.Instance.ReqIDCounter);
		PhotonNetwork.RaiseEvent((byte)SplashCars.EventCode.RequestStartGame, data, true, option);
	}

	/// <summary>
	/// Runs on every client when the countdown ends. It activates every car in the scene and
	/// records each one into the local slots, then starts the local car moving. Only the master
	/// requests powerups. Cars on the other team stop updating the local grid.
	/// </summary>
	void StartGame()
	{
		Car[] cars = FindObjectsOfType<Car>();
		for (int i = 0; i < cars.Length; i++)
		{
			cars[i].Activate();
			PhotonView pv = cars[i].GetComponent<PhotonView>();
			SetPlayerInfo(pv, cars[i]);
		}
		localCar.Activate();
		localCar.Accelerate(1);
		localCar.CarCamera.zoomBackIn = true;
		GameStateManager.gameStarted = true;
		if (PhotonNetwork.isMasterClient)
			LobbyController.RequestGeneratePowerups();
		for (int i = 0; i < 4; i++)
		{
			if (playersInfo[i].team != myTeamID && playersInfo[i].carScript != null)
				playersInfo[i].carScript.SetGridUpdateState(false);
		}

		ColliderSendMessage[] cs = FindObjectsOfType<ColliderSendMessage>();
		if(cs != null)
		{
			for (int i = 0; i < cs.Length; i++)
			{
				cs[i].SetAlwaysOn(true); //This is so Another Client's Car fires this Collider automatically, no matter if it's in enemy team or not
				cs[i].SetAlternativeInfo("Decolorize", "EnemyTeamObjectCollider");
			}
		}

		MPGameGui.Instance.StartGame();
		if(GameSettings.Instance.data.isEveryplayEnabled && Everyplay.IsRecordingSupported() && BuildPreferences.Instance.everyplay){
			Everyplay.StartRecording();
		}
	}

	/// <summary>
	/// Matches a car to its owner by comparing the lobby ID in its instantiation data with each
	/// player's LobbyID property. A team 1 player takes slot 0 if it is empty, otherwise slot 1;
	/// team 2 uses slots 2 and 3. The loop stops after the first match. If the owner has no
	/// PlayerID property, the shared record keeps 1.
	/// </summary>
	void SetPlayerInfo(PhotonView pv, Car car)
	{
		int carTeamLobbyID = (int)pv.instantiationData[0];

		PhotonPlayer[] playerList = PhotonNetwork.playerList;
		for (int i = 0; i < playerList.Length; i++)
		{
			object teamID;
			object lobbyID;

			bool hasTeam = playerList[i].customProperties.TryGetValue(PlayerProperties.Team, out teamID);
			bool hasLobbyID = playerList[i].customProperties.TryGetValue(PlayerProperties.LobbyID, out lobbyID);

			if (hasTeam && hasLobbyID && carTeamLobbyID == (int)lobbyID)
			{
				// Only the local car's match sets myTeamID, which StartGame uses afterwards to
				// pick the enemy cars.
				if (carTeamLobbyID == myLobbyID)
					myTeamID = (int)teamID;

				if ((int)teamID == 1)
				{
					int index = playersInfo[0].carScript == null ? 0 : 1;

					playersInfo[index].lobbyID = carTeamLobbyID;
					playersInfo[index].team = 1;
					playersInfo[index].carScript = car;
					playersInfo[index].photonID = playerList[i].ID;
					playersInfo[index].percent = 50;

					mpData.players[index].lobbyID = carTeamLobbyID;
					mpData.players[index].team = 1;
					mpData.players[index].carIndex = (int)playerList[i].customProperties[PlayerProperties.Car];
					mpData.players[index].skinIndex = (int)playerList[i].customProperties[PlayerProperties.Skin];
					mpData.players[index].nickname = playerList[i].name;

					mpData.players[index].playerID = 1;
					if (playerList[i].customProperties.ContainsKey(PlayerProperties.PlayerID))
						mpData.players[index].playerID = (int)playerList[i].customProperties[PlayerProperties.PlayerID];
					break;
				}
				else
				{
					int index = playersInfo[2].carScript == null ? 2 : 3;

					playersInfo[index].lobbyID = carTeamLobbyID;
					playersInfo[index].team = 2;
					playersInfo[index].carScript = car;
					playersInfo[index].photonID = playerList[i].ID;
					playersInfo[index].percent = 50;


					mpData.players[index].lobbyID = carTeamLobbyID;
					mpData.players[index].team = 2;
					mpData.players[index].carIndex = (int)playerList[i].customProperties[PlayerProperties.Car];
					mpData.players[index].skinIndex = (int)playerList[i].customProperties[PlayerProperties.Skin];
					mpData.players[index].nickname = playerList[i].name;

					mpData.players[index].playerID = 1;
					if (playerList[i].customProperties.ContainsKey(PlayerProperties.PlayerID))
						mpData.players[index].playerID = (int)playerList[i].customProperties[PlayerProperties.PlayerID];
					break;
				}

			}
		}
	}

	PlayerInfo GetPlayerInfo(int id)
	{
		return playersInfo[id];
	}

	/// <summary>
	/// Returns two entries in slot order; a team with fewer matched slots leaves the remaining
	/// entries at default values.
	/// </summary>
	public PlayerInfo[] GetTeamPlayerInfo(int team)
	{
		PlayerInfo[] teamPlayers = new PlayerInfo[2];
		int teamIndex = 0;
		for (int i = 0; i < playersInfo.Length; i++)
		{
			if (playersInfo[i].team == team)
				teamPlayers[teamIndex++] = playersInfo[i];
		}
		return teamPlayers;
	}

	/// <summary>
	/// Updates the first slot whose lobbyID matches, in both the local and shared arrays.
	/// </summary>
	void SetPlayerPercent(int lobbyID, float percent)
	{
		for (int i = 0; i < 4; i++)
		{
			if (playersInfo[i].lobbyID == lobbyID)
			{
				playersInfo[i].percent = percent;
				MultiplayerData.Instance.players[i].percent = percent;
				break;
			}
		}
	}

	/// <summary>
	/// Sums the percent of team 1 slots and puts every other slot into team 2, then returns the
	/// requested team's rounded share of 100. Example: 90 + 50 = 140 against 30 + 30 = 60 gives a
	/// total of 200, so team 1 gets 70 and team 2 gets 30.
	/// </summary>
	float GetTeamPercent(int team)
	{
		float team1Percent = 0;
		float team2Percent = 0;

		for (int i = 0; i < this.playersInfo.Length; i++)
		{
			if (playersInfo[i].team == 1)
				team1Percent += playersInfo[i].percent;
			else
				team2Percent += playersInfo[i].percent;
		}

		float total = team1Percent + team2Percent;
		int team1PercentR = Mathf.RoundToInt(team1Percent / total * 100);
		int team2PercentR = Mathf.RoundToInt(team2Percent / total * 100);

		return team == 1 ? team1PercentR : team2PercentR;
	}


	void StartCountdown(double startAt)
	{

	}
	/// <summary>
	/// Starts from countdownTime minus the time since the master sent the request. A request
	/// received 0.4 s late starts at 3.1. It waits for the end of each frame, then hides the text
	/// and calls StartGame.
	/// </summary>
	IEnumerator IE_StartCountdown(double startAt)
	{
		double diff = PhotonNetwork.time - startAt;
		float time = countdownTime - (float)(diff);

		// Rounded time is compared against 2, then 1, then 0, so beeps sound roughly as time
		// passes below 2.5, 1.5 and 0.5, followed by the start sound when time reaches zero.
		int lastBeepSoundTime = 2;
		
		MPGameGui.Instance.CountdownText.fontSize = 120;

		WaitForEndOfFrame eof = new WaitForEndOfFrame();
		while (time > 0)
		{
			MPGameGui.Instance.CountdownText.text = time.ToString("#");
			time -= Time.deltaTime;
			
			if (time <= 0) //PLAY GO SOUND
				MusicManager.Instance.PlayOneShotSound(MusicManager.SoundType.MpGameStart);
			else if (Mathf.RoundToInt(time) == lastBeepSoundTime)
			{
				lastBeepSoundTime--;
				MusicManager.Instance.PlayOneShotSound(MusicManager.SoundType.Mp321Counting);
			}

			yield return eof;
		}

		MPGameGui.Instance.CountdownText.enabled = false;
		StartGame();
	}

	/// <summary>
	/// Interpolates linearly between the minimum price at time 0 and the maximum at full time, then
	/// truncates. Example: with a minimum of 10, a maximum of 50 and 60 of 120 seconds left, the
	/// price is (40 × 0.5) + 10 = 30. reviveFriendPrice uses the same formula with the friend
	/// prices.
	/// </summary>
	public int reviveYourPrice{
		get{
            float percent = gameTimer / MultiplayerSettings.Instance.gameTime;
            return (int)((MultiplayerSettings.Instance.reviveYourMaxPrice - MultiplayerSettings.Instance.reviveYourMinPrice) * percent) + MultiplayerSettings.Instance.reviveYourMinPrice;
		}
	}

	public int reviveFriendPrice{
		get{
			float percent = gameTimer / MultiplayerSettings.Instance.gameTime;
            return (int)((MultiplayerSettings.Instance.reviveFriendMaxPrice - MultiplayerSettings.Instance.reviveFriendMinPrice) * percent) + MultiplayerSettings.Instance.reviveFriendMinPrice;
		}
	}

	public void CollectCoin(int value)
	{
		// The bonus is applied as a multiplier and floored. If the value is 10 and the bonus
		// returned is 0.25, 10 + 2 = 12 coins are added.
		coinsCollected += value + Mathf.FloorToInt(value * GameSettings.Instance.GetCoinBonusPercentage());
		MusicManager.Instance.PlayOneShotSound(MusicManager.SoundType.ClaimCoin);
	}

	public void CollectFuel(float value)
	{
		localCar.AddFuel(value);
		MusicManager.Instance.PlayOneShotSound(MusicManager.SoundType.ClaimGas);
	}

	public void CollectBlueprint(float value)
	{
		blueprintsCollected += (int)value;
		MusicManager.Instance.PlayOneShotSound(MusicManager.SoundType.RewardStar2);
	}

	/// <summary>
	/// Only the first call while the car is still moving shows the revive panel and publishes
	/// OutOfFuel = true. Later calls only reassert slowingDown and stop the fuel warning.
	/// </summary>
	public void OutOfFuel()
	{
		if(!localCar.slowingDown){
			MPGameGui.Instance.uiRevivePanel.RequestShow(true);
			SetOutOfFuelProperty(true);
		}
		localCar.slowingDown = true;
		MPGameGui.Instance.StopFuelWarningCheck();
	}

	/// <summary>
	/// The master's CheckAllPlayersOutOfFuel reads this property to decide on an early end.
	/// </summary>
	public void SetOutOfFuelProperty(bool outOfFuel)
	{
		Hashtable data = new Hashtable();
		data.Add(PlayerProperties.OutOfFuel, outOfFuel);
		PhotonNetwork.player.SetCustomProperties(data);
	}

	/// <summary>
	/// The alreadyStoppingGame flag lets only the first caller through, whether that is the timer
	/// running out or a RequestEndGame event. Both revive panels are hidden, and the time-up banner
	/// appears only for a normal end.
	/// </summary>
	public void StopGame(bool earlyGameEnd = false)
	{
		if(alreadyStoppingGame)
			return;

		alreadyStoppingGame = true;

		localCar.slowingDown = true;
		MPGameGui.Instance.uiRevivePanel.Hide(true);
		MPGameGui.Instance.uiRevivePanel.Hide(false);
		MPGameGui.Instance.timeIsUpObject.SetActive(!earlyGameEnd);
		Singleton<RouteController>.Instance.SlowlyStopAllTraffic();

		

		// This runs once per StopGame call, so each agent's speed gets a single Lerp step toward
		// zero. With deltaTime 0.02 the factor is 0.04, and a speed of 10 becomes 9.6.
		var pathfindingCarFollowArray = Object.FindObjectsOfType<PathfindingCarFollow>();
		for (int i = 0; pathfindingCarFollowArray != null && i < pathfindingCarFollowArray.Length; i++)
		{
			if (pathfindingCarFollowArray[i] != null && pathfindingCarFollowArray[i].nmAgent != null)
				pathfindingCarFollowArray[i].nmAgent.speed = Mathf.Lerp(pathfindingCarFollowArray[i].nmAgent.speed, 0, Time.deltaTime * 2.0f);
		}

		//Special Case Slowdown in PATHFINDING for random roam cars (For those who do not cross traffic lights, but still need slow down)
		var pathfindingRandomRoamArray = Object.FindObjectsOfType<PathfindingRandomRoam>();
		for (int i = 0; pathfindingRandomRoamArray != null && i < pathfindingRandomRoamArray.Length; i++)
		{
			if (pathfindingRandomRoamArray[i] != null && pathfindingRandomRoamArray[i].nmAgent != null)
				pathfindingRandomRoamArray[i].nmAgent.speed = Mathf.Lerp(pathfindingRandomRoamArray[i].nmAgent.speed, 0, Time.deltaTime * 2.0f);
		}

		if (mpData.friendReviveCount > 0)
			GAController.Instance.logMPFixPlayerEvent(false, mpData.friendReviveCount);	//friend
		if (mpData.myReviveCount > 0)
			GAController.Instance.logMPFixPlayerEvent(true,  mpData.myReviveCount);		//own

		GAController.DeathEvent deathEvent = new GAController.DeathEvent();
		// The painted value is the local team's rounded share from GetTeamPercent.
		deathEvent.painted = (int)GetTeamPercent(mpData.localTeam);
		deathEvent.map_type = "Multiplayer";
		deathEvent.car_type = GameSettings.Instance.CarPreferences.carSettings[GameSettings.Instance.CarPreferences.selectedCarIndex].name;


		GAController.Instance.logDeathEvent(deathEvent);

		StartCoroutine(IE_ZoomOut());
	}

	/// <summary>
	/// Zooms the camera out and waits four seconds before scoring and leaving.
	/// </summary>
	IEnumerator IE_ZoomOut()
	{
		localCar.CarCamera.ZoomOutOnMultiplayerEnd();

		yield return new WaitForSeconds(4f);

		QuitGame();
	}

	/// <summary>
	/// Turns the final team share into trophies using the room's power1 and power2 properties.
	/// </summary>
	public void QuitGame()
	{
        mpData.coinsCollected = CoinsCollected;
        mpData.blueprintsCollected = BlueprintsCollected;

		if(GameSettings.Instance.data.isEveryplayEnabled && Everyplay.IsRecording()){
			Everyplay.StopRecording();
		}
		int team1Power = (int)PhotonNetwork.room.customProperties["power1"];
		int team2Power = (int)PhotonNetwork.room.customProperties["power2"];

		float power1 = team1Power;
		float power2 = team2Power;

		float winnerPowerShare = 0;
		float percentPainted = GetTeamPercent(mpData.localTeam);

		int team = (int)PhotonNetwork.player.customProperties[PlayerProperties.Team];

		// Because GetTeamPercent rounds, an exact 50 is possible, and that case changes no
		// trophies and sends no score.
		int percentR = (int)(percentPainted);
		int trophyCount = 0;
		int trophyMaxCount = 200;
		if(percentR > 50){

			// Winner: trophies are 200 × (1 − own power share), with a minimum of 1. Example: on
			// team 1 with powers 300 and 100, the share is 0.75, giving 50 trophies; the enemy is
			// shown −25.
			winnerPowerShare = team == 1 ? power1 / (power1 + power2) : power2 / (power1 + power2);
			
			trophyCount = (int)(trophyMaxCount * (1 - winnerPowerShare));
			trophyCount = trophyCount == 0 ? 1 : trophyCount;
			MultiplayerData.Instance.localTrophys = trophyCount;
			MultiplayerData.Instance.enemyTrophys = -(int)Mathf.Floor(trophyCount / 2f);

			mpData.SendScore(
				trophyCount,
				GameSettings.Instance.CarPreferences.selectedCarIndex,
				GameSettings.Instance.CarPreferences.carSettings[GameSettings.Instance.CarPreferences.selectedCarIndex].selectedSkin);
		}
		else if(percentR < 50){

			// Loser: the share is the winning team's power share. On team 1 with powers 300 and
			// 100, that share is 0.25, giving trophyCount 150 and a loss of 75. The loss drops to
			// 0 if a teammate quit.
			winnerPowerShare = team != 1 ? power1 / (power1 + power2) : power2 / (power1 + power2);
			
			trophyCount = (int)(trophyMaxCount * (1 - winnerPowerShare));
			trophyCount = trophyCount == 0 ? 1 : trophyCount;
			int trophyCountLoser = (int)Mathf.Floor(trophyCount / 2f);
			if(MultiplayerData.Instance.teammateQuit)
				trophyCountLoser = 0;
			MultiplayerData.Instance.localTrophys = -trophyCountLoser;
			MultiplayerData.Instance.enemyTrophys = trophyCount;

			mpData.SendScore(
				-trophyCountLoser,
				GameSettings.Instance.CarPreferences.selectedCarIndex,
				GameSettings.Instance.CarPreferences.carSettings[GameSettings.Instance.CarPreferences.selectedCarIndex].selectedSkin);
		}
		else{
			MultiplayerData.Instance.localTrophys = 0;
			MultiplayerData.Instance.enemyTrophys = 0;
		}

		StartCoroutine(SnapAndQuit());

		
	}
	
	/// <summary>
	/// Renders the result snapshot and waits one frame before resetting state, disconnecting and
	/// opening the after-match menu.
	/// </summary>
	IEnumerator SnapAndQuit()
	{
		MPGameGui.Instance.RenderSnapshot(0);
		yield return 0;

		GameStateManager.ResetStatesToDefault();
		PhotonController.DisconnectAndDestroyMultiplayer(false);


		UiLoader.Instance.LoadMenu(UiManagerMenu.Screens.MpAfter);
		
		yield break;
	}

	/// <summary>
	/// IGameController members for this mode: CarScript returns the same car as LocalCar, snapshots
	/// are off, and IsMultiplayer is true.
	/// </summary>
	public Car CarScript
    {
        get { return localCar; }
    }

    public bool SnapshotsEnabled
    {
        get { return false; }
    }

    public bool IsMultiplayer
    {
        get { return true; }
    }
}
