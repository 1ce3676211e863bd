/*
 * Holds a machine's parts in one flat list, where a part's index is its ID. CreateStateMachine
 * builds a machine by adding an owner GameObjectVariable and then, through Initialize, a root
 * LayersGroup and a root VariablesGroup. Each part made by CreateStateMachineObject is appended to
 * the list, owned by this machine and wired so its OnChanged re-raises the machine's OnChanged.
 * Clone copies a template at runtime, matching parts by list position, and registers the copy for
 * global events. Collect destroys owned parts that no part references, then prunes the list and
 * notifies handlers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System.Linq;
using GalteVelReflectionUtility;

namespace GalteVel
{
    public class StateMachine : StateMachineObject
    {
        /// <summary>
        /// Raised for each part that CreateStateMachineObject adds. CreateStateMachine subscribes
        /// OnSomethingChanged here, so additions also raise OnChanged.
        /// </summary>
        [HideInInspector, SerializeField]
        private StateMachineObjectEvent onNewObjectAdded = new StateMachineObjectEvent();

        public StateMachineObjectEvent OnNewObjectAdded => onNewObjectAdded;

        /// <summary>
        /// Raised by DestroyObject after destruction, with the destroyed reference as its argument.
        /// </summary>
        [HideInInspector, SerializeField]
        private StateMachineObjectEvent onObjectDeleted = new StateMachineObjectEvent();

        public StateMachineObjectEvent OnObjectDeleted => onObjectDeleted;

        /// <summary>
        /// The index of a part in this list is its ID for GetObjectID, GetObjectByID and the group
        /// lookup in RestoreReferences. Removing an entry shifts the IDs of every later part down
        /// by one.
        /// </summary>
        [SerializeField, HideInInspector]
        private List<StateMachineObject> objects = new List<StateMachineObject>();
        [SerializeField]
        [TextArea(5, 50)]
        private string description;
        /// <summary>
        /// The variable named "Owner" that CreateStateMachine creates first; Clone points its
        /// GameObject at the object the copy runs on.
        /// </summary>
        [SerializeField, HideInInspector]
        private GameObjectVariable stateMachineOwner;
        [SerializeField, HideInInspector]
        protected LayersGroup layersGroup;
        [SerializeField, HideInInspector]
        protected VariablesGroup variablesGroup;

        public GameObjectVariable StateMachineOwner => stateMachineOwner;
        public LayersGroup LayersGroup => layersGroup;
        public VariablesGroup VariablesGroup => variablesGroup;

        /// <summary>
        /// Removing before adding keeps repeated calls from stacking duplicate handlers on a part.
        /// </summary>
        public void ResubscribeToAllChilds()
        {
            for (int i = 0; i < objects.Count; i++)
            {
                var obj = objects[i];
                if (obj)
                {
                    obj.OnChanged.RemoveListener(OnSomethingChanged);
                    obj.OnChanged.AddListener(OnSomethingChanged);
                }
            }
        }

        void OnSomethingChanged(StateMachineObject obj)
        {
            OnChanged.Invoke(obj);
        }

        /// <summary>
        /// Returns false only for the owner variable.
        /// </summary>
        public virtual bool CanBeSaved(StateMachineObject obj)
        {
            return obj != stateMachineOwner;
        }

        /// <summary>
        /// A variable counts as in place when it is neither the owner variable nor found by
        /// Contains on the variables group.
        /// </summary>
        public virtual bool IsInPlaceVariable(Variable variable)
        {
            return StateMachineOwner != variable && !VariablesGroup.Contains(variable, true);
        }

        public int GetObjectID(StateMachineObject obj)
        {
            return objects.IndexOf(obj);
        }

        /// <summary>
        /// Owner is cleared only when the part was actually in the list. Later parts' IDs shift
        /// down by one.
        /// </summary>
        public void RemoveFromStateMachine(StateMachineObject obj)
        {
            if (objects.Remove(obj))
            {
                obj.Owner = null;
            }
        }

        #region Events

        public void InvokeEvent(string eventName, object eventData = null)
        {
            LayersGroup.OnEvent(eventName, eventData);
        }

        /// <summary>
        /// Only Clone adds machines here; InvokeEventGlobal walks the list and OnDestroy removes
        /// entries.
        /// </summary>
        private static List<StateMachine> stateMachines = new List<StateMachine>();

        public static void InvokeEventGlobal(string eventName, object eventData = null)
        {
            // Destroyed Unity objects compare equal to null, so stale entries are pruned before
            // dispatch.
            stateMachines.RemoveAll(x => x == null);
            for (int i = 0; i < stateMachines.Count; i++)
            {
                stateMachines[i].InvokeEvent(eventName, eventData);
            }
        }

        #endregion

        #region Object access

        public T CreateStateMachineObject<T>() where T : StateMachineObject
        {
            return CreateStateMachineObject(typeof(T)) as T;
        }

        /// <summary>
        /// Returns the first part of type T in list order, or null when there is none.
        /// </summary>
        public T GetStateMachineObject<T>() where T : StateMachineObject
        {
            for (int i = 0; i < objects.Count; i++)
            {
                if (objects[i] is T)
                {
                    return objects[i] as T;
                }
            }
            return null;
        }

        public List<Variable> GetAllVariables()
        {
            // Builds two new lists on each call.
            return objects.FindAll(x => x is Variable).ConvertAll(obj => obj as Variable);
        }

        public StateMachineObject Find(Func<StateMachineObject, bool> predicate)
        {
            return Find<StateMachineObject>(predicate);
        }

        /// <summary>
        /// The query is lazy and reads the list when enumerated, not when called.
        /// </summary>
        public IEnumerable<T> FindAll<T>() where T : StateMachineObject
        {
            return objects.Where(val => val is T).Select(val => val as T);
        }

        public T Find<T>(Func<T, bool> predicate) where T : StateMachineObject
        {
            for (int i = 0; i < objects.Count; i++)
            {
                var val = objects[i] as T;
                // The cast yields null for null entries and other types, so the predicate never
                // receives null.
                if (val != null && predicate(val))
                {
                    return val;
                }
            }
            return null;
        }

        #endregion

        /// <summary>
        /// The copy has the template's runtime type and is flagged createdInRuntime through
        /// reflection on that private field. The owner variable only exists after
        /// RestoreReferences, so the GameObject assignment must follow it.
        /// </summary>
        public virtual StateMachine Clone(GameObject owner)
        {
            var stateMachine = CreateInstance(GetType()) as StateMachine;
            var createdInRuntimeFieldDescriptor = ReflectionUtility.GetDescriptor<StateMachineObject>().FieldsInfo.GetFieldDescriptor("createdInRuntime");
            createdInRuntimeFieldDescriptor.Info.SetValue(stateMachine, true);
            stateMachine.RestoreReferences(this);
            stateMachine.stateMachineOwner.GameObject = owner;
            stateMachines.Add(stateMachine);
            return stateMachine;
        }

        /// <summary>
        /// Runs for each copied Variable. When the template's owner was reused rather than copied,
        /// created is that same object, so the owner stays shared.
        /// </summary>
        protected virtual void TrySetAsStateMachineVariable(Variable variable, StateMachine original, Variable created)
        {
            if (variable == original.stateMachineOwner)
            {
                stateMachineOwner = created as GameObjectVariable;
            }
        }

        /// <summary>
        /// Builds a list parallel to the template's, so index i in both lists names the same part.
        /// Parts the template owns are instantiated, parts owned elsewhere are reused by reference,
        /// and null entries stay null so the indices still line up.
        /// </summary>
        protected virtual void RestoreReferences(StateMachine original)
        {
            if (objects == null)
            {
                objects = new List<StateMachineObject>();
            }
            objects.Clear();
            objects.Capacity = original.objects.Count;
            var originalIDFieldDescriptor = ReflectionUtility.GetDescriptor<StateMachineObject>().FieldsInfo.GetFieldDescriptor("originalID");
            // The clone takes the template's own OriginalID.
            originalIDFieldDescriptor.Info.SetValue(this, original.OriginalID);
            for (int i = 0; i < original.objects.Count; i++)
            {
                var originalObject = original.objects[i];
                StateMachineObject newObject = null;
                if (originalObject != null)
                {
                    if (originalObject.Owner != original)
                    {
                        newObject = originalObject;
                    }
                    else
                    {
                        newObject = Instantiate(originalObject);
                        // A template part at index 3 gets originalID 3, so
                        // GetObjectByOriginalID(3) on the clone finds its copy.
                        originalIDFieldDescriptor.Info.SetValue(newObject, i);
                    }
                }
                else
                {
                    Debug.LogWarning("Null object in the state machine " + i);
                }
                objects.Add(newObject);
                if (newObject is Variable)
                {
                    TrySetAsStateMachineVariable(originalObject as Variable, original, newObject as Variable);
                }
            }

            // The owner is written through the field by reflection for every part, shared ones
            // included, before any part restores its own references. Shared parts keep their own
            // links and get their real owner back at the end.
            var fieldDescriptor = ReflectionUtility.GetDescriptor<StateMachineObject>().FieldsInfo.GetFieldDescriptor("owner");
            // Shared parts are the same objects in both lists, so their owners are saved before
            // the next loop overwrites them.
            var owners = original.objects.ConvertAll(x => x ? x.Owner : null);
            for (int i = 0; i < objects.Count; i++)
            {
                if (objects[i])
                {
                    fieldDescriptor.Info.SetValue(objects[i], this);
                }
                else
                {
                    Debug.LogWarning("Null object in the state machine");
                }
            }
            // The template's IDs are valid here only because the two lists align by index.
            layersGroup = objects[original.layersGroup.ID] as LayersGroup;
            variablesGroup = objects[original.variablesGroup.ID] as VariablesGroup;

            for (int i = 0; i < objects.Count; i++)
            {
                var obj = objects[i];
                if (!obj)
                {
                    Debug.LogWarning("Null object in the state machine");
                    continue;
                }
                // Only copies restore references; a reused part would otherwise be rewired to this
                // clone.
                if (obj != original.objects[i])
                {
                    obj.RestoreReferences();
                }
            }
            for (int i = 0; i < objects.Count; i++)
            {
                if (objects[i] && objects[i] == original.objects[i])
                {
                    fieldDescriptor.Info.SetValue(objects[i], owners[i]);
                }
            }
        }

        /// <summary>
        /// The root groups, the owner variable and parts owned by another object survive Collect
        /// even when unreferenced. Null returns false.
        /// </summary>
        public virtual bool IsNotCollectable(StateMachineObject obj)
        {
            if (obj == null)
            {
                return false;
            }
            return obj == LayersGroup || obj == VariablesGroup || obj == stateMachineOwner || obj.Owner != this;
        }

        /// <summary>
        /// Every remaining part adds what it references to the set, garbage parts included. If A
        /// references B and nothing references A, this call destroys A, and B survives until a
        /// later call.
        /// </summary>
        public void Collect()
        {
            objects.RemoveAll(x => x == null);
            var cleanList = new HashSet<StateMachineObject>();
            for (int i = 0; i < objects.Count; i++)
            {
                if (objects[i] != null)
                {
                    objects[i].FindReferences(cleanList);
                }
            }
            var garbageToCollect = new List<StateMachineObject>();
            for (int i = 0; i < objects.Count; i++)
            {
                var obj = objects[i];
                if (!IsNotCollectable(obj))
                {
                    if (!cleanList.Contains(obj))
                    {
                        garbageToCollect.Add(obj);
                    }
                }
            }
            // Counts one per garbage entry, so handlers are notified only when something was
            // destroyed.
            int counter = 0;
            for (int i = 0; i < garbageToCollect.Count; i++)
            {
                var obj = garbageToCollect[i];
                if (garbageToCollect != null)
                {
                    if (obj != null && Application.isEditor)
                        Debug.Log("Cleaning " + obj.GetType().Name);
                    // The destroyed entry stays in the list until CallOnObjectCollected prunes it.
                    DestroyObject(obj);
                }
                counter++;
            }
            if (counter != 0)
            {
                CallOnObjectCollected();
            }
        }

        /// <summary>
        /// Does nothing until a layers group exists.
        /// </summary>
        public virtual void Update()
        {
            if (layersGroup != null)
            {
                layersGroup.UpdateGroup();
            }
        }

        /// <summary>
        /// Pruning and notification also run when obj is null.
        /// </summary>
        public void DeleteObject(StateMachineObject obj)
        {
            DestroyObject(obj);
            CallOnObjectCollected();
        }

        private void DestroyObject(StateMachineObject obj)
        {
            if (obj == null)
            {
                return;
            }
            // The true argument lets asset-backed parts be destroyed as well. Handlers receive a
            // reference that already compares equal to null.
            DestroyImmediate(obj, true);
            if (onObjectDeleted != null)
            {
                onObjectDeleted.Invoke(obj);
            }
        }

        /// <summary>
        /// IsSubclassOf is false for the type itself, so typeof(StateMachineObject) is rejected.
        /// The part is appended, so its ID equals the previous count. Owner is set before
        /// Initialize, OnNewObjectAdded fires after it, and the OnChanged subscription comes last.
        /// </summary>
        public StateMachineObject CreateStateMachineObject(Type type)
        {
            if (!type.IsSubclassOf(typeof(StateMachineObject)))
            {
                Debug.LogError("Can't create object not derived from StateMachineObject");
                return null;
            }
            var result = CreateInstance(type) as StateMachineObject;
            objects.Add(result);
            result.hideFlags = HideFlags.HideInHierarchy;
            // When IsInstance holds, new parts are flagged createdInRuntime, like parts copied by
            // Clone.
            if (IsInstance)
            {
                var createdInRuntimeFieldDescriptor = ReflectionUtility.GetDescriptor<StateMachineObject>().FieldsInfo.GetFieldDescriptor("createdInRuntime");
                createdInRuntimeFieldDescriptor.Info.SetValue(result, true);
            }
            result.Owner = this;
            if (result is IInitializableStateMachineObject)
            {
                (result as IInitializableStateMachineObject).Initialize();
            }
            if (onNewObjectAdded != null)
            {
                OnNewObjectAdded.Invoke(result);
            }
            result.OnChanged.AddListener(OnSomethingChanged);
            return result;
        }

        #region Creation

        /// <summary>
        /// The listeners are added first, so creating the owner and groups already raises
        /// OnChanged. The owner variable gets ID 0.
        /// </summary>
        public static T CreateStateMachine<T>(string name = null, string inPath = null) where T : StateMachine
        {
            var stateMachine = CreateInstance<T>();
            stateMachine.OnNewObjectAdded.AddListener(stateMachine.OnSomethingChanged);
            stateMachine.OnObjectDeleted.AddListener(stateMachine.OnSomethingChanged);
            stateMachine.stateMachineOwner = stateMachine.CreateStateMachineObject<GameObjectVariable>();
            stateMachine.stateMachineOwner.VariableName = "Owner";
            stateMachine.Initialize();
            return stateMachine;
        }

        #endregion

        public StateMachineObject GetObjectByID(int id)
        {
            // Out-of-range IDs return null instead of throwing.
            if (id < 0 || id >= objects.Count)
                return null;
            return objects[id];
        }

        /// <summary>
        /// Matches the originalID that RestoreReferences sets to the template index. Negative IDs
        /// return null without a search.
        /// </summary>
        public StateMachineObject GetObjectByOriginalID(int id)
        {
            if (id < 0)
                return null;
            return objects.Find(x => x.OriginalID == id);
        }

        protected void CallOnObjectCollected()
        {
            // Destroyed parts compare equal to null and are dropped here, which shifts later IDs,
            // before any handler runs.
            objects.RemoveAll(x => x == null);
            for (int i = 0; i < objects.Count; i++)
            {
                var handler = objects[i] as IObjectsRemovedHandler;
                if (handler != null)
                {
                    handler.OnObjectsCollected();
                }
            }
        }

        /// <summary>
        /// An override replaces this default layout: a root layers group with an actions layer and
        /// an event layer, then a root variables group.
        /// </summary>
        protected virtual void Initialize()
        {
            layersGroup = this.CreateStateMachineObject<LayersGroup>();
            layersGroup.GroupName = "Root";
            layersGroup.CreateSubObject<ActionsLayer>().LayerName = "Actions layer";
            var eventLayer = layersGroup.CreateSubObject<EventLayer>();
            eventLayer.LayerName = "Event layer";
            variablesGroup = this.CreateStateMachineObject<VariablesGroup>();
            variablesGroup.GroupName = "Root";
        }

        /// <summary>
        /// Unity calls this when the machine is destroyed, which keeps the global registry from
        /// holding it.
        /// </summary>
        void OnDestroy()
        {
            stateMachines.Remove(this);
        }

        /// <summary>
        /// Each part is deleted before the machine's own base deletion.
        /// </summary>
        public override void Delete()
        {
            for (int i = 0; i < objects.Count; i++)
            {
                objects[i].Delete();
            }
            base.Delete();
        }
    }
}
