/*
 * A named, serialized container of state machine objects that can nest other groups, forming a
 * tree used for creation, lookup and path naming. Subclasses narrow what may be added through
 * CanBeAdded. CreateSubObject checks that rule before asking the owning state machine to create
 * the object and storing it. Contains and GetObjectPath search the tree depth-first, and
 * OnObjectsCollected drops entries that have become null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using GalteVelReflectionUtility;

namespace GalteVel
{
    public abstract class Group : StateMachineObject, IObjectsRemovedHandler
    {
        [SerializeField]
        private string groupName = "Group";
        /// <summary>
        /// Empty or null names fall back to "Group".
        /// </summary>
        public string GroupName { get { return groupName; } set { if (string.IsNullOrEmpty(value)) groupName = "Group"; else groupName = value; } }

        public bool IsRoot
        {
            get
            {
                StateMachine owner = Owner;
                // A group with no owner, or one the owner holds as its layers or variables group,
                // is a root.
                return owner == null || owner.LayersGroup == this || owner.VariablesGroup == this;
            }
        }

        [SerializeField]
        protected List<StateMachineObject> objects = new List<StateMachineObject>();

        /// <summary>
        /// Returns null after logging when the type is rejected; otherwise the new object is listed
        /// in this group only, not in nested groups.
        /// </summary>
        public virtual StateMachineObject CreateSubObject(Type type)
        {
            if (!CanBeAdded(type))
            {
                Debug.LogError($"{type.Name} can't be added to group {GetType().Name}");
                return null;
            }
            StateMachineObject obj = Owner.CreateStateMachineObject(type);
            objects.Add(obj);
            return obj;
        }

        public T CreateSubObject<T>() where T: StateMachineObject, new()
        {
            return CreateSubObject(typeof(T)) as T;
        }

        /// <summary>
        /// Direct members are checked first; with includeChildren, nested groups are searched
        /// recursively in list order.
        /// </summary>
        public bool Contains(StateMachineObject obj, bool includeChildren)
        {
            if (objects.Contains(obj))
            {
                return true;
            }
            if (includeChildren)
            {
                for (int i = 0; i < objects.Count; i++)
                {
                    var group = objects[i] as Group;
                    if (group != null && group.Contains(obj, true))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public string GetObjectPath(StateMachineObject obj)
        {
            if (!Contains(obj, true))
            {
                return null;
            }
            StringBuilder builder = new StringBuilder();
            return GetObjectPath(obj, builder);
        }

        /// <summary>
        /// Appends this group's name, then descends into the first child group that holds the
        /// object. For example, root "Layers" holding group "AI", which holds the object, gives
        /// "Layers/AI". The object's own name is not part of the path.
        /// </summary>
        string GetObjectPath(StateMachineObject obj, StringBuilder builder)
        {
            if (builder.Length != 0)
            {
                builder.Append('/');
            }
            builder.Append(GroupName);
            if (Contains(obj, false))
            {
                return builder.ToString();
            }
            for (int i = 0; i < objects.Count; i++)
            {
                var group = objects[i] as Group;
                if (group != null && group.Contains(obj, true))
                {
                    return group.GetObjectPath(obj, builder);
                }
            }
            return null;
        }

        /// <summary>
        /// By default accepts this group's own type, its subclasses and any subclass of Group, so
        /// nested groups are allowed.
        /// </summary>
        public virtual bool CanBeAdded(Type type)
        {
            Type t = GetType();
            return t == type || type.IsSubclassOf(t) || type.IsSubclassOf(typeof (Group));
        }

        public virtual void OnObjectsCollected()
        {
            objects.RemoveAll((x) => x == null);
        }

    }
}
