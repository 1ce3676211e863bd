/*
 * Action with a menu path but no fields or behaviour of its own.
 */
using UnityEngine;

namespace GalteVel
{
    [MenuLocation("Unity/Objects/Find/Find object of type")]
    public class FindObjectOfType : Action
    {
    }
}
