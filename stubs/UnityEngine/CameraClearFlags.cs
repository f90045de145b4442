// Stand-in for UnityEngine.CameraClearFlags (Unity engine): what a camera clears before it draws, with Unity's values.
namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        Depth = 3,
    }
}
