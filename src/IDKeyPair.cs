using UnityEngine;

/// <summary>
/// Identity of an item holder (box, inventory, trader): Id is its row key in the item database
/// (SceneData.BoxId), Key the readable name used in save keys.
/// </summary>
public class IDKeyPair : ScriptableObject
{
    [SerializeField]
    private int id;
    [SerializeField]
    private string key;

    public int Id => id;

    public string Key => key;
}
