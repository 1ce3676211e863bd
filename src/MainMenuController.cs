/*
 * Runs the main menu's three ways into the game, new game, resume from a slot and plain load,
 * through one loading coroutine. Each entry point does nothing while a load is already running.
 * The coroutine hides the menu canvas, frees unused assets and prepares the temp save, then loads
 * levelName. For a new game it also loads newGameLevelName, places the player and writes save 0.
 * Otherwise ApplicationManager restores the saved level. Progress goes out through onLoading as a
 * value from 0 to 1.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using DG.Tweening;

[System.Serializable]
public class FloatEvent : UnityEvent<float>
{

}

public class MainMenuController : MonoBehaviour
{
    private const string saveFolder = "autosave";
    private const string dataFolder = "Data";

    [SerializeField] private string levelName = "TestLevel_GlobalMap", newGameLevelName = "TestLevel1";
    [SerializeField] private Button continueButton;
    [SerializeField] private GameObject loadingScreen;
    [SerializeField] private UnityEvent onStartLoading;
    [SerializeField] private FloatEvent onLoading;

    private Coroutine loadingCoroutine;

    /// <summary>
    /// This flag stays true for the whole loading coroutine and can be read elsewhere through
    /// InitialLoadingProcess.
    /// </summary>
    public static bool initialLoadingProcess;

    public static bool InitialLoadingProcess
    {
        get { return initialLoadingProcess; }
    }

    private void Start()
    {
        if (!continueButton)
        {
            return;
        }

        // Continue can be used only when at least one save exists.
        continueButton.interactable = PlayerSaveManager.HasAnySave();
    }

    private IEnumerator LoadScene(int slot, bool forceLoad)
    {
        initialLoadingProcess = true;
        // A slot of 0 or more loads a save. Slot -1 with forceLoad comes from Load, and slot -1
        // without it comes from New Game.
        bool loadingSave = slot >= 0;
        
        GetComponent<Canvas>().enabled = false;

        onStartLoading.Invoke();

        AsyncOperation unloading = Resources.UnloadUnusedAssets();
        while(!unloading.isDone)
        {
            yield return null;
        }

        // Only a new game clears the temp data. A forced load keeps the temp data as it is.
        if (!loadingSave && !forceLoad)
        {
            ApplicationManager.ClearTemp();
        }
        else if (loadingSave)
        {
            // The chosen slot becomes the temp save that the level is loaded from, and the save
            // data is reloaded from it.
            PlayerSaveManager.CloneTempSaveTo(slot, false);
            ItemDatabase.CloneDatabase(slot, false);
            PlayerSaveManager.Reload();
        }

        AsyncOperation operation = SceneManager.LoadSceneAsync(levelName, LoadSceneMode.Single);
        
        // The menu root and the loading screen survive the Single-mode scene loads, so this
        // coroutine and the progress display keep running. Both are destroyed at the end.
        DontDestroyOnLoad(transform.root.gameObject);
        DontDestroyOnLoad(loadingScreen);

        // A new game splits the progress bar between two scenes. At 0.6 progress the first scene
        // reports 0.3, and the second scene reports 0.5 + 0.6 × 0.5 = 0.8.
        float shift = loadingSave ? 1f : 0.5f;
        while (!operation.isDone)
        {
            onLoading.Invoke(operation.progress * shift);
            yield return null;
        }

        onLoading.Invoke(loadingSave ? 1f : 0.5f);

        if (!loadingSave && !forceLoad)
        {
            AsyncOperation anotherScene = SceneManager.LoadSceneAsync(newGameLevelName, LoadSceneMode.Single);
            
            while (!anotherScene.isDone)
            {
                onLoading.Invoke(shift + anotherScene.progress * shift);
                yield return null;
            }
            
            onLoading.Invoke(1f);

            PickUpManager.Instance.CreatePickUpItems(newGameLevelName, false);

            PlayerStartPoint point = FindObjectOfType<PlayerStartPoint>();
            if (point)
            {
                Player.Instance.transform.position = point.transform.position;
                Player.Instance.FPCamera.SetRotation(point.transform.eulerAngles);
            }
            
            // The save is written one frame after the player has been placed.
            yield return null;

            ApplicationManager.Instance.SaveGame(0);
        }
        else
        {
            ApplicationManager.Instance.LoadSaveLevel();
        }

        yield return null;
        loadingCoroutine = null;

        // The extra one-second wait happens only when no save slot is being loaded.
        if (!loadingSave)
        {
            yield return new WaitForSeconds(1f);
        }
        EventManager.Instance.LoadFinalStage();
        yield return null;

        EventManager.Instance.StartAI();
        Destroy(transform.root.gameObject);
        Destroy(loadingScreen);

        initialLoadingProcess = false;
    }

    #region Loading
    public void Quit()
    {
        Application.Quit();
    }

    public void OnResumeGameClick(int slot)
    {
        if (loadingCoroutine != null)
        {
            return;
        }
        loadingCoroutine = StartCoroutine(LoadScene(slot, false));
    }

    public void Load()
    {
        if (loadingCoroutine != null)
        {
            return;
        }
        loadingCoroutine = StartCoroutine(LoadScene(-1, true));
    }

    public void OnNewGameClick()
    {
        if (loadingCoroutine != null)
        {
            return;
        }

        PlayerSaveManager.ClearData();
        loadingCoroutine = StartCoroutine(LoadScene(-1, false));
    }
    #endregion

    private void ClearDirectory(string path)
    {
        if (Directory.Exists(path))
        {
            Directory.Delete(path, true);
        }
    }
}
