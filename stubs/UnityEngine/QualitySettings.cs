// Stand-in for UnityEngine.QualitySettings (Unity engine): kept as state, no effect.
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }
}
