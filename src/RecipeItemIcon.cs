/*
 * Displays one craft item's sprite and count. A probability percentage appears only for resulting
 * items of assembly recipes; otherwise the probability panel is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class RecipeItemIcon : MonoBehaviour {

    [SerializeField]
    private Image image;

    [SerializeField]
    private RectTransform probabilityPanel;
    [SerializeField]
    private Text probabilityText;
    [SerializeField]
    private Text countText;

    private Image Image {
        get {
            return image;
        }
    }

    public void Init(Recipe.CraftItemInfo info, bool isAssemble, Recipe.CraftItemInfo previousItem) {
        countText.text = info.Count.ToString();
        Image.sprite = info.Image;
        if (info is Recipe.ResutingCraftInfo && isAssemble) {
            var resultingInfo = info as Recipe.ResutingCraftInfo;
            probabilityPanel.gameObject.SetActive(true);
            // Probability is a fraction: 0.333 becomes 33.3, rounds to 33, and is shown as "33%".
            int percent = (int)Mathf.Round(resultingInfo.Probability * 100);
            probabilityText.text = percent + "%";
        } else {
            probabilityPanel.gameObject.SetActive(false);
        }
    }

}
