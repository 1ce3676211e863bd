/*
 * On state entry, runs BinaryMathAction.DoAction with the SubstractMethodAttribute marker.
 */
namespace GalteVel
{
    [MenuLocation("Math/Substract")]
    public class SubstractAction : BinaryMathAction, IOnEnterHandler
    {
        public void OnEnter(Transition transition)
        {
            DoAction(typeof(SubstractMethodAttribute));
        }
    }
}
