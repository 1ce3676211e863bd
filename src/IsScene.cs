/*
 * Checks whether the active scene is the referenced one, or that it is not when isScene is
 * cleared.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using GalteVel;

[MenuLocation("Player/Inventory/Is scene")]
public class IsScene : Condition
{
    [SerializeField]
    private SceneReference scene;

    [SerializeField]
    private bool isScene = true;

    public override int Complexity { get { return 50; } }

    public override bool IsSatisfied
    {
        get
        {
            // Compares full asset paths, so two scenes with the same file name in different
            // folders are told apart.
            var current = SceneManager.GetActiveScene().path == scene.ScenePath;
            if(isScene)
            {
                return current;
            }
            return !current;
        }
    }
}
