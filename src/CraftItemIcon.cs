/*
 * Holds references to an icon image and two text labels, count and probability, for other code to
 * fill in.
 */
using UnityEngine;
using UnityEngine.UI;

public class CraftItemIcon : MonoBehaviour
{
    [SerializeField] private Image icon;
    [SerializeField] private Text countText;
    [SerializeField] private Text probabilityText;

    public Image Icon => icon;
    public Text CountText => countText;
    public Text ProbabilityText => probabilityText;
}
