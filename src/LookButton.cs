/*
 * Drives the on-screen interact prompt. SetText, fed by the interaction-object event, shows the
 * object's name and optional extra text and enables the button; when there is nothing to interact
 * with, it turns them off. Weapon zoom, binoculars and conversations hide and restore the text by
 * deactivating GameObjects, which is separate from the enabled flags that SetText controls. The
 * maximum execution order runs its Unity callbacks after those of scripts with a lower order.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[DefaultExecutionOrder(int.MaxValue)]
public class LookButton : MonoBehaviour
{
    private Button m_button;
    [SerializeField] private Text text;
    [SerializeField] private Text additionalText;

    InteractionObject m_InteractionObject;

    public bool isActive
    {
        get { return text.enabled; }
    }

    void Awake()
    {
        m_button = GetComponent<Button>();
        // Replaces the serialized reference with the first Text found in this object or its
        // children. That text starts disabled, so isActive reads false until SetText receives a
        // named object.
        text = GetComponentInChildren<Text>();
        if (text.enabled)
            text.enabled = false;
    }

    void OnEnable()
    {
        EventManager.Instance.OnGetInteractionObject += SetText;
        EventManager.Instance.OnWeaponZoom += HideText;
        Singleton<Player>.Instance.FPPlayer.Binoculars.StartCallbacks += Hide;
        Singleton<Player>.Instance.FPPlayer.Binoculars.StopCallbacks += Unhide;
        EventManager.Instance.OnStartConversation += Hide;
        EventManager.Instance.OnStopConversation += Unhide;
    }

    void OnDisable()
    {
        EventManager.Instance.OnGetInteractionObject -= SetText;
        EventManager.Instance.OnWeaponZoom -= HideText;
        // Only the player unsubscription checks that its singleton still exists.
        if (Singleton<Player>.Instance != null)
        {
            Singleton<Player>.Instance.FPPlayer.Binoculars.StartCallbacks -= Hide;
            Singleton<Player>.Instance.FPPlayer.Binoculars.StopCallbacks -= Unhide;
        }
        EventManager.Instance.OnStartConversation -= Hide;
        EventManager.Instance.OnStopConversation -= Unhide;
    }

    private void Hide()
    {
        HideText(true);
    }

    private void Unhide()
    {
        HideText(false);
    }

    /// <summary>
    /// The parameter means hide: true deactivates both text objects, and false reactivates them.
    /// </summary>
    private void HideText(bool enabled)
    {
        text.gameObject.SetActive(!enabled);
        additionalText.gameObject.SetActive(!enabled);
    }

    /// <summary>
    /// Fetches the Button on demand, so listeners can be added before Awake has run.
    /// </summary>
    public void AddListener(UnityAction action)
    {
        if (m_button != null)
        {
            m_button.onClick.AddListener(action);
        }
        else
        {
            m_button = GetComponent<Button>();
            m_button.onClick.AddListener(action);
        }
    }

    public void SetText(InteractionObject interactionObject)
    {
        if (interactionObject != null && interactionObject.GetName != null)
        {
            if (!text.enabled)
                text.enabled = true;

            text.text = interactionObject.GetName;
            m_button.interactable = true;

            var additionalTextProviderInterface = interactionObject as IAdditionalTextProvider;
            if (additionalTextProviderInterface != null)
            {
                additionalText.enabled = true;
                additionalText.color = additionalTextProviderInterface.AdditionalTextColor;
                additionalText.text = additionalTextProviderInterface.AdditionalText;
            }
            else
            {
                // Without a provider, the extra text is emptied but its enabled flag is left as it
                // was.
                additionalText.text = "";
            }
        }
        else
        {
            // Acts only while the name is showing, so repeated null or nameless objects change
            // nothing more.
            if (text.enabled)
            {
                text.enabled = false;
                additionalText.enabled = false;
                m_button.interactable = false;
            }
        }

        m_InteractionObject = interactionObject;
    }

    /// <summary>
    /// Has no effect until SetText has stored a non-null object.
    /// </summary>
    public void SetTextEnabled(bool enabled)
    {
        if (m_InteractionObject != null)
        {
            text.enabled = enabled;
            additionalText.enabled = enabled;
        }
    }
}
