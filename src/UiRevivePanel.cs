/*
 * Runs the multiplayer revive panel that lets a team member pay coins to revive themselves or
 * their teammate. Requests travel as Photon events carrying the target player ID, the team and a
 * request ID. EventHandler drops request IDs already registered with MultiplayerController and
 * acts only when the team matches the local player's. Show and Hide toggle the two halves of the
 * panel through canReviveYou and canReviveFriend, and the object hides itself once both are false.
 * While it is showing, Update plays queued notifications, refreshes prices and affordability, and
 * maps controller buttons X and Y to the two buy actions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class UiRevivePanel : MonoBehaviour {
	[SerializeField]
	private CanvasGroup friendGroup;

	[SerializeField]
	private Button friendBuyButton;
	[SerializeField]
	private Text friendPriceText;
	[SerializeField]
	private Image friendCarImage;
	[SerializeField]
	private GameObject friendButtonContent;
	[SerializeField]
	private GameObject friendButtonControllerContent;

	[SerializeField]
	private CanvasGroup yourGroup;

	[SerializeField]
	private Button yourBuyButton;
	[SerializeField]
	private Text yourPriceText;
	[SerializeField]
	private Image yourCarImage;
	[SerializeField]
	private GameObject yourButtonContent;
	[SerializeField]
	private GameObject yourButtonControllerContent;

	[SerializeField]
	private Image notificationCarImage;
	[SerializeField]
	private Text notificationText;
	[SerializeField]
	private Animator notificationAnimatior;

	private int yourPrice;
	private int friendPrice;

	private bool canReviveYou;
	private bool canReviveFriend;

	private bool allowTouch;

	private bool isUpdatingData;

	/// <summary>
	/// Each queued bool is one pending notification and is true when the local player is the one to
	/// be revived.
	/// </summary>
	private Queue<bool> notificationQueue;
	private bool isShowingNotification;
	private float notificationTime;

	private bool initiated = false;

	/// <summary>
	/// Seconds left before controller button Y can buy a friend revive again; it is clamped to 0
	/// because Update tests for exactly 0.
	/// </summary>
	private float friendBuyDelay;

	public bool CanReviveYou{
		get{return this.canReviveYou;}
	}

	private void Init(){
		if(notificationQueue == null){
			notificationQueue = new Queue<bool>();
		}

		this.initiated = true;
	}

	/// <summary>
	/// Starts above 30 so the first updating frame refreshes prices at once. After that the
	/// post-increment test fires every 32 frames, as the counter goes from 0 to 31 and then resets.
	/// </summary>
	private int updateTimer = 31;
	void Update(){
		if (!isShowingNotification) {
			if(notificationQueue.Count>0){
				bool reviveLocalPlayer = notificationQueue.Dequeue();
				// A notification stays for 2.5 seconds; the next one is dequeued only after this
				// timer runs down.
				notificationTime = 2.5f;
				isShowingNotification = true;

				MultiplayerData data = Singleton<MultiplayerData>.Instance;

				// The first local-team entry in players is treated as the teammate and any later
				// one as the local player. For example, a revive for the friend shows the first
				// team entry's car with the buddy text.
				int teamCounter = 0;
				for (int i = 0; i < data.players.Length; i++) {
					if (data.players [i].team == data.localTeam) {
						teamCounter++;
						if (teamCounter ==1) {
							if (!reviveLocalPlayer) {
								this.SetCar (notificationCarImage, data.players [i].carIndex, data.players [i].skinIndex);
								this.notificationText.text = I2.Loc.ScriptLocalization.Get ("MP REVIVE YOUR BUDDY");
							}
						} else {
							if (reviveLocalPlayer) {
								this.SetCar (notificationCarImage, data.players [i].carIndex, data.players [i].skinIndex);
								this.notificationText.text = I2.Loc.ScriptLocalization.Get ("MP REVIVE YOU");
							}
						}
					}
				}
					
				this.notificationAnimatior.SetTrigger("Show");
			}
		} else {
			if(notificationTime > 0){
				notificationTime -= Time.deltaTime;
			}else{
				isShowingNotification = false;
			}
		}

		if(isUpdatingData){
			if(this.friendBuyDelay > 0){
				this.friendBuyDelay -= Time.deltaTime;
				if(this.friendBuyDelay <= 0){
					friendBuyDelay = 0;
				}
			}
			if(updateTimer++ > 30){
				updateTimer = 0;
				UpdateData ();
			}
		}

		if (Singleton<Controller>.Instance.IsEnabled) {
			if (this.canReviveYou && this.yourBuyButton.interactable) {
				if (Singleton<Controller>.Instance.pad.isPressed (ControllerButtons.BUTX)) {
					RequestExecuteButtonReviveYou();
				}
			}
			if (this.canReviveFriend && this.friendBuyButton.interactable) {
				if (Singleton<Controller>.Instance.pad.isPressed (ControllerButtons.BUTY)) {
					// A value of exactly 0 means the cooldown after the last friend purchase is
					// over.
					if(this.friendBuyDelay == 0){
						RequestExecuteButtonReviveFriend();
					}
				}
			}
		}
	}

	/// <summary>
	/// Must be called before revive events arrive, since EventHandler is what reacts to them;
	/// OnDestroy removes the subscription.
	/// </summary>
	public void RegisterEventHandler(){
		EventBuffer.OnEventCall += EventHandler;
	}

	void OnDestroy(){
		EventBuffer.OnEventCall -= EventHandler;
	}

	void EventHandler (byte eventCode, object content, int senderID){
		// Each case ignores a request ID that is already registered and then registers it, so a
		// repeated delivery of the same request is acted on once.
		Hashtable reqData = (Hashtable)content;
		switch ((SplashCars.EventCode)eventCode) {
		case SplashCars.EventCode.RequestShowUiRevivePanel:
			int reqID1 = (int)reqData["reqID"];
			if (Singleton<MultiplayerController>.Instance.IsRequestIDRegistered (reqID1))
				return;
			Singleton<MultiplayerController>.Instance.RegisterRequestID (reqID1);

			int pid1 = (int)reqData["pid"];
			int team1 = (int)reqData["team"];

			// Only members of the named team react, and pid tells whether the target is the local
			// player or the teammate.
			if (team1 == (int)PhotonNetwork.player.customProperties[PlayerProperties.Team]) {
				bool reviveLocalPlayer = pid1 == PhotonNetwork.player.ID;
				Show (reviveLocalPlayer);
			}
			break;
		case SplashCars.EventCode.RequestHideUiRevivePanel:
			int reqID2 = (int)reqData["reqID"];
			if (Singleton<MultiplayerController>.Instance.IsRequestIDRegistered (reqID2))
				return;
			Singleton<MultiplayerController>.Instance.RegisterRequestID (reqID2);

			int pid2 = (int)reqData["pid"];
			int team2 = (int)reqData["team"];
			if (team2 == (int)PhotonNetwork.player.customProperties[PlayerProperties.Team]) {
				bool reviveLocalPlayer = pid2 == PhotonNetwork.player.ID;
				Hide (reviveLocalPlayer);
			}
			break;
		// Only the targeted player acts, by running ReviveYou, which also hides that half of its
		// panel and sends RequestHide.
		case SplashCars.EventCode.RequestRevive:
			int reqID3 = (int)reqData["reqID"];
			if (Singleton<MultiplayerController>.Instance.IsRequestIDRegistered (reqID3))
				return;
			Singleton<MultiplayerController>.Instance.RegisterRequestID (reqID3);

			int pid3 = (int)reqData["pid"];
			int team3 = (int)reqData["team"];

			if (team3 == (int)PhotonNetwork.player.customProperties[PlayerProperties.Team]) {
				bool reviveLocalPlayer3 = pid3 == PhotonNetwork.player.ID;
				if(reviveLocalPlayer3){
					ReviveYou();
				}
			}
			break;
		}
	}

	public struct ReviveRequestData{
		public int playerID;
		public int team;
	}

	/// <summary>
	/// The teammate ID is the last entry in the team's player info whose photonID differs from the
	/// local one. It stays -1 if the team lists no other player.
	/// </summary>
	private ReviveRequestData GetReviveRequestData(bool reviveLocalPlayer){
		ReviveRequestData rrd = new ReviveRequestData ();
		int localID = PhotonNetwork.player.ID;
		int friendID = -1;
		int team = (int)PhotonNetwork.player.customProperties [PlayerProperties.Team];
		MultiplayerController.PlayerInfo[] pInfo = Singleton<MultiplayerController>.Instance.GetTeamPlayerInfo(team);
		for (int i = 0; i < pInfo.Length; i++) {
			if (pInfo [i].photonID != localID) {
				friendID = pInfo [i].photonID;
			}
		}
	
		rrd.playerID = reviveLocalPlayer ? localID : friendID;
		rrd.team = team;
		return rrd;
	}

	/// <summary>
	/// Receivers is All, so the sender's own EventHandler also gets the event and shows its panel.
	/// </summary>
	public void RequestShow(bool reviveLocalPlayer){
		RaiseEventOptions options = new RaiseEventOptions ();
		options.Receivers = ReceiverGroup.All;

		ReviveRequestData rrd = this.GetReviveRequestData (reviveLocalPlayer);
		Hashtable reqData = new Hashtable ();
		reqData.Add ("pid", rrd.playerID);
		reqData.Add ("team", rrd.team); 
		reqData.Add ("reqID", Singleton<MultiplayerController>.Instance.ReqIDCounter);

		PhotonNetwork.RaiseEvent ((byte)SplashCars.EventCode.RequestShowUiRevivePanel, reqData, true, options);
	}

	/// <summary>
	/// Sent to Others, because the caller has already hidden its own half locally in ReviveYou.
	/// </summary>
	public void RequestHide(bool reviveLocalPlayer){
		RaiseEventOptions options = new RaiseEventOptions ();
		options.Receivers = ReceiverGroup.Others;

		ReviveRequestData rrd = this.GetReviveRequestData (reviveLocalPlayer);
		Hashtable reqData = new Hashtable ();
		reqData.Add ("pid", rrd.playerID);
		reqData.Add ("team", rrd.team);
		reqData.Add ("reqID", Singleton<MultiplayerController>.Instance.ReqIDCounter);

		PhotonNetwork.RaiseEvent ((byte)SplashCars.EventCode.RequestHideUiRevivePanel, reqData, true, options);
	}

	/// <summary>
	/// Init runs first because the queue is created there; Hide does nothing until this has run
	/// once.
	/// </summary>
	private void Show(bool reviveLocalPlayer){
		Init ();
		this.gameObject.SetActive (true);
		UpdateData ();
		allowTouch = true;
		isUpdatingData = true;

		friendBuyDelay = 0;

		if(reviveLocalPlayer){
			canReviveYou = true;
		}else{
			canReviveFriend = true;
		}

		// Shows or dims each half by the flags just set, and a half switched on by an earlier Show
		// stays on.
		UpdatePanel ();

		MultiplayerData data = Singleton<MultiplayerData>.Instance;
		int teamCounter = 0;
		if (data.players != null) {
			for (int i = 0; i < data.players.Length; i++) {
				if (data.players [i].team == data.localTeam) {
					teamCounter++;
					if (teamCounter == 1) {
						this.SetCar (friendCarImage, data.players [i].carIndex, data.players [i].skinIndex);
					} else {
						this.SetCar (yourCarImage, data.players [i].carIndex, data.players [i].skinIndex);
					}
				}
			}
		}

		this.notificationQueue.Enqueue(reviveLocalPlayer);

		// When a controller is enabled, both buy buttons show their controller version; otherwise
		// they show the touch version.
		if(Singleton<Controller>.Instance.IsEnabled){
			yourButtonContent.SetActive (false);
			yourButtonControllerContent.SetActive(true);
			friendButtonContent.SetActive (false);
			friendButtonControllerContent.SetActive(true);

		}else{
			yourButtonContent.SetActive (true);
			yourButtonControllerContent.SetActive(false);
			friendButtonContent.SetActive (true);
			friendButtonControllerContent.SetActive(false);
		}
	}

	/// <summary>
	/// A half that cannot be used is dimmed to 0.15 alpha, and its buy button is disabled and
	/// hidden.
	/// </summary>
	private void UpdatePanel(){
		if (canReviveYou) {
			this.yourGroup.alpha = 1;
			this.yourBuyButton.enabled = true;
			this.yourBuyButton.gameObject.SetActive(true);
		} else {
			this.yourGroup.alpha = 0.15f;
			this.yourBuyButton.enabled = false;
			this.yourBuyButton.gameObject.SetActive(false);
		}

		if (canReviveFriend) {
			this.friendGroup.alpha = 1;
			this.friendBuyButton.enabled = true;
			this.friendBuyButton.gameObject.SetActive(true);
		} else {
			this.friendGroup.alpha = 0.15f;
			this.friendBuyButton.enabled = false;
			this.friendBuyButton.gameObject.SetActive(false);
		}
	}

	public void HideOnFriendDisconnect(){
		Hide (false);
	}

	/// <summary>
	/// Clears one half; the panel is wound down only when both halves are off.
	/// </summary>
	public void Hide(bool localPlayer){
		if (initiated) {
			if (localPlayer) {
				canReviveYou = false;
			} else {
				canReviveFriend = false;
			}

			UpdatePanel ();

			if (!canReviveYou && !canReviveFriend) {
				isUpdatingData = false;
				allowTouch = false;
				this.notificationQueue.Clear ();
                // StartCoroutine needs an active object, and an inactive panel is already hidden.
                if(this.gameObject.activeSelf)
				    StartCoroutine(IE_Hide());
			}
		}
	}

	/// <summary>
	/// Waits 0.3 seconds and then checks the flags again, so a Show that arrives in the meantime
	/// keeps the panel open.
	/// </summary>
	private IEnumerator IE_Hide(){
		yield return new WaitForSeconds (0.3f);
		if (!canReviveYou && !canReviveFriend) {
			this.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// A buy button is interactable only when the stored coins cover its price; for example, 90
	/// coins against a price of 100 disables the button and turns its price red.
	/// </summary>
	private void UpdateData(){
		int coin = (int)Singleton<GameSettings>.Instance.data.coins;

		friendPrice = Singleton<MultiplayerController>.Instance.reviveFriendPrice;
		this.friendPriceText.text = friendPrice.ToString ();

		yourPrice = Singleton<MultiplayerController>.Instance.reviveYourPrice;
		this.yourPriceText.text = yourPrice.ToString ();

		if (coin >= friendPrice) {
			this.friendBuyButton.interactable = true;
			friendPriceText.color = Color.white;
		} else {
			this.friendBuyButton.interactable = false;
			friendPriceText.color = Color.red;
		}

		if (coin >= yourPrice) {
			this.yourBuyButton.interactable = true;
			yourPriceText.color = Color.white;
		} else {
			this.yourBuyButton.interactable = false;
			yourPriceText.color = Color.red;
		}
	}

	/// <summary>
	/// Runs on the revived player's own client: it hides that half, grants 30 fuel and 1 health,
	/// tells teammates to hide theirs and counts the revive.
	/// </summary>
	private void ReviveYou(){
        Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Buy);
		Hide (true);
		Singleton<MultiplayerController>.Instance.CarScript.AddFuel (30);
		Singleton<MultiplayerController>.Instance.CarScript.AddHealth (1);
		RequestHide (true);
		Singleton<MultiplayerData>.Instance.myReviveCount ++;
	}

	/// <summary>
	/// The paying side only plays the sound and counts the revive; the revive itself happens on the
	/// teammate's client through the RequestRevive event.
	/// </summary>
	private void ReviveFriend(){
        Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Buy);
		Singleton<MultiplayerData>.Instance.friendReviveCount ++;
	}

	/// <summary>
	/// Both buy actions are reached from the UI buttons and from the controller buttons in Update.
	/// </summary>
	public void RequestExecuteButtonReviveYou(){
		if (Singleton<GameSettings>.Instance.BuyForPrice (yourPrice)) {
			if (allowTouch) {
				ReviveYou();
			}
		}
	}

	public void RequestExecuteButtonReviveFriend(){
		if (Singleton<GameSettings>.Instance.BuyForPrice (friendPrice)) {
			if (allowTouch) {
				// Starts the 2-second cooldown that stops a held Y button from buying again at
				// once.
				friendBuyDelay = 2;

				ReviveRequestData rrd = this.GetReviveRequestData(false);
				Hashtable reqData = new Hashtable ();
				reqData.Add ("pid", rrd.playerID);
				reqData.Add ("team", rrd.team);
				reqData.Add ("reqID", Singleton<MultiplayerController>.Instance.ReqIDCounter);

				PhotonNetwork.RaiseEvent ((byte)SplashCars.EventCode.RequestRevive, reqData, true, new RaiseEventOptions());
				ReviveFriend();
			}
		}
	}

	/// <summary>
	/// A skinIndex of -1 selects the car's default sprite; any other value selects that skin's
	/// sprite.
	/// </summary>
	private void SetCar(Image carImage, int carIndex, int skinIndex){
		if (skinIndex == -1) {
			carImage.sprite = Singleton<GameSettings>.Instance.CarPreferences.carSettings [carIndex].uiSprite;
		} else {
			carImage.sprite = Singleton<GameSettings>.Instance.CarPreferences.carSettings [carIndex].skinSettings[skinIndex].uiSprite;
		}
	}
}
