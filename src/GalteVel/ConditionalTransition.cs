using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GalteVel
{
    /// <summary>
    /// A transition taken only while all its conditions hold. Cheaper conditions are checked
    /// first; secondary conditions (such as exit time) only after all the others hold.
    /// </summary>
    public class ConditionalTransition : Transition, IConditionalTransition, IOnEnterHandler, IOnExitHandler
    {
        [SerializeField]
        private List<Condition> conditions = new List<Condition>();

        private NodeExit exit;
        private bool primaryConditionsHeld;
        // The conditions by rising complexity, made on first check.
        private Condition[] ordered;

        public NodeExit Exit
        {
            get
            {
                if (exit == null)
                {
                    exit = Owner.Find<NodeExit>(x => x.HasTransition(this));
                }
                return exit;
            }
        }

        public bool ContainsCondition(Condition condition)
        {
            return conditions.Contains(condition);
        }

        public bool IsSatisfied
        {
            get
            {
                if (ordered == null || ordered.Length != conditions.Count)
                {
                    ordered = conditions.OrderBy(x => x.Complexity).ToArray();
                }
                for (int i = 0; i < ordered.Length; i++)
                {
                    var condition = ordered[i];
                    if (condition is ISecondaryCondition)
                    {
                        continue;
                    }
                    if (!condition.IsSatisfied)
                    {
                        if (primaryConditionsHeld)
                        {
                            primaryConditionsHeld = false;
                            ForEachSecondary(x => x.OnFailed());
                        }
                        return false;
                    }
                }
                if (!primaryConditionsHeld)
                {
                    primaryConditionsHeld = true;
                    ForEachSecondary(x => x.InitCondition());
                }
                for (int i = 0; i < ordered.Length; i++)
                {
                    if (ordered[i] is ISecondaryCondition && !ordered[i].IsSatisfied)
                    {
                        return false;
                    }
                }
                // The transition is taken now, so the next visit of the node starts afresh.
                primaryConditionsHeld = false;
                return true;
            }
        }

        public void OnEnter(Transition transition)
        {
            primaryConditionsHeld = false;
            // Conditions that listen while their node is current (a pushed button) start here.
            conditions.ForEach(x => (x as IOnEnterHandler)?.OnEnter(transition));
        }

        public void OnExit(Transition transition)
        {
            conditions.ForEach(x => (x as IOnExitHandler)?.OnExit(transition));
        }

        void ForEachSecondary(System.Action<ISecondaryCondition> action)
        {
            for (int i = 0; i < conditions.Count; i++)
            {
                var secondary = conditions[i] as ISecondaryCondition;
                if (secondary != null)
                {
                    action(secondary);
                }
            }
        }
    }
}
