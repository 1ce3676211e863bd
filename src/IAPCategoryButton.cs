/*
 * Waits until the loading scene controller is gone before wiring the click that shows this
 * category and shifts the scroll view. Once level loading ends, it selects the category by itself
 * if it is marked as default.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class IAPCategoryButton : MonoBehaviour
{
    [SerializeField]
    private string categoryName = "Item";

    [SerializeField]
    private bool isDefault;

    private IEnumerator Start()
    {
        yield return null;
        while (LoadingSceneController.Controller != null)
            yield return null;
        GetComponent<Button>().onClick.AddListener(() =>
        {
            IAPCategoryItem.UpdateCategory(categoryName);
            IAPScrollView.UpdateState();
        });

        while (SceneLoadManager.Instance.LevelLoading)
            yield return null;
        if (isDefault)
        {
            IAPCategoryItem.UpdateCategory(categoryName);
            IAPScrollView.UpdateState();
        }
    }
}
