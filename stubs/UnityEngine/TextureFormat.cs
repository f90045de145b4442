// Stand-in for UnityEngine.TextureFormat (Unity engine): pixel formats, with Unity's values.
namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
    }
}
