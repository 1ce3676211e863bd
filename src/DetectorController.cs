/*
 * Drives a detector's marker and sound from its ZoneDetector children. LateUpdate picks the
 * detector with the highest Level among those touching colliders and raycasts along the camera
 * view for that detector's nearest unblocked damage zone. It then eases targetDistance toward the
 * hit distance, or back to disabledPosition when nothing is hit. Refraction, alpha and pitch
 * follow curves of that distance, and volume follows the level. Scene events hide the object on
 * the global map, and the player's death mutes the sound.
 */
using UnityEngine;

public class DetectorController : MonoBehaviour
{
    [SerializeField]
    private GameObject marker = null;
    [SerializeField]
    private float minDistance = 2f;
    [SerializeField]
    private float resetSpeed = 5f;
    [SerializeField]
    private AnimationCurve distortionOverDistance = null;
    [SerializeField]
    private AnimationCurve alphaOverDistance = null;
    [SerializeField]
    private AnimationCurve pitchOverDistance = null;
    [SerializeField]
    private AudioSource source = null;
    private Renderer markerRenderer = null;

    private float disabledPosition;
    private float targetDistance;
    private ZoneDetector[] detectors;

    private int refractionID;
    private int colorID;
    private bool mute;

    private void Start()
    {
        EventManager.Instance.OnBeforeSceneChanged += OnBeforeSceneChanged;
        EventManager.Instance.OnSceneChanged += OnSceneChanged;
        
        refractionID = Shader.PropertyToID("_Refraction");
        colorID = Shader.PropertyToID("_TintColor");

        // The larger last key time of the distortion and alpha curves is where both curves end, so
        // easing toward it fades the marker out. Both curves need at least one key.
        disabledPosition = Mathf.Max(
            distortionOverDistance.keys[distortionOverDistance.length - 1].time,
            alphaOverDistance.keys[alphaOverDistance.length - 1].time);

        targetDistance = disabledPosition;

        detectors = GetComponentsInChildren<ZoneDetector>();
        markerRenderer = marker.GetComponent<Renderer>();

        if (GlobalMapController.IsGlobalMapLevel)
        {
            gameObject.SetActive(false);
        }
        
        EventManager.Instance.OnPlayerDie += OnPlayerDie;
    }

    private void OnPlayerDie(Player player)
    {
        mute = true;
    }

    private void OnBeforeSceneChanged(Transfer transfer)
    {
        gameObject.SetActive(false);
    }

    private void OnSceneChanged(Transfer transfer)
    {
        gameObject.SetActive(!GlobalMapController.IsGlobalMapLevel);
    }

    private void OnDestroy()
    {
        EventManager.Instance.OnBeforeSceneChanged -= OnBeforeSceneChanged;
        EventManager.Instance.OnSceneChanged -= OnSceneChanged;
        EventManager.Instance.OnPlayerDie -= OnPlayerDie;
    }

    void LateUpdate()
    {
        // The material is set from the previous frame's targetDistance, before this frame's search
        // updates it.
        float distortionValue = distortionOverDistance.Evaluate(targetDistance);
        markerRenderer.material.SetFloat(refractionID, distortionValue);
        Color color = markerRenderer.material.GetColor(colorID);
        color.a = Mathf.Clamp01(alphaOverDistance.Evaluate(targetDistance));
        markerRenderer.material.SetColor(colorID, color);

        ZoneDetector closestDetector = null;
        // Starting at float.MinValue lets any level win. Only detectors with at least one collider
        // count, and the highest Level is chosen.
        float closestDistance = float.MinValue;

        for (int i = 0; i < detectors.Length; i++)
        {
            if (detectors[i] != null)
            {
                float rawDistance = detectors[i].Level;
                if (detectors[i].CollidersCount != 0 && rawDistance > closestDistance)
                {
                    closestDistance = rawDistance;
                    closestDetector = detectors[i];
                }
            }
        }

        if (closestDetector == null)
        {
            source.volume = 0;
            // Each frame closes a fraction deltaTime*resetSpeed of the gap, for example 0.016*5 =
            // 0.08.
            targetDistance = Mathf.Lerp(targetDistance, disabledPosition, Time.deltaTime * resetSpeed);
            return;
        }

        FPCamera cam = Singleton<Player>.Instance.FPCamera;

        for (int i = 0; i < detectors.Length; i++)
        {
            ZoneDetector item = detectors[i];
            float distance = 0f;

            // Every detector is raycast so that each one updates its active colliders. Only the
            // chosen detector sets the pitch and targetDistance and moves the marker.
            if (UpdateDetector(item, out distance))
            {
                if (closestDetector == item)
                {
                    source.pitch = pitchOverDistance.Evaluate(distance);
                    targetDistance = Mathf.Lerp(targetDistance, distance, Time.deltaTime * resetSpeed);

                    // The marker sits on the camera's forward ray at the hit distance, never
                    // nearer than minDistance, and is turned toward the camera.
                    marker.transform.position = cam.transform.position + cam.transform.forward * Mathf.Max(minDistance, distance);
                    marker.transform.LookAt(cam.transform, Vector3.up);
                }
            }
            else
            {
                if (closestDetector == item)
                {
                    targetDistance = Mathf.Lerp(targetDistance, disabledPosition, Time.deltaTime * resetSpeed);
                }
            }
        }

        // Volume is the chosen Level clamped to the range 0..1, and it stays zero after the
        // player's death.
        source.volume = mute ? 0f : Mathf.Clamp01(closestDistance);
    }

    private bool UpdateDetector(ZoneDetector detectorToUse, out float distance)
    {
        FPCamera cam = Singleton<Player>.Instance.FPCamera;
        Ray ray = new Ray(cam.transform.position, cam.transform.forward);
        RaycastHit nearestColliderInfo = new RaycastHit();

        distance = 0;
        // Seeding the distance with CastDistance makes it the raycast range. Each accepted hit
        // lowers the range, so later colliders count only if they are nearer.
        nearestColliderInfo.distance = detectorToUse.CastDistance;

        for (int j = 0; j < detectorToUse.CollidersCount; j++)
        {
            Collider col = detectorToUse.GetCollider(j);

            if (col == null)
            {
                continue;
            }

            if (col.GetComponent<DamageZone>() == null)
            {
                continue;
            }

            RaycastHit hit;

            if (col.Raycast(ray, out hit, nearestColliderInfo.distance))
            {
                var distanceBetweenDestinations = cam.transform.position - hit.collider.transform.position;

                // The blocking check reaches 80% of the distance to the collider's transform
                // position, for example 8 units for a zone centred 10 units away. A blocker in
                // that range marks the collider inactive.
                if (!Physics.Raycast(ray, distanceBetweenDestinations.magnitude * 0.8f,
                    (int) detectorToUse.BlockingMask))
                {
                    nearestColliderInfo = hit;
                    detectorToUse.SetActive(col);
                }
                else
                {
                    detectorToUse.SetInactive(col);
                }
            }
        }


        // A default RaycastHit has no collider, so this is true only if some collider was
        // accepted.
        if (nearestColliderInfo.collider != null)
        {
            distance = nearestColliderInfo.distance;
            return true;
        }
        else
        {
            return false;
        }
    }
}
