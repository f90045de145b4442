/*
 * Maps a level index, random or taken from the current Photon room's "lvl" custom property, to a
 * multiplayer level name from the serialized list, returning an empty string when the index or
 * property is not available.
 */
using UnityEngine;

public class MPLevelSelection : Singleton<MPLevelSelection>
{
    [SerializeField]
    private string[] multiplayerLevels;

    public string GetMultiplayerLevel(int levelIndex)
    {
        if (levelIndex >= 0 && levelIndex < multiplayerLevels.Length)
        {
            return multiplayerLevels[levelIndex];
        }
        else
        {
            return string.Empty;
        }
    }

    public int GetRandomMultiplayerLevelIndex()
    {
        // The int overload excludes the maximum, so the result is a valid index; with an empty
        // list it is 0, which GetMultiplayerLevel turns into an empty string.
        return Random.Range(0, multiplayerLevels.Length);
    }

    public string GetSelectedMultiplayerLevel()
    {
        if (PhotonNetwork.room != null && PhotonNetwork.room.customProperties.ContainsKey("lvl"))
        {
            // The property is cast directly to int, so it must have been stored as an int.
            return GetMultiplayerLevel((int)PhotonNetwork.room.customProperties["lvl"]);
        }
        else
        {
            return string.Empty;
        }
    }
}
