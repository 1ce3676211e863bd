/*
 * Fills the panel with one quest item per active or completed quest, depending on type, and sizes
 * itself to fit. The height is the sum of each item's preferred height plus spacing, minus one
 * trailing spacing. After one frame, that height is applied to both rect transforms.
 */
using QuestSystem;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Highest level of quest log item
/// </summary>
public class QuestLogPanel : MonoBehaviour {
    public enum QuestLogType { Active, Completed };

    [SerializeField]
    private GameObject questItemPrefab;
    [SerializeField]
    private RectTransform rectToSetSize;

    [SerializeField]
    private QuestLogType type;

    public IEnumerator Start() {
        var questHolder = PlayerQuestsHolder.Instance;
        float height = 0f;
        var rectTransform = transform as RectTransform;
        // Collapses the panel to zero first, so an empty log stays at height 0.
        rectTransform.SetSizeWithCurrentAnchors( RectTransform.Axis.Vertical, 0f );
        VerticalLayoutGroup group = GetComponent<VerticalLayoutGroup>();
        int questCount = type == QuestLogType.Active ? questHolder.ActiveQuestsCount : questHolder.CompletedQuestsCount;
        for ( int i = 0; i < questCount; i++ ) {
            // Active quests come back as key/value pairs whose key is the state machine.
            QuestStateMachine quest = type == QuestLogType.Active ? questHolder.GetActiveQuest( i ).Key : questHolder.GetCompletedQuest( i );

            var item = Instantiate(questItemPrefab, transform.position, transform.rotation, transform);
            height += item.GetComponent<LayoutElement>().preferredHeight + group.spacing;
            item.GetComponent<QuestPalmtopItem>().Init( quest );
        }

        // Example: three items of height 100 with spacing 10 give 330 - 10 = 320. With no items,
        // the -10 is clamped to 0.
        height -= group.spacing;
        if ( height < 0f ) height = 0f;
        yield return null;
        rectToSetSize.SetSizeWithCurrentAnchors( RectTransform.Axis.Vertical, height );
        rectTransform.SetSizeWithCurrentAnchors( RectTransform.Axis.Vertical, height );
    }
}
