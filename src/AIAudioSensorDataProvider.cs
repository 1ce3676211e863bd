using UnityEngine;

/// <summary>
/// The noise an object makes for AIAudioListener: its loudness, heard fully at its position and
/// falling off linearly to nothing at hearingDistance.
/// </summary>
public class AIAudioSensorDataProvider : MonoBehaviour
{
    [SerializeField] float loudness = 10f;
    [SerializeField] float hearingDistance = 20f;

    public float GetVolume(Vector3 listenerPosition)
    {
        float distance = Vector3.Distance(transform.position, listenerPosition);
        return loudness * Mathf.Clamp01(1f - distance / hearingDistance);
    }
}
