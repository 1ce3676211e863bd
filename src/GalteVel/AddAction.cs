/*
 * On state entry, runs BinaryMathAction.DoAction with the AddMethodAttribute marker.
 */
namespace GalteVel
{
    [MenuLocation("Math/Add")]
    public class AddAction : BinaryMathAction, IOnEnterHandler
    {
        public void OnEnter(Transition transition)
        {
            DoAction(typeof(AddMethodAttribute));
        }
    }
}
