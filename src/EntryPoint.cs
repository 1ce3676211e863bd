using UnityEngine;

/// <summary>
/// A place in a level where a Transfer with the same tag puts the player.
/// </summary>
public class EntryPoint : MonoBehaviour
{
    [SerializeField]
    private string entryTag;

    public string Tag => entryTag;
}
