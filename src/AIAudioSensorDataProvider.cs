using UnityEngine;

/// <summary>
/// The noise of an AI character, heard by the AIAudioListener of others.
/// </summary>
public class AIAudioSensorDataProvider : Sensors.AudioSensorDataProvider
{

}
