/*
 * When the owning state is entered, sets every direct child of a GameObject held in a variable
 * active or inactive, using a bool variable. Grandchildren are not changed themselves, but
 * deactivating a child makes them inactive in the hierarchy.
 */
using UnityEngine;
using GalteVel;

[MenuLocation("Unity/Objects/State/Set child active state")]
public class SetChildsActiveState : Action, IOnEnterHandler
{
    [SerializeField]
    private BoolVariable isActive;

    [SerializeField]
    private GameObjectVariable parent;

    public void OnEnter(Transition transition)
    {
        // Both variables are checked before any child is touched, so a missing one only logs and
        // leaves the hierarchy unchanged.
        if(parent == null || parent.GameObject == null)
        {
            Debug.LogError("No parent was set");
            return;
        }

        if(isActive == null)
        {
            Debug.LogError("No state variable provided");
            return;
        }

        var parentObject = parent.GameObject;
        for (int i = 0; i < parentObject.transform.childCount; i++)
        {
            var transform = parentObject.transform.GetChild(i);
            if(transform)
            {
                transform.gameObject.SetActive(isActive.BoolValue);
            }

        }
    }
}
