/*
 * A node enter behaviour with no state or members of its own beyond an empty constructor.
 */
namespace GalteVel
{
    public class MultiNodeEnterBehaviour : NodeBehaviour
    {
        public MultiNodeEnterBehaviour()
        {

        }
    }
}
