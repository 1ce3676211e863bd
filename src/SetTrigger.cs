/*
 * On entering the state, fires a named trigger on the Animator of a referenced scene object. If
 * the object or its Animator is missing, it logs and does nothing.
 */
using UnityEngine;
using GalteVel;

[MenuLocation("Animation/Set trigger")]
public class SetTrigger : Action, IOnEnterHandler
{
    [SerializeField]
    private SceneObjectReference reference;

    [SerializeField]
    private string trigger;

    public void OnEnter(Transition transition)
    {
        var obj = reference.Object;
        if(obj == null)
        {
            Debug.LogError("There are no object to set trigger", this);
            return;
        }

        var animator = obj.GetComponent<Animator>();
        if(animator == null)
        {
            Debug.LogError("Object has no any animator");
            return;
        }

        // A Unity trigger stays set until an animator transition consumes it.
        animator.SetTrigger(trigger);
    }
}
