using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the player's skill points not spent yet.
/// </summary>
[RequireComponent(typeof(Text))]
public class FreeSkillPointsText : MonoBehaviour
{
    private void OnEnable()
    {
        UpdateText();
    }

    public void UpdateText()
    {
        GetComponent<Text>().text = StatStateHolder.Instance.StatsPoints.ToString();
    }
}
