// Stand-in for UnityEngine.WaitForSeconds (Unity engine): waits on the scaled simulated clock.
namespace UnityEngine
{
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
