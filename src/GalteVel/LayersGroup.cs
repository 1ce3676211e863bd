/*
 * A group of layers that passes per-update calls to every updatable layer, and events to every
 * event-handling member, in list order.
 */
using System;

namespace GalteVel
{
    [MenuLocation("Layers group")]
    public class LayersGroup : Group, IUpdatableGroup, IOnEventHandler, IAction
    {
        public void UpdateGroup()
        {
            for (int i = 0; i < objects.Count; i++)
            {
                var layer = objects[i] as IUpdatableLayer;
                if (layer != null)
                {
                    layer.UpdateLayer();
                }
            }
        }

        public void OnEvent(string eventName, object eventData = null)
        {
            for (int i = 0; i < objects.Count; i++)
            {
                var obj = objects[i] as IOnEventHandler;
                if (obj != null)
                {
                    obj.OnEvent(eventName, eventData);
                }
            }
        }

        public override bool CanBeAdded(Type type)
        {
            // Only strict subclasses of Layer are accepted. Layer itself and nested groups are
            // rejected, because the base rule is not consulted.
            return type.IsSubclassOf(typeof(Layer));
        }
    }
}
