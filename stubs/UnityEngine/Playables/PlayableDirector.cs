// Stand-in for UnityEngine.Playables.PlayableDirector and PlayState (Unity's engine is not here): plays
// a timeline; no timeline asset is here, so it only keeps its state and its initial time.
namespace UnityEngine.Playables
{
    public enum PlayState
    {
        Paused = 0,
        Playing = 1
    }

    public class PlayableDirector : Behaviour
    {
        public double initialTime { get; set; }

        public PlayState state { get; private set; } = PlayState.Paused;

        public void Play()
        {
            state = PlayState.Playing;
        }

        public void Stop()
        {
            state = PlayState.Paused;
        }
    }
}
