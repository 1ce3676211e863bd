/*
 * Resets the active scene's pickups and boxes. Every active PickUpItem object is destroyed, and
 * PickUpManager recreates the scene's pickups by scene name. Each box in a loaded scene whose
 * CanBeCleared is true then has its save cleared.
 */
using UnityEngine.SceneManagement;
using GalteVel;

[MenuLocation("Items/Clear stage items")]
public class ClearStageItems : Action, IOnEnterHandler
{
    public void OnEnter(Transition transition)
    {
        foreach (var item in UnityEngine.Object.FindObjectsOfType<PickUpItem>())
        {
            UnityEngine.Object.Destroy(item.gameObject);
        }

        PickUpManager.Instance.CreatePickUpItems(SceneManager.GetActiveScene().name, true);

        // FindObjectsOfTypeAll includes inactive boxes and assets; the scene check excludes the
        // assets.
        var boxes = UnityEngine.Resources.FindObjectsOfTypeAll<Box>();
        foreach (var box in boxes)
        {
            if(box.gameObject.scene.IsValid() && box.CanBeCleared)
            {
                box.ClearSave();
            }
        }
    }
}
