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

    private void Start()
    {
        TaskExtention.StartTask(this, UpdateLocationState());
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
        while (true)
        {
            if (PlayerSaveManager.HasKey(Key + id))
            {
                // Hiding this object also stops its coroutines, so once deactivated it is not
                // polled again by this loop.
                gameObject.SetActive(PlayerSaveManager.LoadSave<bool>(Key + id));
            }
            else
            {
                gameObject.SetActive(isOpenByDefault);
            }

            yield return new WaitForSeconds(0.5f);
        }
    }
}
