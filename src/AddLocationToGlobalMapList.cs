/*
 * Queues a true flag in the player save for each configured tag of a scene, written at the next
 * game save. For every tag a LocationStateSaver is subscribed to OnSaveGame, and its Save writes
 * the flag and then removes itself. OnLevelReloadStart removes the Save handler, so a reload
 * before saving writes nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using GalteVel;

[MenuLocation("Global map/Add location to global map list")]
public class AddLocationToGlobalMapList : Action, IOnEnterHandler
{
    [SerializeField] SceneReference scene;
    [SerializeField] List<string> tags;

    void IOnEnterHandler.OnEnter(Transition transition)
    {
        foreach (string tag in tags)
        {
            LocationStateSaver saver = new LocationStateSaver();
            // The key joins scene path, tag and suffix with no separator: path "Maps/Town" and tag
            // "Gate" give "Maps/TownGate visibility state".
            saver.id = scene.ScenePath + tag + " visibility state";

            EventManager.Instance.OnSaveGame += saver.Save;
            EventManager.Instance.OnLevelReloadStart += saver.Unsubscribe;
        }
    }

    class LocationStateSaver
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
