/*
 * Saves and restores a list of named flags for an object with a UniqueId and, on load, fires the
 * UnityEvents configured for those names. Start subscribes Save to the save event, waits until the
 * item database reports ready, then loads. AddState and RemoveState change the list between saves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class StateSaverLoadingEvent
{
    [SerializeField]
    private string stateName;
    [SerializeField]
    private UnityEvent onStateLoaded;

    public string StateName
    {
        get
        {
            return stateName;
        }
    }
    public UnityEvent OnStateLoaded
    {
        get
        {
            return onStateLoaded;
        }
    }
}

[Serializable]
public class StateSaverStates
{
    [SerializeField]
    private List<string> states = new List<string>();
    public List<string> States
    {
        get
        {
            return states;
        }
    }
}

/// <summary>
/// Keeps a set of state names per UniqueId. On load it fires the UnityEvent configured for each
/// stored name.
/// </summary>
public class StateSaver : MonoBehaviour
{
    [SerializeField]
    private List<StateSaverLoadingEvent> events = new List<StateSaverLoadingEvent>();

    private StateSaverStates state = new StateSaverStates();

    private UniqueId id;
    public UniqueId Id
    {
        get
        {
            if (id == null)
            {
                id = GetComponent<UniqueId>();
            }
            return id;
        }
    }

    public void AddState(string state)
    {
        // Duplicates are ignored, so each name is stored once.
        if (this.state.States.Find(x => x == state) != null)
        {
            return;
        }
        this.state.States.Add(state);
    }
    public void RemoveState(string state)
    {
        // Removes every copy; a name that is not present changes nothing.
        this.state.States.RemoveAll(x => x == state);
    }
    public void RemoveAllStates()
    {
        state.States.Clear();
    }

	/// <summary>
	/// Checks at the end of every frame until ItemDatabase is ready; if it is already ready, the
	/// coroutine finishes without waiting.
	/// </summary>
	protected IEnumerator WaitForDatabaseIsReady()
	{
		WaitForEndOfFrame wait = new WaitForEndOfFrame();
        while(!Singleton<ItemDatabase>.Instance.Ready)
        {
            yield return wait;
        }
	}

	private IEnumerator Start()
    {
        // Save is hooked up before the wait, so a save during the wait writes the list as it is
        // then.
        EventManager.Instance.OnSaveGame += Save;

        yield return StartCoroutine(WaitForDatabaseIsReady());

        Load();
    }
    protected void OnDestroy()
    {
        EventManager.Instance.OnSaveGame -= Save;
    }

    public void Save()
    {
        // Without a UniqueId on this object, nothing is saved or loaded.
        if (Id == null)
        {
            return;
        }

        // The state is turned into JSON text, which is stored as a plain string value.
        string stringState = JsonUtility.ToJson(state);
        // The save key is UniqueId.Key plus " states". Load must build exactly the same string.
        PlayerSaveManager.AddSave(Id.Key + " states", stringState);
    }
    private void Load()
    {
        if (Id == null)
        {
            return;
        }

        string saveId = Id.Key + " states";
        if (PlayerSaveManager.HasKey(saveId))
        {
            // Read back as a string because Save stored JSON text, then parsed into a new object
            // that replaces the current list.
            string stringState = PlayerSaveManager.LoadSave<string>(saveId);
            state = JsonUtility.FromJson<StateSaverStates>(stringState);

            for(int i = 0; i < state.States.Count; i++)
            {
                // Each stored name fires the first event configured for it, in stored order; names
                // with no event are skipped.
                var loadingEvent = events.Find(x => x.StateName == state.States[i]);
                if (loadingEvent != null)
                {
                    loadingEvent.OnStateLoaded.Invoke();
                }
            }
        }
    }
}
