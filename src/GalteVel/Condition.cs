/*
 * Base for transition conditions. Subclasses report IsSatisfied and may raise Complexity above its
 * default of 0. Parent lazily finds the ConditionalTransition in Owner that contains this
 * condition, searching again while none is found.
 */
namespace GalteVel
{
    public abstract class Condition : StateMachineObject
    {
        ConditionalTransition parent;

        public abstract bool IsSatisfied
        {
            get;
        }

        public virtual int Complexity
        {
            get
            {
                return 0;
            }
        }

        public ConditionalTransition Parent
        {
            get
            {
                if (parent == null)
                    parent = Owner.Find<ConditionalTransition>(x => x.ContainsCondition(this));

                return parent;
            }
        }
    }
}
