/*
 * Sets the fade level on the first FadeController found, either at once through FadeLevel or as a
 * target through TargetFadeLevel. The inspector limits the value to between 0 and 1.
 */
using UnityEngine;

namespace GalteVel
{
    [MenuLocation("Visual/Set fade value")]
    public class SetFadeValue : Action, IOnEnterHandler
    {
        [SerializeField, Range(0, 1)]
        float value;

        [SerializeField]
        bool immediate;

        void IOnEnterHandler.OnEnter(Transition transition)
        {
            FadeController controller = GameObject.FindObjectOfType<FadeController>();
            if(controller == null)
            {
                Debug.LogError("There are not fade controller");
                return;
            }
            if(immediate)
            {
                controller.FadeLevel = value;
            }
            else
            {
                controller.TargetFadeLevel = value;
            }
        }
    }
}
