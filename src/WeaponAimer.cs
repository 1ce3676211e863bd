/*
 * Each LateUpdate passes the aim target to a child Aimer and then turns the head toward a smoothed
 * look point. The head is posed through a helper transform. Its rotation is rate-limited and
 * clamped around its starting local rotation, then copied to the head bone from the helper's first
 * child.
 */
using TacticalAI;
using UnityEngine;

public class WeaponAimer : MonoBehaviour
{
    [SerializeField]
    private bool updateAim = true;

    [SerializeField] [Range(0f, 1f)]
    private float weight = 1;
    [SerializeField]
    private Transform target;
    [SerializeField]
    private Transform headTarget;

    [SerializeField]
    private float lerpOfAimChangeSpeed = 1;

    [SerializeField] [Range(0f, 1f)]
    private float maxAngleToAim = 1;

    [SerializeField]
    private float rotationSpeed = 40;
    [SerializeField]
    private float maxAngle = 45;
    [SerializeField]
    private float headSpeed = 5f;
    [SerializeField]
    private float maxHeadRotation = 30;

    public Transform Target
    {
        get => target;
        set => target = value;
    }

    public float Weight
    {
        get => weight;
        set => weight = Mathf.Clamp01(value);
    }

    public Transform HeadTarget
    {
        get => headTarget;
        set
        {
            headTarget = value;

            // Snaps the smoothed point to the new target so the head does not sweep over from the
            // old position.
            if (headTarget)
            {
                lookAtPosition = HeadTarget.position;
            }
        }
    }

    private float lerpOfAim;

    [SerializeField]
    private Transform headBone;
    [SerializeField]
    private Transform headAimer;
    [SerializeField]
    private Transform angleMeasureAnchor;
    [SerializeField]
    private Transform spine;
    [SerializeField]
    private Transform aimingPosition;

    private Vector3 lookAtPosition;

    private Quaternion originalLocalRotationOfHeadAimer;
    private Quaternion originalLocalAimerHelperRotation;

    private BaseScript script;

    private Quaternion originalSpineRotation;
    private Quaternion childAimOriginalRotation;

    private int lastFrameUpdate = -1;

    private Aimer aimer;

    private void Awake()
    {
        aimer = GetComponentInChildren<Aimer>();
    }

    private void Start()
    {
        // Needs spine, angleMeasureAnchor and headAimer assigned, and headAimer must have at least
        // one child.
        originalSpineRotation = spine.transform.localRotation;
        originalLocalAimerHelperRotation = angleMeasureAnchor.localRotation;
        originalLocalRotationOfHeadAimer = headAimer.localRotation;

        childAimOriginalRotation = headAimer.GetChild(0).localRotation;

        script = GetComponent<BaseScript>();
    }

    private void LateUpdate()
    {
        UpdateAiming();
        UpdateHead();
    }

    public void UpdateHead()
    {
        var oldRotation = headAimer.transform.rotation;

        if (headTarget != null)
        {
            // Moves a Time.deltaTime fraction of the remaining distance each frame, about 1/60 at
            // 60 fps, so the point trails a moving target.
            lookAtPosition = Vector3.Lerp(lookAtPosition, HeadTarget.position, Time.deltaTime);
            headAimer.LookAt(lookAtPosition, Vector3.up);
        }
        else
        {
            // Without a target the helper returns to its starting pose, still eased by the steps
            // below.
            headAimer.localRotation = originalLocalRotationOfHeadAimer;
        }

        var newRotation = headAimer.transform.rotation;
        // Turns at most headSpeed degrees per second away from last frame's rotation. With the
        // default of 5, that is about 0.083 degrees per frame at 60 fps.
        headAimer.transform.rotation = Quaternion.RotateTowards(oldRotation, newRotation, Time.deltaTime * headSpeed);

        // Keeps the helper within maxHeadRotation degrees of its starting local rotation, 30 by
        // default.
        headAimer.transform.localRotation = Quaternion.RotateTowards(originalLocalRotationOfHeadAimer, headAimer.transform.localRotation, maxHeadRotation);

        headBone.transform.rotation = headAimer.GetChild(0).rotation;
    }

    public void UpdateAiming()
    {
        if (aimer)
            aimer.Target = target;
    }
}
