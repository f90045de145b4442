// Stand-in for UnityEngine.YieldInstruction (Unity engine): what a coroutine waits for.
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
