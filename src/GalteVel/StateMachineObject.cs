/*
 * Base ScriptableObject for objects owned by a StateMachine. It tracks its owner and ID and raises
 * a change event. It also walks its own fields by reflection to find or rewire references to other
 * state machine objects. TraverseAllReferences does the walk, and RestoreReferences and
 * FindReferences supply its callbacks. Deletion goes through the owner when there is one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

using UnityEngine;
using UnityEngine.Events;

namespace GalteVel
{
    [Serializable]
    public class StateMachineObject : ScriptableObject
    {
        [HideInInspector]
        [SerializeField]
        StateMachineObjectEvent onChanged = new StateMachineObjectEvent();

        bool createdInRuntime;

        public StateMachineObjectEvent OnChanged => onChanged;

        int originalID = -1;

        public int OriginalID => originalID;

        /// <summary>
        /// True when an original ID is set or the object was created at runtime; with the defaults
        /// of -1 and false, it is false.
        /// </summary>
        public bool IsInstance => originalID != -1 || createdInRuntime;

        /// <summary>
        /// Not stored; each read asks Owner for this object's ID, and -1 means there is no owner.
        /// </summary>
        public int ID
        {
            get
            {
                if (Owner == null)
                    return -1;
                else
                    return Owner.GetObjectID(this);
            }
        }

        [HideInInspector]
        [SerializeField]
        StateMachine owner = null;
        public StateMachine Owner
        {
            get
            {
                return owner;
            }
            // The previous owner is told to drop this object before the field changes. The new
            // owner is not told anything here, and assigning the same owner again still removes
            // the object from it.
            set
            {
                StateMachine currentOwner = owner;
                if (currentOwner != null)
                    currentOwner.RemoveFromStateMachine(this);

                owner = value;
            }
        }

        public void NotifyOnChanged()
        {
            onChanged.Invoke(this);
        }

        public virtual void RestoreReferences()
        {
            RestoreReferences(this);
        }

        protected virtual void RestoreReferences(object obj)
        {
            TraverseAllReferences(obj,
                           RestoreField,
                            RestoreListItem);
        }

        /// <summary>
        /// The ID comes from the referenced object's own owner and is looked up in this object's
        /// owner. A reference into another machine is therefore swapped for the object with the
        /// same ID here, and a failed lookup leaves the field unchanged.
        /// </summary>
        void RestoreField(object obj, FieldInfo field, StateMachineObject currentValue)
        {
            StateMachineObject restoredValue = Owner.GetObjectByID(currentValue.ID);

            if (restoredValue)
            {
                field.SetValue(obj, restoredValue);
            }
        }

        /// <summary>
        /// Unlike a field, a list slot is overwritten even when the lookup finds nothing, which
        /// leaves null.
        /// </summary>
        void RestoreListItem(IList list, int index, StateMachineObject currentValue)
        {
            list[index] = Owner.GetObjectByID(currentValue.ID);
        }

        /// <summary>
        /// Fields are classified by their declared type. Only fields typed as StateMachineObject or
        /// a subclass reach fieldAction, and other values, including structs and object-typed
        /// fields, are descended into. List items are classified by their runtime type instead.
        /// </summary>
        protected void TraverseAllReferences(object obj,
                                           Action<object, FieldInfo, StateMachineObject> fieldAction,
                                           Action<IList, int, StateMachineObject> arrayAction)
        {
            if (obj == null)
                return;

            var descriptor = ReflectionHelper.GetDescriptorFor(obj.GetType());

            for (int i = 0; i < descriptor.FieldsCount; i++)
            {
                FieldInfo info = descriptor.GetFieldInfo(i);

                // Skips primitives, strings and the fields declared in StateMachineObject itself,
                // such as owner and onChanged, so the owner is not walked into.
                if (ShouldBeIgnodered(info.FieldType, info.DeclaringType))
                    continue;

                object fieldValue = info.GetValue(obj);

                if (fieldValue == null)
                {
                    continue;
                }

                if (IsStateMachineObject(info.FieldType))
                {
                    var stateMachineObject = fieldValue as StateMachineObject;

                    if (stateMachineObject != null)
                    {
                        fieldAction(obj, info, stateMachineObject);
                    }
                }
                else if (IsList(info.FieldType))
                {
                    IList list = fieldValue as IList;

                    if (list != null)
                    {
                        int count = list.Count;

                        for (int j = 0; j < count; j++)
                        {
                            object item = list[j];

                            if (item == null)
                                continue;

                            if (ShouldBeIgnodered(item.GetType()))
                                continue;

                            if (IsStateMachineObject(item.GetType()))
                            {
                                var stateMachineObject = item as StateMachineObject;

                                if (stateMachineObject != null)
                                {
                                    arrayAction(list, j, stateMachineObject);
                                }
                            }
                            else
                            {
                                TraverseAllReferences(item, fieldAction, arrayAction);
                            }
                        }
                    }
                }
                else
                {
                    TraverseAllReferences(fieldValue, fieldAction, arrayAction);
                }
            }
        }

        /// <summary>
        /// Adds each directly referenced object once, since the set drops duplicates. The
        /// referenced objects' own fields are not walked.
        /// </summary>
        public virtual void FindReferences(HashSet<StateMachineObject> references)
        {
            TraverseAllReferences(this,
                             delegate (object objValue, FieldInfo info, StateMachineObject currentValue) { references.Add(currentValue); },
                             delegate (IList list, int index, StateMachineObject currentValue) { references.Add(currentValue); });
        }

        static bool ShouldBeIgnodered(Type type, Type declaringType)
        {
            return ShouldBeIgnodered(type) || declaringType == typeof(StateMachineObject);
        }

        static bool ShouldBeIgnodered(Type type)
        {
            return type.IsPrimitive || type == typeof(string);
        }

        static bool IsStateMachineObject(Type type)
        {
            return type == typeof(StateMachineObject) || type.IsSubclassOf(typeof(StateMachineObject));
        }

        static bool IsList(Type type)
        {
            // Matches the non-generic IList interface by name, which both arrays and List<T>
            // implement.
            return type.GetInterface(typeof(IList).Name) != null;
        }

        /// <summary>
        /// Without an owner, the object is destroyed directly through DestroyObject.
        /// </summary>
        public virtual void Delete()
        {
            if (Owner != null)
            {
                Owner.DeleteObject(this);
            }
            else
            {
                DestroyObject(this);
            }
        }
    }
}
