/*
 * Holds the clips for attaching and detaching and exposes them read-only.
 */
using UnityEngine;
public class AttachmentSounds : MonoBehaviour {
    [SerializeField] AudioClip attach;
    [SerializeField] AudioClip detach;

    public AudioClip Attach => attach;
    public AudioClip Detach => detach;
}
