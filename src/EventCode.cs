namespace SplashCars
{
	/// <summary>
	/// Photon event codes of the game. 18 is taken by the lobby seats (LobbyController.SeatEvent),
	/// and PhotonController raises PlayerDisconnected.
	/// </summary>
	public enum EventCode : byte
	{
		RequestInitGame = 1,
		RequestPercentCompleted = 2,
		RequestTotalPercentCompleted = 3,
		RequestStartGame = 4,
		RequestGeneratePowerups = 5,
		RequestGenerateCoins = 6,
		RequestGenerateFuels = 7,
		RequestGenerateBlueprints = 8,
		TeammateQuit = 9,
		RequestEndGameEarly = 10,
		RequestEndGame = 11,
		RequestBuyPowerup = 12,
		ResponseBuyPowerupSuccess = 13,
		ResponseBuyPowerupFailed = 14,
		CacheBuyPowerUp = 15,
		RequestRemoveBoughtPuOfDisconnectedPlayer = 16,
		RequestSpawnTraffic = 17,
		RequestShowUiRevivePanel = 19,
		RequestHideUiRevivePanel = 20,
		RequestRevive = 21,
		RequestLobbyID = 22,
		PlayerDisconnected = 25
	}
}
