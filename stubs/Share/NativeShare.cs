// Stand-in for native photo sharing (the phone's share sheet): keeps the picture it is given.
using UnityEngine;

public static class NativeShare
{
    public static Texture2D sharedTexture;

    public static void Share(Texture2D texture)
    {
        sharedTexture = texture;
        Debug.Log("NativeShare: " + texture.name);
    }
}
