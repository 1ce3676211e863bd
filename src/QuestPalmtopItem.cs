/*
 * Shows one quest's name as a list entry. Clicking it opens the QuestDescriptionPanel with the
 * name and a description made of the quest text plus each sub-quest part, separated by blank
 * lines. The quests page stays hidden until that panel is hidden.
 */
using QuestSystem;
using UnityEngine;
using UnityEngine.UI;

public class QuestPalmtopItem : MonoBehaviour {

    [SerializeField]
    private Text questName;

    private QuestsPage questsPage;

    /// <summary>
    /// Cached scene lookup; it repeats on every access while no QuestsPage is found.
    /// </summary>
    private QuestsPage QuestsPage {
        get {
            if ( questsPage == null ) {
                questsPage = FindObjectOfType<QuestsPage>();
            }
            return questsPage;
        }
    }

    public void Init( QuestStateMachine quest ) {
        questName.text = quest.QuestName;
        string questNameString = quest.QuestName;

        string questDescriptionString = quest.QuestDescription;
        foreach ( string s in quest.SubQuestParts ) {
            questDescriptionString += "\n\n" + s;
        }



        GetComponent<Button>().onClick.AddListener( () => {

            var questDescriptionPanel = FindObjectOfType<QuestDescriptionPanel>();
            questDescriptionPanel.Show( questNameString, questDescriptionString );

            // Listens for one hide only: OnDescriptionHide removes itself before showing the
            // quests page again.
            questDescriptionPanel.OnHide.AddListener(OnDescriptionHide);

            QuestsPage.gameObject.SetActive( false );
        } );
    }

    private void OnDescriptionHide() {
        FindObjectOfType<QuestDescriptionPanel>().OnHide.RemoveListener(OnDescriptionHide);
        QuestsPage.gameObject.SetActive(true);
    }
}
