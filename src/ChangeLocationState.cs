/*
 * Sets a global map location flag in the player save at the next game save. OnEnter subscribes a
 * LocationStateSaver that holds the id and state. Its Save writes under GlobalMapLocation.Key plus
 * the id and then unsubscribes itself. The start of a level reload removes the pending Save
 * without writing.
 */
using UnityEngine;
using GalteVel;

[MenuLocation("Global map/Change location state")]
public class ChangeLocationState : Action, IOnEnterHandler
{
    [SerializeField] string locationID;
    [SerializeField] bool state = true;

    public void OnEnter(Transition transition)
    {
        LocationStateSaver saver = new LocationStateSaver();
        saver.id = locationID;
        saver.state = state;

        EventManager.Instance.OnSaveGame += saver.Save;
        EventManager.Instance.OnLevelReloadStart += saver.Unsubscribe;
    }

    class LocationStateSaver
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
