/*
 * Moves the player to another level: Teleport shows its loading image and hands its Transfer to
 * ApplicationManager.ChangeLevel. A Transfer names the destination scene and either the tag of an
 * EntryPoint or a fixed position and rotation. With a tag, Position and Rotation look up the
 * matching EntryPoint on first read and cache the result. When no entry point is found, they fall
 * back to the GlobalMapController transform.
 */
using System;
using UnityEngine;

[Serializable]
public class Transfer
{
    [SerializeField]
    [Newtonsoft.Json.JsonProperty]
    private SceneReference scene;

    [SerializeField]
    private string tag;

    /// <summary>
    /// The cached lookup and the caught flags are not serialized, so a deserialized Transfer
    /// resolves its tag again.
    /// </summary>
    [NonSerialized]
    private EntryPoint entryPoint;

    [NonSerialized]
    private bool positionIsCatched = false;

    [SerializeField]
    [HideInInspector]
    [Newtonsoft.Json.JsonProperty]
    private Vector3 position;

    [NonSerialized]
    private bool rotationIsCatched = false;

    [SerializeField]
    [HideInInspector]
    [Newtonsoft.Json.JsonProperty]
    private Quaternion rotation;

    public Transfer() { }

    public Transfer(SceneReference reference, string inTag)
    {
        scene = reference;
        tag = inTag;
    }

    public Transfer(SceneReference reference, Vector3 inPosition, Quaternion inRotation)
    {
        scene = reference;
        position = inPosition;
        rotation = inRotation;
    }

    public SceneReference Scene => scene;
    public bool UseTag => !string.IsNullOrEmpty(tag);
    public string Tag => tag;

    /// <summary>
    /// FindObjectsOfTypeAll also returns inactive objects and assets, so the valid-scene check
    /// keeps only objects in loaded scenes; the first match wins.
    /// </summary>
    private EntryPoint GetEntryPoint()
    {
        EntryPoint[] entries = Resources.FindObjectsOfTypeAll<EntryPoint>();
        EntryPoint result = Array.Find(entries, x => x.gameObject.scene.IsValid() && x.Tag == Tag);

        return result;
    }

    /// <summary>
    /// A failed lookup stays null and is retried on the next access.
    /// </summary>
    private EntryPoint EntryPoint
    {
        get
        {
            if (entryPoint == null)
            {
                entryPoint = GetEntryPoint();
            }

            return entryPoint;
        }
    }

    /// <summary>
    /// Excluded from JSON, so serializing never triggers the lookup; the position field is written
    /// instead.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public Vector3 Position
    {
        get
        {
            // Without a tag, this returns the position passed to the constructor or the serialized
            // value.
            if (!positionIsCatched && UseTag)
            {
                if (EntryPoint == null)
                {
                    Debug.LogError("There is no entry point with tag " + Tag);
                    GlobalMapController worldMapController =
                        UnityEngine.Object.FindObjectOfType<GlobalMapController>();
                    position = worldMapController.transform.position;
                    positionIsCatched = true;
                    return position;
                }

                position = EntryPoint.transform.position;
                positionIsCatched = true;
            }

            return position;
        }
    }

    [Newtonsoft.Json.JsonIgnore]
    public Quaternion Rotation
    {
        get
        {
            // As with Position, a missing entry point falls back to the world map controller.
            if (!rotationIsCatched && UseTag)
            {
                rotation = EntryPoint != null
                    ? EntryPoint.transform.rotation
                    : UnityEngine.Object.FindObjectOfType<GlobalMapController>().transform.rotation;
                rotationIsCatched = true;
            }

            return rotation;
        }
    }
}

public class Teleport : MonoBehaviour, InteractionObject, ITeleport
{
    [SerializeField]
    private Texture2D image;

    [SerializeField]
    private Transfer transfer;

    [SerializeField]
    private Localization.LocalizedStringBundle m_name;

    [SerializeField]
    private Sprite m_icon;

    [SerializeField]
    private UnityEngine.Events.UnityEvent onSeenByPlayer;

    public Texture2D Image => image;

    public Transfer Transfer => transfer;

    void InteractionObject.OnSeenByPlayer()
    {
        onSeenByPlayer.Invoke();
    }

    public Sprite GetSprite
    {
        get
        {
            return m_icon;
        }
    }

    public string GetName
    {
        get
        {
            return m_name;
        }
    }

    /// <summary>
    /// The loading screen image is set before the level change starts.
    /// </summary>
    public void OnUse(Player player)
    {
        EventManager.Instance.SendOnSetLoadingScreen(image);
        ApplicationManager.Instance.ChangeLevel(Transfer);
    }

    public bool CanInteract(Player player)
    {
        return true;
    }

    void ITeleport.Use(Player player)
    {
        OnUse(player);
    }
}
