/*
 * Keeps one persistent manager object that sets up UI input on wake and passes save, load and
 * scene changes on to the save and scene managers. A save is built in two stages. CreateGameSave
 * writes the current world into the temp save. CloneTempSave then copies that temp json, item
 * database and preview image into a numbered slot. Scene loads run as coroutines on this object,
 * which DontDestroyOnLoad keeps alive across scene changes.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;


public class ApplicationManager : Singleton<ApplicationManager>
{
    public void ApplicationQuit()
    {
        Application.Quit();
    }

    private bool isInitialized = false;

    /// <summary>
    /// The IAP index is tested first, so it wins even if it equals 0 or a negative value. Other
    /// positive indexes get a generated name, so 3 gives "save_3", and every negative index shares
    /// the temp name.
    /// </summary>
    public static string GetSaveName(int saveIndex)
    {
        if (saveIndex == SaveInfo.IAPSaveIndex)
            return SaveInfo.IAPName;
        else if (saveIndex == 0)
            return SaveInfo.DefaultName;
        else if (saveIndex < 0)
            return SaveInfo.TempSave;

        return "save_" + saveIndex;
    }

    protected override void Awake()
    {
        base.Awake();

        // An existing EventSystem is reused. Otherwise one is created with a StandaloneInputModule
        // and parented here, so DontDestroyOnLoad below carries it into later scenes too.
        // Navigation events end up off in both cases.
        EventSystem eventSystem = FindObjectOfType<EventSystem>();
        if (eventSystem != null)
        {
            if (eventSystem.sendNavigationEvents)
                eventSystem.sendNavigationEvents = false;
        }
        else
        {
            GameObject eventSystemGO = new GameObject("EventSystem", typeof(EventSystem), typeof(StandaloneInputModule));
            eventSystemGO.transform.SetParent(transform);
            eventSystemGO.GetComponent<EventSystem>().sendNavigationEvents = false;
        }

        DontDestroyOnLoad(gameObject);
        // Only the object held as the singleton instance starts the scene loader's startup
        // coroutine, and only in the editor. isInitialized keeps it from starting twice on this
        // object.
        if (Singleton<ApplicationManager>.instance == this)
        {
            if (Application.isEditor && !isInitialized)
            {
                isInitialized = true;
                StartCoroutine(SceneLoadManager.Instance.Start());
            }
        }
    }

    /// <summary>
    /// Removes all saves in autosave slot
    /// </summary>
    public static void ClearAutosave()
    {
        PlayerSaveManager.ClearAutosave();
        ItemDatabase.ClearAutosave();
    }

    /// <summary>
    /// Clears all json file and item database in temp folder
    /// </summary>
    public static void ClearTemp()
    {
        PlayerSaveManager.ClearTemp();
        ItemDatabase.ClearTemp();
    }

    #region Save/load game

    /// <summary>
    /// CreateGameSave invokes its callback before it returns. The slot copy and onSaved therefore
    /// run synchronously, after the temp save is written and GameSaved has fired.
    /// </summary>
    public void SaveGame(int slot, Action onSaved = null)
    {
        CreateGameSave(() =>
        {
            CloneTempSave(slot);
            onSaved?.Invoke();
        });
    }

    /// <summary>
    /// Replaces temp save json and item database with the given data
    /// </summary>
    public static void ChangeTempSaveTo(byte[] json, byte[] db)
    {
        ItemDatabase.WriteDatabaseToTemp(db);
        PlayerSaveManager.WriteToTempJson(json);
    }

    /// <summary>
    /// Compresses temp folder save json and db into one byte array
    /// </summary>
    public static byte[] GetTempSaveData()
    {
        return CloudSaveHelper.CompressFiles(PlayerSaveManager.ReadFromTempJson(), ItemDatabase.ReadTempDatabaseData());
    }

    public static void CloneTempSave(int slot)
    {
        UnityEngine.Debug.Log($"Trying to clone save {slot}");

        // The json, database and preview are copied in that order, and the first exception skips
        // the rest. It is logged with its stack trace and, when a UIManager exists, shown to the
        // player rather than rethrown.
        try
        {
            PlayerSaveManager.CloneTempSaveTo(slot, true);
            ItemDatabase.CloneDatabase(slot, true);
            CopyPreviewToAutosaveToSlot(slot);
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError($"Error while saving {e.Message} {e.StackTrace}");

            if (UIManager.Instance)
                UIManager.Instance.ShowText("Error while saving game");
        }
    }

    public static void CopyPreviewToAutosaveToSlot(int slot)
    {
        try
        {
            var targetScreenPath = PlayerSaveManager.SaveImagePath(slot);
                
            // The old slot image is deleted first because File.Copy without overwrite throws when
            // the target exists. If the temp save has no image, the slot is left with none.
            if (File.Exists(targetScreenPath))
                File.Delete(targetScreenPath);

            // The screenshot is read from the temp save's (slot -1) image path.
            var sourceScreenPath = PlayerSaveManager.SaveImagePath(-1);
            if (File.Exists(sourceScreenPath))
                File.Copy(sourceScreenPath, targetScreenPath);
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError($"Error while copy of save screenshot: {e}");
        }
    }

    /// <summary>
    /// Takes the slot preview of the temp save with the scene's screenshot camera, if it has one.
    /// </summary>
    public void CreatePreview()
    {
        // FindObjectsOfTypeAll also returns cameras in assets and prefabs, whose scene is not
        // valid, so those are skipped. Only the first camera in a loaded scene is used, at a
        // quarter of the screen size: 1920x1080 gives 480x270.
        foreach (var screenshotCamera in Resources.FindObjectsOfTypeAll<ScreenshotCamera>())
        {
            if (!screenshotCamera.gameObject.scene.IsValid())
                continue;

            var screenshot = screenshotCamera.TakeScreenshot(Screen.width / 4, Screen.height / 4);
            File.WriteAllBytes(PlayerSaveManager.SaveImagePath(-1), screenshot.EncodeToPNG());
            // The texture is destroyed once it is encoded, so no texture is left behind per
            // preview.
            Destroy(screenshot);
            return;
        }
    }

    /// <summary>
    /// Saves an item database, player save to temp folder
    /// </summary>
    public void CreateGameSave(Action onSaved = null)
    {
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
        Debug.Log($"Before save");

        ItemHolderSaveHandler.Save();

        Debug.Log($"Before save pickups");

        PickUpManager.Instance.SavePickUpItems(SceneManager.GetActiveScene().name);

        Debug.Log($"Before save spawn point");

        // The spawn point stores the active scene path and the player's position, but takes its
        // rotation from the first-person camera, not from the player body.
        SceneLoadManager.Instance.SaveSpawnPoint(
            new Transfer(new SceneReference(SceneManager.GetActiveScene().path),
            Singleton<Player>.Instance.transform.position, Singleton<Player>.instance.FPCamera.transform.rotation));

        Debug.Log($"Before game saved");

        EventManager.Instance.SaveGame();

        Debug.Log($"Game saved");

        EventManager.Instance.GameSaved();

        Debug.Log($"Save final");

        onSaved?.Invoke();

        System.GC.Collect();
        Resources.UnloadUnusedAssets();

        Debug.Log($"End of callback");
    }

    public void RestartSaveLevel()
    {
        StartCoroutine(SceneLoadManager.Instance.LoadSaveLevel(true));
    }

    public void LoadSaveLevel()
    {
        StartCoroutine(SceneLoadManager.Instance.LoadSaveLevel(false));
    }

    #endregion

    public void LoadEncounter(Transfer level)
    {
        StartCoroutine(SceneLoadManager.Instance.LoadEncounterLevel(level));
    }

    /// <summary>
    /// Reloads the given scene at the player's current position and rotation. It then has the
    /// GlobalMapCharacter found there restore its saved position, so that scene must contain one.
    /// </summary>
    public void LeaveEncounter(SceneReference reference)
    {
        StartCoroutine(SceneLoadManager.Instance.Load(new Transfer(reference,
            Singleton<Player>.Instance.transform.position,
            Singleton<Player>.Instance.transform.rotation),
            () =>
            {
                FindObjectOfType<GlobalMapCharacter>().LoadSavedPosition();
            }));
    }

    public void ChangeLevel(Transfer point)
    {
        StartCoroutine(SceneLoadManager.Instance.Load(point));
    }
}
