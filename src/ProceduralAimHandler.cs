using UnityEngine;

/// <summary>
/// Moves a part of the weapon model between its hip pose and its aiming pose while zoomed, instead
/// of an aiming animation.
/// </summary>
public class ProceduralAimHandler : MonoBehaviour
{
    [SerializeField] Vector3 aimLocalPosition;
    [SerializeField] Vector3 aimLocalEulerAngles;
    /// <summary>
    /// Fraction of the remaining way covered per second.
    /// </summary>
    [SerializeField] float speed = 10f;

    Vector3 hipLocalPosition;
    Quaternion hipLocalRotation;
    bool aiming;

    void Awake()
    {
        hipLocalPosition = transform.localPosition;
        hipLocalRotation = transform.localRotation;
    }

    public void SetAimState(bool state)
    {
        aiming = state;
    }

    void Update()
    {
        float t = Mathf.Clamp01(speed * Time.deltaTime);
        Vector3 position = aiming ? aimLocalPosition : hipLocalPosition;
        Quaternion rotation = aiming ? Quaternion.Euler(aimLocalEulerAngles) : hipLocalRotation;
        transform.localPosition = Vector3.Lerp(transform.localPosition, position, t);
        transform.localRotation = Quaternion.Slerp(transform.localRotation, rotation, t);
    }
}
