using UnityEngine;

/// <summary>
/// Generic interaction listener that handles interation with player, must be attached on the same gameobject as providers
/// </summary>
public class InteractionListener : MonoBehaviour
{
    protected IInteractionInfoProvider interactionInfoProvider;


    protected virtual void OnEnable()
    {
        // The provider must sit on the same GameObject; with none, no callbacks are connected.
        interactionInfoProvider = GetComponent<IInteractionInfoProvider>();

        if (interactionInfoProvider != null)
        { // Connect to start info provider if item implements it
            // Only subclasses that implement the listener interface are wired, and only when the
            // provider raises that event.
            if ((this as IInteractionStartListener) != null && (interactionInfoProvider as IInteractionStartInfoProvider) != null)
            {// Register start listener callback
                (interactionInfoProvider as IInteractionStartInfoProvider).OnStartInteraction.AddListener((this as IInteractionStartListener).OnInteractionStart);
            }
            // Connect to finish info provider if item implements it
            if ((this as IInteractionFinishListener) != null && (interactionInfoProvider as IInteractionStopInfoProvider) != null)
            {  // Register finish listener callback
                (interactionInfoProvider as IInteractionStopInfoProvider).OnStopInteraction.AddListener((this as IInteractionFinishListener).OnInteractionFinish);

            }
        }
    }

    /// <summary>
    /// Removes the same callbacks added in OnEnable, so repeated enabling does not register a
    /// listener twice.
    /// </summary>
    protected virtual void OnDisable()
    {
        if (interactionInfoProvider != null)
        {
            // Disconnect start listener
            if ((this as IInteractionStartListener) != null && (interactionInfoProvider as IInteractionStartInfoProvider) != null)
            {
                (interactionInfoProvider as IInteractionStartInfoProvider).OnStartInteraction.RemoveListener((this as IInteractionStartListener).OnInteractionStart);
            }
            // Disconnect finish listener
            if ((this as IInteractionFinishListener) != null && (interactionInfoProvider as IInteractionStopInfoProvider) != null)
            {
                (interactionInfoProvider as IInteractionStopInfoProvider).OnStopInteraction.RemoveListener((this as IInteractionFinishListener).OnInteractionFinish);
            }
        }
    }
}
