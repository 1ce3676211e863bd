using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Collections;
using UnityEngine.Events;

public class GlobalMapLocation : MonoBehaviour
{
    public static readonly string Key = "Global map location state";

    public UnityEvent onRebuildOpenLocationsList;

    [SerializeField]
    private string id;
    [SerializeField]
    private bool isOpenByDefault;

    private StateHost stateHost;

    private void Start()
    {
        stateHost = new GameObject(name + " state").AddComponent<StateHost>();
        stateHost.transform.SetParent(transform.parent, false);
        stateHost.StartCoroutine(UpdateLocationState());
    }

    private void OnDestroy()
    {
        if (stateHost != null)
        {
            Destroy(stateHost.gameObject);
        }
    }

    private class StateHost : MonoBehaviour
    {
    }

    private IEnumerator UpdateLocationState()
    {
        WaitForEndOfFrame wait = new WaitForEndOfFrame();

        // Saved state is read only once the item database reports ready.
        while (!ItemDatabase.Instance.Ready)
        {
            yield return wait;
        }

        // Polls every half second so saved changes show up without a reload; a saved value
        // overrides isOpenByDefault.
        bool? shown = null;
        while (true)
        {
            bool state = PlayerSaveManager.HasKey(Key + id) ? PlayerSaveManager.LoadSave<bool>(Key + id) : isOpenByDefault;
            // This loop runs on a separate host object, so hiding this object does not stop the
            // polling; a state is set only when it changes, so a location the cheat opened stays open.
            if (state != shown)
            {
                shown = state;
                gameObject.SetActive(state);
            }

            yield return new WaitForSeconds(0.5f);
        }
    }
}
