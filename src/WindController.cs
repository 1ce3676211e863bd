/*
 * Randomly varies a WindZone and its wind sound. Five coroutines start together in Start and run
 * independently. Each one picks a new value within its min and max, applies it, and waits a random
 * number of seconds before repeating.
 */
using UnityEngine;

[RequireComponent(typeof(WindZone))]
public class WindController : MonoBehaviour
{
    /// <summary>
    /// Both curves are read at windMain divided by maxMain, so the strongest possible wind maps to
    /// 1 on their time axis.
    /// </summary>
    [SerializeField]
    private AnimationCurve pitchOverMain = AnimationCurve.Linear(0, 0.9f, 1, 1.1f);
    [SerializeField]
    private AnimationCurve volumeOverMain = AnimationCurve.Linear(0, 0, 1, 1);
    [Space]
    [SerializeField]
    private float minDirectionChangeTime = 10;
    /// <summary>
    /// Used as the upper bound, in seconds, of the wait between direction changes.
    /// </summary>
    [SerializeField]
    private float maxDirectionChangeSpeed = 60;
    [Space]
    [SerializeField]
    private float minMainChangeTime = 10;
    [SerializeField]
    private float maxMainChangeTime = 60;
    [SerializeField]
    private float minMain = 0.2f;
    [SerializeField]
    private float maxMain = 1.5f;
    [Space]
    [SerializeField]
    private float minTurbulenceChangeTime = 10;
    [SerializeField]
    private float maxTurbulenceChangeTime = 60;
    [SerializeField]
    private float minTurbulence = 0.2f;
    [SerializeField]
    private float maxTurbulence = 1.5f;
    [Space]
    [SerializeField]
    private float minFrequencyChangeTime = 10;
    [SerializeField]
    private float maxFrequencyChangeTime = 60;
    [SerializeField]
    private float minFrequency = 0.005f;
    [SerializeField]
    private float maxFrequency = 0.03f;
    [Space]
    [SerializeField]
    private float minMagnitudeChangeTime = 10;
    [SerializeField]
    private float maxMagnitudeChangeTime = 60;
    [SerializeField]
    private float minMagnitude = 0.005f;
    [SerializeField]
    private float maxMagnitude = 0.03f;

    private AudioSource windSound;
    private WindZone zone;

    private void Start()
    {
        windSound = GetComponent<AudioSource>();
        // RequireComponent guarantees the WindZone, but windSound is null unless an AudioSource is
        // also on this object, and UpdateMain sets its volume and pitch.
        zone = GetComponent<WindZone>();

        StartCoroutine(DirectionUpdate());
        StartCoroutine(UpdateMain());
        StartCoroutine(UpdateTurbulence());
        StartCoroutine(UpdateFrequency());
        StartCoroutine(UpdateMagnitude());
    }

    private System.Collections.IEnumerator UpdateMagnitude()
    {
        while (true)
        {
            zone.windPulseMagnitude = Random.Range(minMagnitude, maxMagnitude);
            // Float Random.Range includes both ends, so with the defaults each wait lasts from 10
            // to 60 seconds.
            yield return new WaitForSeconds(Random.Range(minMagnitudeChangeTime, maxMagnitudeChangeTime));
        }
    }

    private System.Collections.IEnumerator UpdateTurbulence()
    {
        while (true)
        {
            zone.windTurbulence = Random.Range(minTurbulence, maxTurbulence);
            yield return new WaitForSeconds(Random.Range(minTurbulenceChangeTime, maxTurbulenceChangeTime));
        }
    }

    private System.Collections.IEnumerator UpdateFrequency()
    {
        while (true)
        {
            zone.windPulseFrequency = Random.Range(minFrequency, maxFrequency);
            yield return new WaitForSeconds(Random.Range(minFrequencyChangeTime, maxFrequencyChangeTime));
        }
    }

    private System.Collections.IEnumerator UpdateMain()
    {
        while (true)
        {
            zone.windMain = Random.Range(minMain, maxMain);
            // With the defaults, windMain 0.75 gives 0.5, so the linear curves yield volume 0.5
            // and pitch 1.0.
            windSound.volume = volumeOverMain.Evaluate(zone.windMain / maxMain);
            windSound.pitch = pitchOverMain.Evaluate(zone.windMain / maxMain);
            yield return new WaitForSeconds(Random.Range(minMainChangeTime, maxMainChangeTime));
        }
    }

    private System.Collections.IEnumerator DirectionUpdate()
    {
        while (true)
        {
            // Only the yaw changes, since a directional WindZone blows along its transform's
            // forward axis.
            transform.rotation = Quaternion.Euler(0, Random.Range(0f, 360f), 0);
            yield return new WaitForSeconds(Random.Range(minDirectionChangeTime, maxDirectionChangeSpeed));
        }
    }
}
