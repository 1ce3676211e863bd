/*
 * Offers its clip to the Firearm found among its parents at Awake, registered only while this
 * component is enabled; without such a parent it does nothing.
 */
using UnityEngine;

public class ShootSoundOverrider : MonoBehaviour
{
    [SerializeField]
    AudioClip   clip;

    Firearm     firearm;

    public AudioClip Clip { get { return clip; } }

    void Awake()
    {
        firearm = GetComponentInParent<Firearm>();
    }
    void OnEnable()
    {
        if (firearm)
        {
            firearm.RegisterShootSoundOverrider(this);
        }
    }
    void OnDisable()
    {
        if (firearm)
        {
            firearm.UnregisterShootSoundOverrider(this);
        }
    }
}
