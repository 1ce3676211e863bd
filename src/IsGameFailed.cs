using UnityEngine;
using GalteVel;

[MenuLocation("Gameplay/Is game failed")]
public class IsGameFailed : Condition
{
    [SerializeField]
    private bool invert;

    public override bool IsSatisfied
    {
        get
        {
            var isGameFailed = Player.Instance.IsGameFailed;
            // With invert false, this is true once the game has failed.
            if(!invert)
            {
                return isGameFailed;
            }
            else
            {
                return !isGameFailed;
            }
        }
    }
}
