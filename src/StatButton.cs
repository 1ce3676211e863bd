/*
 * Shows a stat's icon and level text on a button. A click opens the StatDescriptionPanel for that
 * stat, and the panel's learn callback makes this button redraw itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatButton : MonoBehaviour {

    [SerializeField]
    private Text text;

    [SerializeField]
    private Image image;

    public void Init( Stat stat ) {
        var panel = FindObjectOfType<StatDescriptionPanel>();
        UpdateByStat( stat );
        GetComponent<Button>().onClick.AddListener( () => {
            panel.Show( stat, () => {
                UpdateByStat( stat );
            } );
        } );
    }

    private void UpdateByStat( Stat stat ) {
        image.sprite = stat.Image;

        if ( stat.Level >= stat.MaxLevel ) {
            text.text = stat.MasterText;
            return;
        }

        // stat.Text is a format string: {0} gets "level/max", such as "2/5", and {1} gets the
        // points needed at the current level. Maxed stats show MasterText instead.
        text.text = string.Format( stat.Text, stat.Level + "/" + stat.MaxLevel, stat.GetPointsRequiredForLevel( stat.Level ).ToString() );
    }
}
