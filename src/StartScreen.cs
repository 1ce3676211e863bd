/*
 * Start-screen menu that loads a configured scene in one of two ways: directly for resume, or
 * after deleting the autosave folder under the persistent data path for a new game.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StartScreen : MonoBehaviour
{
   
    [SerializeField] Button newGame;
    [SerializeField] Button resumeGame;
    [SerializeField] string loadSceneName;
    const string saveFolder = "autosave";

    #region LIFECYCLE

    void Start()
    {
        // With no scene name set, no button listeners are added, so neither button does anything.
        if (string.IsNullOrEmpty(loadSceneName))
        {
            Debug.LogError("Set Next Scene Name at " + gameObject.name);
            return;
        }
        if (resumeGame != null)
        {
            resumeGame.onClick.AddListener(OnResumeGameClick);
        }
        if (newGame != null)
        {
            newGame.onClick.AddListener(OnNewGameClick);
        }
    }
    public void OnResumeGameClick()
    {
        LoadScene();
    }

    public void OnNewGameClick()
    {
        // Builds a path such as persistentDataPath + "/autosave/", using the forward-slash
        // separator.
        string directoryPath = Application.persistentDataPath + Path.AltDirectorySeparatorChar + saveFolder + Path.AltDirectorySeparatorChar;
        ClearDirectory(directoryPath);
        LoadScene();
    }

    void ClearDirectory(string path)
    {
        try
        {
            // Delete failures are only logged, so a new game still loads the scene even if old
            // saves remain.
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    void LoadScene()
    {
        SceneManager.LoadScene(loadSceneName);
    }
    #endregion
}
