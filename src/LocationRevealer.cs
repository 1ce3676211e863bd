/*
 * Marks each listed tag of a scene as visible. The change is written only when the game next
 * saves.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocationRevealer : MonoBehaviour
{
    [SerializeField]
    private SceneReference scene;
    [SerializeField]
    private List<string> tags;

    public void RevealLocation()
    {
        foreach (var tag in tags)
        {
            LocationStateSaver saver = new LocationStateSaver();
            // The key joins the scene path, the tag and " visibility state", and the saved value
            // is always true.
            saver.id = scene.ScenePath + tag + " visibility state";

            // Each saver unsubscribes after one save, or earlier when a level reload starts.
            EventManager.Instance.OnSaveGame += saver.Save;
            EventManager.Instance.OnLevelReloadStart += saver.Unsubscribe;
        }
    }

    private class LocationStateSaver
    {
        public string id;

        public void Unsubscribe()
        {
            EventManager.Instance.OnSaveGame -= Save;
        }

        public void Save()
        {
            PlayerSaveManager.AddSave(id, true);
            EventManager.Instance.OnSaveGame -= Save;
        }
    }
}
