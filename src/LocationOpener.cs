/*
 * Queues a location's open state to be saved on the next game save instead of writing it at once.
 */
using UnityEngine;

public class LocationOpener : MonoBehaviour
{
    [SerializeField]
    private string locationID;
    [SerializeField]
    private bool state = true;

    public void OpenLocation()
    {
        LocationStateSaver saver = new LocationStateSaver();
        saver.id = locationID;
        saver.state = state;

        // Each call adds a separate saver. It removes itself after one save, and a level reload
        // that starts first drops it, which discards the change.
        EventManager.Instance.OnSaveGame += saver.Save;
        EventManager.Instance.OnLevelReloadStart += saver.Unsubscribe;
    }

    private class LocationStateSaver
    {
        public string id;
        public bool state;

        public void Unsubscribe()
        {
            EventManager.Instance.OnSaveGame -= Save;
        }

        public void Save()
        {
            PlayerSaveManager.AddSave(GlobalMapLocation.Key + id, state);
            EventManager.Instance.OnSaveGame -= Save;
        }
    }
}
