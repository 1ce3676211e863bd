/*
 * On state entry, runs BinaryMathAction.DoAction with the MultiplyMethodAttribute marker.
 */
namespace GalteVel
{
    [MenuLocation("Math/Multiply")]
    public class MultiplyAction : BinaryMathAction, IOnEnterHandler
    {
        public void OnEnter(Transition transition)
        {
            DoAction(typeof(MultiplyMethodAttribute));
        }
    }
}
