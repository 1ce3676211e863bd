/*
 * An interactable that saves the game when used and never refuses interaction; its name, icon and
 * seen event come from the inspector.
 */
using UnityEngine;

public class SaveButton : MonoBehaviour, InteractionObject
{
    [SerializeField]
    private Localization.LocalizedStringBundle m_name;

    [SerializeField]
    private Sprite m_icon;

    [SerializeField]
    private UnityEngine.Events.UnityEvent onSeenByPlayer;

    public string GetName
    {
        get
        {
            return m_name;
        }
    }

    public Sprite GetSprite
    {
        get
        {
            return m_icon;
        }
    }

    void InteractionObject.OnSeenByPlayer()
    {
        onSeenByPlayer.Invoke();
    }

    /// <summary>
    /// Calls ApplicationManager.SaveGame with the arguments 0 and null.
    /// </summary>
    public void OnUse(Player player)
    {
        ApplicationManager.Instance.SaveGame(0, null);
    }

    public bool CanInteract(Player player)
    {
        return true;
    }
}
