// Stand-in for UnityEngine.RuntimePlatform (Unity engine): the platform, with Unity's values.
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11,
    }
}
