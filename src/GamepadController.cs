/*
 * Reads the gamepad stick axes, returning move input unchanged and look input through a
 * sign-preserving square curve.
 */
using UnityEngine;
/// <summary>
/// A component to handle gamepad input
/// </summary>
public class GamepadController : MonoBehaviour
{
    public Vector2 LookInput
    {
        get
        {
            Vector2 val = new Vector2(Input.GetAxis("Look Horizontal"), Input.GetAxis("Look Vertical"));
            Vector2 valAbs = new Vector2(Mathf.Abs(val.x), Mathf.Abs(val.y));
            // Each axis becomes its value times its absolute value, then a quarter of that. For
            // example, 0.5 gives 0.0625 and -1 gives -0.25.
            return Vector2.Scale(val, valAbs) * 0.25f;
        }
    }

    public Vector2 MoveInput => new Vector2(Input.GetAxis("Gamepad Horizontal"), Input.GetAxis("Gamepad Vertical"));
}
