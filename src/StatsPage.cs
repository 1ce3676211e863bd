/*
 * Rebuilds one button per stat each time the PalmtopPage on the same object reports it became
 * active, cloning a hidden template next to it. Old clones are destroyed and the list is cleared
 * first, so buttons do not pile up across openings.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StatsPage : MonoBehaviour {

    [SerializeField]
    private GameObject template;

    private List<GameObject> buttons = new List<GameObject>();

    private void Awake() {
        // The template stays inactive; each clone is activated on its own.
        template.SetActive( false );

        GetComponent<PalmtopPage>().onStateChanged += OnStateChanged;
    }

    private void OnStateChanged( bool newState ) {
        if (newState) {
            Recreate();
        }
    }

    private void Recreate() {
        foreach ( GameObject o in buttons ) {
            Destroy( o );
        }
        buttons.Clear();

        foreach ( string s in StatStateHolder.Instance.Keys ) {
            var stat = StatStateHolder.Instance[s];

            // Cloning under the template's parent puts each button in the same container as the
            // template.
            var button = Instantiate( template, template.transform.parent );
            button.SetActive( true );

            var script = button.GetComponent<StatButton>();
            script.Init( stat );

            buttons.Add( button );
        }

    }

}
