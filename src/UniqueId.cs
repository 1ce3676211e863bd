using UnityEngine;

/// <summary>
///     Gives an ID and Key value to this GameObject.
/// </summary>
public class UniqueId : MonoBehaviour
{
    /// <summary>
    /// Stays -1 unless set in the Inspector.
    /// </summary>
    [SerializeField] private int id = -1;
    [SerializeField] private string key;

    /// <summary>
    /// No setter, so only serialized data changes it.
    /// </summary>
    public int Id
    {
        get => id;
    }

    public string Key  
    {
        get => key;
    }
}
