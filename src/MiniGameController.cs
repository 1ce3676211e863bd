using UnityEngine;
using UnityEngine.Events;

namespace MiniGames
{
    /// <summary>
    /// The lock-picking game of a locked box: StartGame shows the game that the scene wires to
    /// onStartGame.
    /// </summary>
    public class MiniGameController : MonoBehaviour
    {
        [SerializeField]
        private UnityEvent onStartGame = new UnityEvent();

        public void StartGame()
        {
            onStartGame.Invoke();
        }
    }
}
