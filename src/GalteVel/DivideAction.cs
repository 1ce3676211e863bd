/*
 * On state entry, runs BinaryMathAction.DoAction with the DivideMethodAttribute marker.
 */
namespace GalteVel
{
    [MenuLocation("Math/Divide")]
    public class DivideAction : BinaryMathAction, IOnEnterHandler
    {
        public void OnEnter(Transition transition)
        {
            DoAction(typeof(DivideMethodAttribute));
        }
    }
}
