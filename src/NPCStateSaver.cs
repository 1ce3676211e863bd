/*
 * Persists every INPCStateProvider on an NPC under a per-object save key. On Awake it subscribes
 * SaveState to the global save event and loads any existing save at once. Saving records each
 * provider on the object and its children, plus those under root, as a component type name paired
 * with a JSON state. Loading finds the matching component and starts its RestoreState coroutine as
 * a task.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

public class NPCStateSaver : MonoBehaviour, IEnableHandler
{
    [SerializeField]
    Transform root;
    [SerializeField]
    string key;

    /// <summary>
    /// The stored key is this prefix followed by key, so each NPC needs its own key to get its own
    /// entry.
    /// </summary>
    static readonly string prefix = "NPC State: ";

    public string Key => key;

    private void Awake()
    {
        EventManager.Instance.OnSaveGame += SaveState;
        LoadState();
    }

    private void OnDestroy()
    {
        EventManager.Instance.OnSaveGame -= SaveState;
    }

    public void EnableAI()
    {
        // Passing true includes components on inactive objects, so their handlers are enabled too.
        var scripts = GetComponentsInChildren<IEnableAIHandler>(true);
        foreach (var script in scripts)
        {
            script.EnableAI();
        }
    }

    public void SaveState()
    {
        PlayerSaveManager.AddSave(prefix + key, new StateHolder(gameObject, root));
    }

    public void LoadState()
    {
        var saveKey = prefix + key;
        if (PlayerSaveManager.HasKey(saveKey))
        {
            var data = PlayerSaveManager.LoadSave<StateHolder>(saveKey);
            data.RestoreTo(gameObject, root);
        }
    }

    void IEnableHandler.OnObjectEnabled()
    {
        EnableAI();        
    }

    [System.Serializable]
    public class StateHolder
    {
        [SerializeField, JsonProperty]
        List<State> states = new List<State>();

        public StateHolder() { }

        public StateHolder(GameObject obj, Transform root)
        {
            states = new List<State>();
            SaveComponents(obj.GetComponentsInChildren<INPCStateProvider>(true));
            if (root != null)
                SaveComponents(root.GetComponentsInChildren<INPCStateProvider>(true));
        }

        void SaveComponents(INPCStateProvider[] components)
        {
            for (int i = 0; i < components.Length; i++)
            {
                states.Add(new State(components[i]));
            }
        }

        /// <summary>
        /// Returns true when at least one state found no matching component. The other states still
        /// start restoring.
        /// </summary>
        public bool RestoreTo(GameObject obj, Transform root)
        {
            var result = false;
            for (int i = 0; i < states.Count; i++)
            {
                if (!states[i].TryRestoreTo(obj, root))
                    result = true;
            }
            return result;
        }
    }

    [System.Serializable]
    public class State
    {
        [SerializeField, JsonProperty]
        string componentName;
        [SerializeField, JsonProperty]
        string state;

        public T GetState<T>() where T : class
        {
            // The inner state string is read with Unity's JsonUtility, not Newtonsoft, so T must
            // be a class JsonUtility can fill.
            return JsonUtility.FromJson<T>(state);
        }

        public void GetState<T>(out T state) where T : class
        {
            state = GetState<T>();
        }

        public bool TryRestoreTo(GameObject obj, Transform root)
        {
            // Looks on the object itself first, then under root. If root is null, the object's
            // own children are searched instead.
            MonoBehaviour comp = obj.GetComponent(componentName) as MonoBehaviour;
            var interfaceRef = comp as INPCStateProvider;
            if (interfaceRef == null)
            {
                comp = (root != null ? root : obj.transform).GetComponentInChildren(Type.GetType(componentName)) as MonoBehaviour;
                interfaceRef = comp as INPCStateProvider;
            }
            if (interfaceRef == null)
                return false;
            // The restore coroutine is handed to the task manager with comp as its host, so it may
            // not have finished when this returns.
            TaskManager.Instance.StartUnityTask(comp, interfaceRef.RestoreState(this));
            return true;
        }

        public State() { }

        public State(INPCStateProvider provider)
        {
            var correctedComponent = provider as MonoBehaviour;
            if (correctedComponent == null)
            {
                Debug.LogError("Provider should be component");
                return;
            }
            // The full type name is stored so TryRestoreTo can find the component again by name.
            componentName = correctedComponent.GetType().FullName;
            state = JsonUtility.ToJson(provider.GetState());
        }
    }
}
