using UnityEngine;

/// <summary>
/// Has no members. AIAudioListener looks up the separate AudioSensorDataProvider type.
/// </summary>
public class AIAudioSensorDataProvider : MonoBehaviour
{

}
