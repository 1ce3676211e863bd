// Stand-in for the first-person package's camera: it serves its Camera, transform and look
// direction, takes a rotation, keeps its states and a shake force, and calls BobStepCallback at
// each step of the walking player (every stepLength metres on the ground).
using System;
using UnityEngine;

public class FPCamera : FPComponent
{
    [SerializeField]
    float stepLength = 1.8f;

    static FPCamera current;

    FPController controller;
    float walked;

    public event Action BobStepCallback;

    public Camera Camera => GetComponent<Camera>();

    public Transform Transform => transform;

    public Vector3 Forward => transform.forward;

    /// <summary>The shake the weapons add (AddForce2); it fades out.</summary>
    public Vector2 Force { get; private set; }

    void Awake()
    {
        controller = GetComponentInParent<FPController>();
        FPPlayerEventHandler handler = EventHandler;
        if (handler != null)
        {
            handler.Rotation.Get = () => new Vector2(transform.eulerAngles.x, transform.eulerAngles.y);
            handler.Rotation.Set = angles => SetRotation(new Vector3(angles.x, angles.y, 0f));
        }
    }

    void OnEnable()
    {
        current = this;
    }

    void Update()
    {
        Force *= 1f - Mathf.Clamp01(Time.deltaTime * 10f);
        if (controller == null || !controller.Grounded)
            return;
        walked += controller.Velocity.magnitude * Time.deltaTime;
        if (walked >= stepLength)
        {
            walked = 0f;
            BobStepCallback?.Invoke();
        }
    }

    /// <summary>Shakes the current player camera.</summary>
    public static void AddForce2(Vector2 force)
    {
        if (current != null)
            current.Force += force;
    }

    /// <summary>Looks along the given angles: yaw turns the player, pitch the camera.</summary>
    public void SetRotation(Vector3 eulerAngles)
    {
        if (controller != null && controller.transform != transform)
        {
            controller.transform.rotation = Quaternion.Euler(0f, eulerAngles.y, 0f);
            transform.localRotation = Quaternion.Euler(eulerAngles.x, 0f, 0f);
        }
        else
        {
            transform.rotation = Quaternion.Euler(eulerAngles.x, eulerAngles.y, 0f);
        }
    }

    /// <summary>The zoom has no easing here, so it is always at its target.</summary>
    public void SnapZoom()
    {
    }

    public override void ResetState()
    {
        base.ResetState();
        Force = Vector2.zero;
    }
}
