using UnityEngine;

/// <summary>
/// An on-screen touch control, handed to eg_TouchChangedEventBinding when its touch changes.
/// </summary>
public class UIControl : MonoBehaviour
{
}
