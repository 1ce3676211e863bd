/*
 * Moves this object to the player's first-person camera position in LateUpdate, so camera moves
 * made during Update in the same frame are included; it does nothing while the player or camera is
 * missing.
 */
using UnityEngine;

public class PlayerFollower : MonoBehaviour
{
    private void LateUpdate()
    {
        var player = Player.Instance;
        if (player == null) return;

        var camera = player.FPCamera;
        if (camera == null) return;

        transform.position = camera.transform.position;
    }
}
