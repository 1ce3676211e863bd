/*
 * Starts a level change to the chosen scene, passing the tag along inside the Transfer handed to
 * ApplicationManager.
 */
using UnityEngine;

namespace GalteVel
{
    [MenuLocation("Scenes/Load scene")]
    public class LoadScene : Action, IOnEnterHandler
    {
        [SerializeField]
        SceneReference sceneToBeLoad;

        [SerializeField]
        string tag;

        public void OnEnter(Transition transition)
        {
            ApplicationManager.Instance.ChangeLevel(new Transfer(sceneToBeLoad, tag));
        }
    }
}
