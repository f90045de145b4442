using UnityEngine;

public class OnlineSettings : MonoBehaviour
{
    /// <summary>
    /// The multiplayer version the server asks for; above GameSettings.BUILD_VERSION_ANDROID this
    /// build is too old to play multiplayer.
    /// </summary>
    public int mpVersionAndroid = GameSettings.BUILD_VERSION_ANDROID;
}
