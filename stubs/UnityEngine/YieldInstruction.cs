// Stand-in for UnityEngine.YieldInstruction, WaitForSeconds and WaitForEndOfFrame (Unity's engine is
// not here): what a coroutine yields to wait; the host's frame loop reads them.
namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    /// <summary>Waits the given seconds of scaled time (Time.time).</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>Waits until the end of the frame, after LateUpdate.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
