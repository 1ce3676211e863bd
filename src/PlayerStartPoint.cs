/*
 * Marker component. On a new game, MainMenuController finds one of these in the start level and
 * moves the player to its position and rotation.
 */
using UnityEngine;

public class PlayerStartPoint : MonoBehaviour
{

}
