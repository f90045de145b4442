// Stand-in for UnityEngine.Space (Unity engine): the coordinate space a transform moves or rotates in.
namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1,
    }
}
