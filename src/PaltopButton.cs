/*
 * Opens the palmtop when the attached button is clicked. Start hooks the click to ShowPalmtop,
 * which runs at most one Show coroutine at a time. Show waits for unused assets to unload, skips
 * spawning if an ItemProperties object reports isActive, and otherwise instantiates the prefab at
 * the origin.
 */
using UnityEngine.UI;
using System.Collections;
using UnityEngine;

[RequireComponent( typeof( Button ) )]
public class PaltopButton : MonoBehaviour {

    [SerializeField]
    private GameObject palmtopPrefab;
    private ItemProperties properties;
    private Coroutine showCoroutine;

    /// <summary>
    /// Finds ItemProperties in the scene once and caches it; while none exists, the search repeats
    /// on every access.
    /// </summary>
    public ItemProperties Properties {
        get {
            if ( properties == null ) {
                properties = FindObjectOfType<ItemProperties>();
            }
            return properties;
        }
    }

    private void Start() {
        var button = GetComponent<Button>();
        if ( button == null ) {
            Debug.LogError( "No button is assigned to object with PalmtopButton" );
            return;
        }
        button.onClick.AddListener(ShowPalmtop);
    }

    private void ShowPalmtop() {
        // Ignores repeated clicks; every exit path of Show clears the field so later clicks work
        // again.
        if (showCoroutine != null) return;
        showCoroutine = StartCoroutine(Show());
    }

    private IEnumerator Show() {
        yield return Resources.UnloadUnusedAssets();

        if ( Properties && Properties.isActive ) {
            showCoroutine = null;
            yield break;
        }

        if ( palmtopPrefab == null ) {
            Debug.LogError( "Palmtop prefab is null. Please assign it" );
            showCoroutine = null;
            yield break;
        }
        Instantiate(palmtopPrefab, Vector3.zero, Quaternion.identity);
        showCoroutine = null;
    }

}
