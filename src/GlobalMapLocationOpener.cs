/*
 * Opens every entry point under the same root when a global map character enters this trigger. It
 * first waits for any level load in progress to finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GlobalMapLocationOpener : MonoBehaviour
{
    /// <summary>
    /// Holds the characters currently overlapping the trigger. It is checked after the wait, so a
    /// character that left during loading opens nothing.
    /// </summary>
    private List<GlobalMapCharacter> charactersInside = new List<GlobalMapCharacter>();

    private void OnTriggerEnter(Collider other)
    {
        var character = other.GetComponent<GlobalMapCharacter>();

        if (character == null)
        {
            return;
        }

        charactersInside.Add(character);

        // Restarting the coroutine means repeated entries leave only one pending opening.
        StopAllCoroutines();
        StartCoroutine(OpenLocation());
    }

    private void OnTriggerExit(Collider other)
    {
        var character = other.GetComponent<GlobalMapCharacter>();

        if (character == null)
        {
            return;
        }

        charactersInside.Remove(character);
    }

    private IEnumerator OpenLocation()
    {
        while (SceneLoadManager.Instance.LevelLoading)
        {
            yield return null;
        }

        if (charactersInside.Count == 0)
        {
            yield break;
        }

        var points = transform.root.GetComponentsInChildren<GlobalMapEntryPoint>();

        foreach (var point in points)
        {
            point.OpenLocation();
        }
    }
}
