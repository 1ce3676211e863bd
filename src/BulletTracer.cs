/*
 * Draws each shot reported by the sibling HitMaker as a debug ray of the shot's length, visible
 * for rayLifetime seconds. It subscribes in Start and unsubscribes on disable.
 */
using UnityEngine;

[RequireComponent(typeof(HitMaker))]
public class BulletTracer : MonoBehaviour
{
    [SerializeField] float rayLifetime = 8;
    [SerializeField] Color rayColor = Color.red;
    private void Start()
    {
        GetComponent<HitMaker>().OnMakeShoot += ShowBullet;
    }

    void ShowBullet(Vector3 origin, Vector3 direction, float distance, bool isSecondary)
    {
        Debug.DrawRay(origin,direction*distance,rayColor,rayLifetime);
    }

    private void OnDisable()
    {
        GetComponent<HitMaker>().OnMakeShoot -= ShowBullet;
    }
}
