// Stand-in for WebAccount.LoginInfo (the game's web service): the logged-in local player and the round settings.
using UnityEngine;

namespace WebAccount
{
    public class LoginInfo
    {
        static LoginInfo instance;
        bool settingsRequested;
        UnityEngine.Object connection;

        public int commonSettingsId { get; private set; }
        public int specialSettingsId { get; private set; }

        public static LoginInfo getInstance()
        {
            // The login is the app's: a restarted app logs in again and loads the round settings anew.
            if (instance == null || instance.connection == null)
            {
                instance = new LoginInfo();
                instance.connection = AccountServer.Connection;
                instance.GetMultiplayerSettings();
            }
            return instance;
        }

        public bool IsPlayerLoggedIn()
        {
            return true;
        }

        public int GetPlayerID()
        {
            return AccountServer.PlayerId;
        }

        public string GetPlayerNickname()
        {
            return AccountServer.nickname;
        }

        public bool IsGameCenterPrepared()
        {
            return Application.platform == RuntimePlatform.IPhonePlayer;
        }

        public string GetGameCenterNickname()
        {
            return IsGameCenterPrepared() ? "Driver" + AccountServer.PlayerId : "";
        }

        public void GetMultiplayerSettings()
        {
            if (!settingsRequested)
            {
                settingsRequested = true;
                AccountServer.Send(LoadMultiplayerSettings);
            }
        }

        void LoadMultiplayerSettings()
        {
            if (!AccountServer.Reachable())
            {
                AccountServer.Send(LoadMultiplayerSettings);
                return;
            }
            settingsRequested = false;
            commonSettingsId = AccountServer.CurrentRound(AccountServer.Common);
            specialSettingsId = AccountServer.CurrentRound(AccountServer.Special);
            var data = Singleton<MultiplayerData>.Instance;
            data.commonSettings = new Operations.CommonSettings { id = commonSettingsId, nextRoundStarts = AccountServer.RoundEnd(AccountServer.Common, commonSettingsId) };
            data.specialSettings = new Operations.SpecialSettings { id = specialSettingsId, nextRoundStarts = AccountServer.RoundEnd(AccountServer.Special, specialSettingsId) };
            data.multiplayerSettingsLoadedCommon = true;
            data.multiplayerSettingsLoadedSpecial = true;
        }
    }
}
