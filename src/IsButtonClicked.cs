/*
 * Becomes true once a scene button has been clicked since the owning state was last entered. The
 * click listener is attached on the first read of IsSatisfied and stays attached, and entering the
 * state only clears the flag.
 */
using UnityEngine;
using UnityEngine.UI;
using GalteVel;

[MenuLocation("UI/Is button clicked")]
public class IsButtonClicked : Condition, IOnEnterHandler
{
    [SerializeField]
    private SceneObjectReference button;

    private bool subscribed;
    private bool pushed;

    public override bool IsSatisfied
    {
        get
        {
            if(!subscribed)
            {
                // Set before the lookups, so a missing object or Button component is logged once
                // and every later read returns false without retrying.
                subscribed = true;
                var obj = button.Object;
                if (obj == null)
                {
                    Debug.LogError("There are no object.", this);
                    return false;
                }

                var objButton = obj.GetComponent<Button>();
                if(objButton == null)
                {
                    Debug.LogError("There are no button component", obj);
                    return false;
                }

                objButton.onClick.AddListener(() =>
                {
                    pushed = true;
                });
            }
            return pushed;
        }
    }

    void IOnEnterHandler.OnEnter(Transition transition)
    {
        // Clears the latch so a click from an earlier visit does not satisfy the condition again;
        // the listener added before stays in place.
        pushed = false;
    }
}
