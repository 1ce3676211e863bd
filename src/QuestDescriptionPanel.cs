/*
 * Shows a quest's name and description on a CanvasGroup-driven panel and rewrites bracketed
 * references into colored rich text. Transform copies plain characters and hands each '[' to
 * ParseReference. ParseReference gathers text up to ']' and resolves %database|variable% tokens
 * through PlayerQuestsHolder, using ParseVariable to split them. The first variable in a reference
 * must hold a quest part state and selects the color; later integer or bool variables are written
 * into the text. Start makes every OpenPageButton under the same root hide the panel, and Show and
 * Hide raise OnShow and OnHide.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Text;
using QuestSystem;

public class QuestDescriptionPanel : MonoBehaviour {

    [SerializeField]
    private Text questName;
    [SerializeField]
    private Text questDescription;

    [SerializeField]
    private Color completeColor = Color.green;

    [SerializeField]
    private Color notCompleteColor = Color.gray;

    [SerializeField]
    private Color failedColor = Color.red;

    [SerializeField]
    private UnityEvent onShow;
    [SerializeField]
    private UnityEvent onHide;

    public UnityEvent OnShow { get { return onShow; } }
    public UnityEvent OnHide { get { return onHide; } }

    /// <summary>
    /// Reads visibility from the CanvasGroup's interactable flag, which Show and Hide set together
    /// with alpha and raycast blocking.
    /// </summary>
    public bool IsVisible { get { return GetComponent<CanvasGroup>().interactable; } }

    private void Start() {
        var allButtons = transform.root.GetComponentsInChildren<OpenPageButton>();
        foreach ( OpenPageButton button in allButtons ) {
            button.GetComponent<Button>().onClick.AddListener( () => { Hide(); } );
        }
    }

    /// <summary>
    /// Example: "Find [%q|p1%the key]" with p1 Complete becomes "Find " followed by "the key"
    /// wrapped in a completeColor tag. On a parse error, the text built so far is returned and the
    /// rest is dropped.
    /// </summary>
    private string Transform( string originalText ) {
        StringBuilder builder = new StringBuilder();
        int textLength = originalText.Length;
        for ( int i = 0; i < textLength; i++ ) {
            char current = originalText[i];
            if ( current == '[' ) {
                int newIndex = ParseReference( builder, originalText, i );
                if ( newIndex < 0 ) {
                    Debug.LogError( "Error parsing reference" );
                    return builder.ToString();                    
                }
                // ParseReference returns the index of the closing ']', so the loop's increment
                // resumes right after it.
                i = newIndex;
                continue;
            }

            builder.Append( current );
        }

        return builder.ToString();
    }

    /// <summary>
    /// Starts at the '[' index and returns the index of the closing ']', or -1 on any failure. The
    /// gathered text is emitted only when the state is not Hidden. A Hidden state, or a reference
    /// with no variables, drops the whole bracket from the output.
    /// </summary>
    private int ParseReference( StringBuilder builder, string text, int index ) {
        int textLength = text.Length;
        index++;

        int variablesCounter = 0;
        bool formatText = false;

        StringBuilder tempTextBuilder = new StringBuilder();
        QuestPartState state = QuestPartState.Hidden;

        for ( ; index < textLength; index++ ) {
            char currnet = text[index];

            // End of reference
            if ( currnet == ']' ) {
                if ( formatText ) {

                    // Yellow remains for any state other than the three matched below.
                    Color c = Color.yellow;
                    switch ( state ) {
                        case QuestPartState.Complete: c = completeColor; break;
                        case QuestPartState.Failed: c = failedColor; break;
                        case QuestPartState.NotComplete: c = notCompleteColor; break;
                    }

                    builder.Append( "<color=#" + ColorUtility.ToHtmlStringRGBA( c ) + ">" + tempTextBuilder.ToString() + "</color>" );
                }
                return index;
            }

            if ( currnet == '%' ) {
                string databaseName = string.Empty;
                string variableName = string.Empty;
                int newIndex = ParseVariable( text, index, out databaseName, out variableName );
                if ( newIndex < 0 ) {
                    Debug.Log( "Can't parse variable!" );
                    return -1;
                }

                // newIndex points at the closing '%', so continuing lets the loop step past it. If
                // no closing '%' exists, newIndex is the text length and the method returns -1.
                index = newIndex;
                var database = PlayerQuestsHolder.Instance.GetDatabase( databaseName );
                if ( database == null ) {
                    Debug.LogError( $"Can't find database with id {databaseName}" );
                    return -1;
                }

                GalteVelDatabaseVariable variable = null;
                if ( !database.Variables.TryGetValue( variableName, out variable ) ) {
                    Debug.LogError( $"Error getting variable with id {variableName} from database {databaseName}" );
                    return -1;
                }

                // Only the first variable sets the state, and it is never appended to the text.
                // Later variables of types other than integer or bool add nothing.
                if ( variablesCounter == 0 ) {
                    var questVariable = variable as QuestPartStateVariable;
                    if ( questVariable == null ) {
                        Debug.LogError( "First variable in reference should be of type QuestPartStateVariable" );
                        return -1;
                    }

                    state = questVariable.State;
                    formatText = state != QuestPartState.Hidden;
                }
                else {
                    if ( variable is IntegerDatabaseVariable ) {
                        var intVariable = variable as IntegerDatabaseVariable;
                        tempTextBuilder.Append( intVariable.Value.ToString() );
                    }
                    else if ( variable is BoolDatabaseVariable ) {
                        var boolVariable = variable as BoolDatabaseVariable;
                        tempTextBuilder.Append( boolVariable.Value.ToString() );
                    }
                }

                variablesCounter++;
                continue;
            }

            tempTextBuilder.Append( currnet );
        }

        return -1;
    }

    /// <summary>
    /// index is at the opening '%'. Reads the database name up to '|' and the variable name up to
    /// the next '%', then returns that '%' index. Example: "%q|p1%" from 0 gives "q" and "p1" and
    /// returns 5. Without a '|', the rest of the text becomes the database name and the variable
    /// name stays empty, so the method fails.
    /// </summary>
    private int ParseVariable( string text, int index, out string databaseName, out string variableName ) {
        databaseName = string.Empty;
        variableName = string.Empty;

        int length = text.Length;

        index++;

        StringBuilder refNameBuilder = new StringBuilder();
        for ( ; index < length; index++ ) {
            char current = text[index];
            if ( current == '|' ) {
                index++;
                break;
            }
            refNameBuilder.Append( current );
        }

        StringBuilder varNameBuilder = new StringBuilder();
        for ( ; index < length; index++ ) {
            char current = text[index];
            if ( current == '%' ) {
                break;
            }
            varNameBuilder.Append( current );
        }


        if ( refNameBuilder.Length == 0 || varNameBuilder.Length == 0 ) {
            Debug.LogError( "Error getting reference name and variable name!" );
            return -1;
        }

        databaseName = refNameBuilder.ToString();
        variableName = varNameBuilder.ToString();

        return index;
    }

    /// <summary>
    /// Both strings go through Transform, so references show the variable values as they are at the
    /// moment the panel opens.
    /// </summary>
    public void Show( string inName, string inDescription ) {
        var group = GetComponent<CanvasGroup>();
        group.alpha = 1f;
        group.blocksRaycasts = true;
        group.interactable = true;
        questName.text = Transform( inName );
        questDescription.text = Transform( inDescription );
        OnShow.Invoke();
    }

    /// <summary>
    /// OnHide listeners such as QuestPalmtopItem.OnDescriptionHide run after the panel is made
    /// invisible.
    /// </summary>
    public void Hide() {
        var group = GetComponent<CanvasGroup>();
        group.alpha = 0f;
        group.blocksRaycasts = false;
        group.interactable = false;
        OnHide.Invoke();
    }

}
