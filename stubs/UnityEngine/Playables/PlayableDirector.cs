// Stand-in for UnityEngine.Playables.PlayableDirector and PlayState (Unity's engine is not here): plays
// a timeline; no timeline asset is here, so it only keeps its state and its time, which runs from the
// initial time with the host's time while playing.
namespace UnityEngine.Playables
{
    public enum PlayState
    {
        Paused = 0,
        Playing = 1
    }

    public class PlayableDirector : Behaviour
    {
        private double startTime;

        public double initialTime { get; set; }

        public PlayState state { get; private set; } = PlayState.Paused;

        public double time
        {
            get { return state == PlayState.Playing ? initialTime + (Time.time - startTime) : initialTime; }
        }

        public void Play()
        {
            if (state == PlayState.Playing)
                return;
            state = PlayState.Playing;
            startTime = Time.time;
        }

        public void Stop()
        {
            state = PlayState.Paused;
        }
    }
}
