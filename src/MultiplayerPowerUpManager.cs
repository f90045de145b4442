/*
 * Runs the team power-up shop in the multiplayer lobby over Photon events. A buy click calls
 * RequestBuyPowerUp, which checks coins, locks every buy button for up to four seconds and asks
 * the master client. The master's EventHandler checks that team's bought list and answers only the
 * sender. On success the buyer pays, its price goes up, and it raises a room-cached event so that
 * other players, including ones who join later, record the purchase and refresh their buttons.
 * boughtPowerUpsForTeam holds two team lists indexed by team minus one, and boughtPowerUpsByPlayer
 * lets a player's purchases be removed after a disconnect.
 */
using ExitGames.Client.Photon;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class MultiplayerPowerUpManager : Singleton<MultiplayerPowerUpManager>
{
	[System.Serializable]
	public struct PowerUpPair
	{
		public PowerUpType pu1;
		public PowerUpType pu2;
	}

	[Header("References")]
	public RectTransform puParent;
	public RectTransform enemyPuParent;
	public LobbyPuListItem itemPrefab;
	/// <summary>
	/// Each pair becomes two stacked shop items, so instantiatedPus holds pu1 at even indices and
	/// pu2 at odd indices.
	/// </summary>
	public List<PowerUpPair> powerUpGroups;

	private List<LobbyPuListItem> instantiatedPus;
	private List<LobbyPuListItem> instantiatedEnemyPus;

	[Header("Settings")]
	[SerializeField]
	private int basePrice = 5;
	[SerializeField]
	private int priceIncrement = 20;

	/// <summary>
	/// Teams are numbered from 1, so team t lives at index t - 1; IsValidTeam accepts only 1 and 2.
	/// </summary>
	public List<PowerUpType>[] boughtPowerUpsForTeam = new List<PowerUpType>[2];
	private Dictionary<int, List<PowerUpType>> boughtPowerUpsByPlayer = new Dictionary<int, List<PowerUpType>>();

	/// <summary>
	/// Counts only this client's own successful purchases, so each player's price rises
	/// independently.
	/// </summary>
	private int puBoughtCount = 0;

	private bool buyZoneLocked = false;
	private float buyZoneLockTimer = 0f;

	[HideInInspector]
	public GameObject lastFocusOnPowerUpObject;

	private void Awake()
	{
		// Both lists must exist before any event arrives, since every handler indexes them without
		// a null check.
		boughtPowerUpsForTeam[0] = new List<PowerUpType>();
		boughtPowerUpsForTeam[1] = new List<PowerUpType>();
		PopulateScrollRect();
		instantiatedEnemyPus = new List<LobbyPuListItem>();
	}

	private void Start()
	{
		EventBuffer.OnEventCall += EventHandler;
	}

	private void OnDestroy()
	{
		EventBuffer.OnEventCall -= EventHandler;
	}

	private void Update()
	{
		// The lock is lifted here if no master response arrives within the time LockBuyZone sets.
		if (buyZoneLocked)
		{
			buyZoneLockTimer -= Time.deltaTime;
			if (buyZoneLockTimer <= 0f)
			{
				buyZoneLockTimer = 0f;
				UnlockBuyZone();
			}
		}
	}

	public void AnimatePowerUps()
	{
		// Started by name so that StopPowerUpsAnimation can stop it with the same string.
		this.StartCoroutine("IE_ScaleAnimation");
	}

	public void StopPowerUpsAnimation()
	{
		this.StopCoroutine("IE_ScaleAnimation");
		for (var index = 0; index < instantiatedPus.Count; index++)
		{
			instantiatedPus[index].animator.enabled = false;
			// Resets the scale so an animation stopped midway leaves no item shrunk or enlarged.
			instantiatedPus[index].animator.transform.localScale = new Vector3(1, 1, 1);
		}
	}

	private IEnumerator IE_ScaleAnimation()
	{
		// Animates the pu1 items first, then the pu2 items in the second loop, 0.1 s apart;
		// switching the object off and on restarts its animator from the beginning.
		for (var index = 0; index < instantiatedPus.Count; index += 2)
		{
			instantiatedPus[index].animator.enabled = true;
			instantiatedPus[index].animator.gameObject.SetActive(false);
			instantiatedPus[index].animator.gameObject.SetActive(true);
			yield return new WaitForSeconds(0.1f);
		}
		for (var index = 1; index < instantiatedPus.Count; index += 2)
		{
			instantiatedPus[index].animator.enabled = true;
			instantiatedPus[index].animator.gameObject.SetActive(false);
			instantiatedPus[index].animator.gameObject.SetActive(true);
			yield return new WaitForSeconds(0.1f);
		}
	}

	private void PopulateScrollRect()
	{
		instantiatedPus = new List<LobbyPuListItem>();

		for (int i = 0; i < powerUpGroups.Count; i++)
		{
			var puItem = Instantiate(itemPrefab, Vector3.zero, Quaternion.identity) as LobbyPuListItem;
			var puItem2 = Instantiate(itemPrefab, Vector3.zero, Quaternion.identity) as LobbyPuListItem;
			var rect1 = puItem.GetComponent<RectTransform>();
			var rect2 = puItem2.GetComponent<RectTransform>();
			rect1.SetParent(puParent, false);
			rect2.SetParent(puParent, false);

			// If puParent starts empty, childCount is 2i + 2 after both items are parented, so the
			// index works out to i: 8 columns 168 wide, rows 392 apart, with pu2 196 below pu1.
			// For example, i = 9 gives (168, -392) and (168, -588).
			rect1.anchoredPosition = new Vector2(168 * ((puParent.childCount - 2 - i) % 8), -392 * ((puParent.childCount - 2 - i) / 8));
			rect2.anchoredPosition = new Vector2(168 * ((puParent.childCount - 2 - i) % 8), -196 - 392 * ((puParent.childCount - 2 - i) / 8));

			// puBoughtCount is 0 during Awake, so every item starts at basePrice.
			puItem.Price = GetPowerUpPrice();
			puItem.PuType = powerUpGroups[i].pu1;

			puItem2.Price = GetPowerUpPrice();
			puItem2.PuType = powerUpGroups[i].pu2;

			puItem.BuyButton.onClick.AddListener(() => RequestBuyPowerUp(puItem.PuType));
			puItem2.BuyButton.onClick.AddListener(() => RequestBuyPowerUp(puItem2.PuType));

			instantiatedPus.Add(puItem);
			instantiatedPus.Add(puItem2);
		}
	}

	private void AddItemToEnemyScrollRect(PowerUpType puType)
	{
		var puItem = Instantiate(itemPrefab, Vector3.zero, Quaternion.identity) as LobbyPuListItem;
		var rect = puItem.GetComponent<RectTransform>();

		if (enemyPuParent == null)
			return;

		rect.SetParent(enemyPuParent, false);
		puItem.PuType = puType;

		// childCount - 1 is the new item's slot when the parent holds only these items: 4 columns
		// 120 apart and rows 90 apart, so the fifth item lands at (0, -90).
		rect.anchoredPosition = new Vector2(120*((enemyPuParent.childCount - 1) % 4), -90 * ((enemyPuParent.childCount - 1) / 4));
		puItem.DisableBuyButton();

		instantiatedEnemyPus.Add(puItem);
	}

	private void EventHandler(byte eventCode, object content, int senderID)
	{
		Hashtable data = (Hashtable)content;
		switch ((SplashCars.EventCode)eventCode)
		{
			// Only the master receives this request, because RequestBuyPowerUp targets
			// ReceiverGroup.MasterClient.
			case SplashCars.EventCode.RequestBuyPowerup:
				PowerUpType puType = (PowerUpType)(int)data["puType"];
				int team = (int)data["team"];
				if (!IsValidTeam(team))
				{
					SendResponseFailed(senderID);
					break;
				}
				CheckBuyPowerUp(puType, team, senderID);
				break;
			// Sent only to the buyer. It pays locally, then announces the purchase to the room,
			// and unlocking refreshes prices and buttons.
			case SplashCars.EventCode.ResponseBuyPowerupSuccess:
				PowerUpType puType2 = (PowerUpType)(int)data["puType"];
				int team2 = (int)data["team"];
				if (!IsValidTeam(team2))
				{
					UnlockBuyZone();
					break;
				}

				BuyPowerUpLocally(puType2, team2);
				CacheBuyPowerUp(puType2, team2);
				UnlockBuyZone();
				break;
			case SplashCars.EventCode.ResponseBuyPowerupFailed:
				UnlockBuyZone();
				break;
			// senderID here is the buyer who raised the cached event, so recording it per player
			// lets a later disconnect remove exactly that player's items.
			case SplashCars.EventCode.CacheBuyPowerUp:
				PowerUpType puType3 = (PowerUpType)(int)data["pu"];
				int team3 = (int)data["team"];
				if (!IsValidTeam(team3))
					break;
				// Only the opposing team's purchases are listed in the enemy panel.
				if ((int)PhotonNetwork.player.customProperties[PlayerProperties.Team] != team3)
					AddItemToEnemyScrollRect(puType3);

				AddBoughtByPlayer(senderID, puType3);
				AddBoughtPuToList(puType3, team3);
				CheckBoughtPowerUps();
				break;
			case SplashCars.EventCode.RequestRemoveBoughtPuOfDisconnectedPlayer:
				int myTeam = (int)PhotonNetwork.player.customProperties[PlayerProperties.Team];
				int dismissedTeam = (int)data["team"];
				if (!IsValidTeam(dismissedTeam))
					break;
				PowerUpType[] pusToRemove = ((PowerUpType[])data["pus"]);
				if (pusToRemove == null)
					break;
				foreach (var pu in pusToRemove)
				{
					if (boughtPowerUpsForTeam[dismissedTeam-1].Contains(pu))
						boughtPowerUpsForTeam[dismissedTeam-1].Remove(pu);
					if (dismissedTeam != myTeam)
						for (int i = 0; i < instantiatedEnemyPus.Count; i++)
						{
							if (instantiatedEnemyPus[i].PuType == pu)
							{
								Destroy(instantiatedEnemyPus[i].gameObject);
								instantiatedEnemyPus.RemoveAt(i);
							}
						}
				}

				// Refreshes prices and buttons, but a purchase that is still waiting for a
				// response keeps its lock.
				if (!buyZoneLocked)
					UnlockBuyZone();

				break;
		}
	}

	public void RequestBuyPowerUp(PowerUpType puType)
	{
		// Checks the player's coins against the current price before anything is locked or sent;
		// the check runs again in BuyPowerUpLocally when the response arrives.
		if ((int)Singleton<GameSettings>.Instance.data.coins < GetPowerUpPrice())
			return;

		// Locking before sending stops a second request while the first is still pending.
		LockBuyZone();
		Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Buy, 0f, 0f);

		Hashtable ht = new Hashtable();
		ht.Add("puType", puType);
		ht.Add("team", PhotonNetwork.player.customProperties[PlayerProperties.Team]);

		GAController.PurchaseEvent purchase = new GAController.PurchaseEvent();
		purchase.type = puType.ToString();
		purchase.action = "koupe";
		purchase.name = "MP_" + puType.ToString();
		GAController.Instance.logPurchaseEvent(purchase);

		RaiseEventOptions raiseEventOptions = new RaiseEventOptions();
		raiseEventOptions.Receivers = ReceiverGroup.MasterClient;
		PhotonNetwork.RaiseEvent((byte)SplashCars.EventCode.RequestBuyPowerup, ht, true, raiseEventOptions);
	}

	private void CheckBuyPowerUp(PowerUpType puType, int team, int senderID)
	{
		// The master keeps this list as the authority: a type already bought by the team is
		// refused, which stops two teammates buying the same item.
		if (boughtPowerUpsForTeam[team - 1].Contains(puType))
		{
			SendResponseFailed(senderID);
		}
		else
		{
			// The master records the purchase at once, so a rival request arriving before the
			// cached event is also refused.
			boughtPowerUpsForTeam[team - 1].Add(puType);
			SendResponseSuccessful(puType, team, senderID);
		}
	}
	
	private void SendResponseSuccessful(PowerUpType puType, int team, int senderID)
	{
		Hashtable ht = new Hashtable();
		ht.Add("puType", puType);
		ht.Add("team", team);

		RaiseEventOptions raiseEventOptions = new RaiseEventOptions();
		raiseEventOptions.Receivers = ReceiverGroup.All;
		raiseEventOptions.TargetActors = new int[]{ senderID };
		PhotonNetwork.RaiseEvent((byte)SplashCars.EventCode.ResponseBuyPowerupSuccess, ht, true, raiseEventOptions);
	}

	private void SendResponseFailed(int senderID)
	{
		RaiseEventOptions raiseEventOptions = new RaiseEventOptions
		{
			TargetActors = new int[] { senderID },
		};
		PhotonNetwork.RaiseEvent((byte)SplashCars.EventCode.ResponseBuyPowerupFailed, null, true, raiseEventOptions);
	}

	private void BuyPowerUpLocally(PowerUpType puType, int team)
	{
		// The price is read before puBoughtCount is raised, so the first purchase costs 5 and the
		// next shows 25 with the default settings.
		if ((int)Singleton<GameSettings>.Instance.data.coins < GetPowerUpPrice())
			return;

		AddBoughtPuToList(puType, team);
		Singleton<GameSettings>.Instance.data.coins = (SecuredInt)((int)Singleton<GameSettings>.Instance.data.coins - GetPowerUpPrice());
		puBoughtCount++;
		AddBoughtByPlayer(PhotonNetwork.player.ID, puType);
		Singleton<LobbyController>.Instance.uiMainBar.UpdateCoins(true, true);
	}

	private void CacheBuyPowerUp(PowerUpType puType, int team)
	{
		// Added to the room cache, so players who join later replay every purchase when they
		// enter.
		RaiseEventOptions cacheOptions = new RaiseEventOptions { CachingOption = EventCaching.AddToRoomCache };
		Hashtable cacheTable = new Hashtable();
		cacheTable.Add("pu", puType);
		cacheTable.Add("team", team);
		PhotonNetwork.RaiseEvent((byte)SplashCars.EventCode.CacheBuyPowerUp, cacheTable, true, cacheOptions);
	}

	public void RequestRemoveBoughtPuOfDisconnectedPlayer(int senderID, int team)
	{
		// Nothing is sent for a player with no recorded purchases; otherwise that player's full
		// list goes to every client.
		if (boughtPowerUpsByPlayer.ContainsKey(senderID))
		{
			Hashtable ht = new Hashtable();
			ht.Add("pus", boughtPowerUpsByPlayer[senderID].ToArray());
			ht.Add("team", team);
			RaiseEventOptions raiseEventOptions = new RaiseEventOptions();
			raiseEventOptions.Receivers = ReceiverGroup.All;
			PhotonNetwork.RaiseEvent((byte)SplashCars.EventCode.RequestRemoveBoughtPuOfDisconnectedPlayer, ht, true, raiseEventOptions);
		}
	}

	private bool IsValidTeam(int team)
	{
		return team >= 1 && team <= boughtPowerUpsForTeam.Length;
	}

	private void AddBoughtPuToList(PowerUpType puType, int team)
	{
		if (!boughtPowerUpsForTeam[team-1].Contains(puType))
			boughtPowerUpsForTeam[team-1].Add(puType);
	}

	private void AddBoughtByPlayer(int senderID, PowerUpType puType)
	{
		if (!boughtPowerUpsByPlayer.ContainsKey(senderID))
			boughtPowerUpsByPlayer[senderID] = new List<PowerUpType>();
		if (!boughtPowerUpsByPlayer[senderID].Contains(puType))
			boughtPowerUpsByPlayer[senderID].Add(puType);
	}

	private int GetPowerUpPrice()
	{
		// Linear growth: with base 5 and increment 20, after two purchases the price is 5 + 20 * 2
		// = 45.
		return basePrice + priceIncrement * puBoughtCount;
	}

	public List<PowerUpType> GetPowerUpsForTeam(int team)
	{
		// Returns the live list, not a copy, and does not validate team.
		return boughtPowerUpsForTeam[team - 1];
	}

	private void LockBuyZone()
	{
		buyZoneLockTimer = 4f;
		buyZoneLocked = true;
		for (int i = 0; i < instantiatedPus.Count; i++)
		{
			// Remembers which buy button had focus so that SelectFocusOnScreen can return to it
			// after the lock.
			if (Controller.selectedGameObject == instantiatedPus[i].BuyButton.gameObject)
				lastFocusOnPowerUpObject = instantiatedPus[i].BuyButton.gameObject;
			instantiatedPus[i].BuyButton.interactable = false;
		}
		Controller.selectedGameObject = null;
	}

	public void RecalculatePrices()
	{
		for (int i = 0; i < instantiatedPus.Count; i++)
		{
			UpdatePrice(instantiatedPus[i]);
		}
	}

	private void UnlockBuyZone()
	{
		for (int i = 0; i < instantiatedPus.Count; i++)
		{
			instantiatedPus[i].BuyButton.interactable = true;
			UpdatePrice(instantiatedPus[i]);
		}
		// Enabling every button first and then running CheckBoughtPowerUps leaves only the team's
		// unbought items clickable.
		CheckBoughtPowerUps();
		buyZoneLocked = false;
	}

	private void UpdatePrice(LobbyPuListItem puItem)
	{
		puItem.Price = GetPowerUpPrice();

		// Every item has the same price, so the lobby price label is simply overwritten with that
		// one value.
		Singleton<LobbyController>.Instance.powerUpPrice.text = GetPowerUpPrice().ToString();
	}

	private void CheckBoughtPowerUps()
	{
		// Assumes the Team custom property is set; IsAnyLocalPowerUpBought is the only method here
		// that checks for it.
		int myteam = (int)PhotonNetwork.player.customProperties[PlayerProperties.Team];
		for (int i = 0; i < instantiatedPus.Count; i++)
		{
			instantiatedPus[i].BuyButton.interactable = true;
			instantiatedPus[i].SetVisualNotBought();
		}

		for (int i = 0; i < instantiatedPus.Count; i++)
		{
			for (int j = 0; j < boughtPowerUpsForTeam[myteam-1].Count; j++)
			{
				if (instantiatedPus[i].PuType == boughtPowerUpsForTeam[myteam - 1][j])
				{
					instantiatedPus[i].BuyButton.interactable = false;
					instantiatedPus[i].SetVisualBought();
				}
			}
		}
		SelectFocusOnScreen();
	}

	public bool IsAnyLocalPowerUpBought()
	{
		// Returns false before a team has been assigned, not throwing on the missing property.
		if (PhotonNetwork.player == null || PhotonNetwork.player.customProperties == null || !PhotonNetwork.player.customProperties.ContainsKey(PlayerProperties.Team))
		{
			return false;
		}

		int myteam = (int)PhotonNetwork.player.customProperties[PlayerProperties.Team];
		for (int i = 0; i < instantiatedPus.Count; i++)
		{
			for (int j = 0; j < boughtPowerUpsForTeam[myteam-1].Count; j++)
			{
				if (instantiatedPus[i].PuType == boughtPowerUpsForTeam[myteam - 1][j])
				{
					return true;
				}
			}
		}
		return false;
	}

	public List<PowerUpType> GetGroupPowerUps(int groupIndex, int team)
	{
		var returnlist = new List<PowerUpType>();
		var boughtPUs = boughtPowerUpsForTeam[team-1];

		if (boughtPUs.Contains(powerUpGroups[groupIndex].pu1))
		{
			returnlist.Add(powerUpGroups[groupIndex].pu1);
		}
		if (boughtPUs.Contains(powerUpGroups[groupIndex].pu2))
		{
			returnlist.Add(powerUpGroups[groupIndex].pu2);
		}
		// Returns null, not an empty list, when neither item of the group has been bought.
		return (returnlist.Count > 0) ? returnlist : null;
	}

	public void SelectFocusOnScreen()
	{
		int myteam = (int)PhotonNetwork.player.customProperties[PlayerProperties.Team];
		for (int i = 0; i < instantiatedPus.Count; i++)
		{
			// A remembered button whose item has since been bought is forgotten, so focus cannot
			// stay on a disabled button.
			for (int j = 0; j < boughtPowerUpsForTeam[myteam - 1].Count; j++)
			{
				if (instantiatedPus[i].PuType == boughtPowerUpsForTeam[myteam - 1][j])
				{
					if (lastFocusOnPowerUpObject != null && lastFocusOnPowerUpObject == instantiatedPus[i].BuyButton.gameObject)
						lastFocusOnPowerUpObject = null;
				}
			}
		}
		for (int i = 0; i < instantiatedPus.Count; i++)
		{
			bool skip = false;
			for (int j = 0; j < boughtPowerUpsForTeam[myteam - 1].Count; j++)
			{
				if (instantiatedPus[i].PuType == boughtPowerUpsForTeam[myteam - 1][j])
				{
					skip = true;
				}
			}
			if (skip)
				continue;
			// Without a remembered button, focus goes to the first unbought button in list order
			// that Controller reports as selectable.
			if (lastFocusOnPowerUpObject == null && Controller.isSelectable(instantiatedPus[i].BuyButton))
			{
				lastFocusOnPowerUpObject = instantiatedPus[i].BuyButton.gameObject;
				Controller.selectedGameObject = instantiatedPus[i].BuyButton.gameObject;
				break;
			}
		}

		// Clears the selection when every item is bought or none can be selected.
		if (lastFocusOnPowerUpObject == null)
			Controller.selectedGameObject = null;
	}
}
