/*
 * A singleton drives scene loading as coroutines, keeping input locked, sound muted and a splash
 * screen shown while a level loads. LoadSaveLevel restores the scene of the Transfer saved under
 * "playerLocation", or re-initialises the active scene when none is saved. Load moves the player
 * through a transfer point: it saves, passes through a scene named "Empty", loads the target, then
 * saves again. LoadEncounterLevel wraps Load with encounter callbacks. Listeners follow progress
 * through the three delegates, while EventManager calls mark each stage.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoadManager
{
    /// <summary>
    /// Seconds of real time, unaffected by timeScale, waited after the level is ready before input
    /// is unlocked.
    /// </summary>
    private static readonly float loadingDelay = 2.5f;
    /// <summary>
    /// Holds the transfer most recently loaded, or the one built from the player's current pose.
    /// </summary>
    private Transfer defaultTransfer;
    /// <summary>
    /// Key of the saved Transfer in PlayerSaveManager's game data.
    /// </summary>
    private const string saveName = "playerLocation";
    private static readonly SceneLoadManager instance = new SceneLoadManager();
    public delegate void UpdateProgress(float progress);

    public Action<bool> OnLevelLoading;
    public Action<bool> OnChangeSplashScreenState;
    public UpdateProgress OnUpdateLoadingProgress;

    public static SceneLoadManager Instance => instance;
    public bool LevelLoading { get; private set; }

    /// <summary>
    /// Writes the temp save file immediately, so the location is on disk without waiting for
    /// another save.
    /// </summary>
    public void SaveSpawnPoint(Transfer point)
    {
        PlayerSaveManager.AddSave(saveName, point);
        PlayerSaveManager.WriteSave();
    }

    /// <summary>
    /// Returns at once when a PlayerSceneController already exists in the scene. Otherwise it waits
    /// frame by frame for ItemDatabase, then loads the saved level as a first load. High background
    /// priority makes async loading faster at some cost to frame rate.
    /// </summary>
    public IEnumerator Start()
    {
        Application.backgroundLoadingPriority = UnityEngine.ThreadPriority.High;
        if (GameObject.FindObjectOfType<PlayerSceneController>() != null)
        {
            yield break;
        }

        while (!ItemDatabase.Instance.Ready)
        {
            yield return null;
        }

        yield return LoadSaveLevel(false);
    }

    /// <summary>
    /// With a saved point it loads that scene asynchronously, waits until it reports loaded,
    /// creates pickups and raises SceneChanged. Without one it stays in the active scene and raises
    /// no SceneChanged. Both paths then call LoadGame and LevelReloadEnd (only when reloading),
    /// wait, unlock input, start AI, and hide the splash 1.5 s later.
    /// </summary>
    public IEnumerator LoadSaveLevel(bool isReloading, bool updateSaveData = false)
    {
        AudioManager.Instance.MuteSound(true);
        EventManager.Instance.LockInput(this);

        Debug.Log("Loading save level: Start");
        LevelLoading = true;

        OnChangeSplashScreenState?.Invoke(true);

        OnLevelLoading?.Invoke(true);

        // Null when no location has been saved, which selects the else branch below.
        Transfer point = PlayerSaveManager.LoadSave<Transfer>(saveName);

        Debug.Log("Loading save level: Save loaded");

        System.GC.Collect();

        Debug.Log("Loading save level: GC collected");

        //Unload current scene
        AsyncOperation unloading = Resources.UnloadUnusedAssets();

        while (!unloading.isDone)
        {

            Debug.Log("Loading save level: Unloading assets " + unloading.progress);
            yield return null;
        }

        while (!ItemDatabase.Instance.Ready)
        {
            Debug.Log("Loading save level: Waiting for database is ready");
            yield return null;
        }

        Scene scene;

        if (point != null)
        {
            EventManager.Instance.BeforeSceneChanged(point);

            Debug.Log("Loading save level: Point not found");
            defaultTransfer = point;

            //Start loading new scene
            AsyncOperation loading = SceneManager.LoadSceneAsync(point.Scene.SceneName);

            while (!loading.isDone) //Wait untill scene will be loaded
            {
                OnUpdateLoadingProgress?.Invoke(loading.progress);

                yield return null;
            }

            if (updateSaveData)
            {
                SQLite.Instance.UpdateSaveData(point.Scene.SceneName);
            }

            yield return null;

            // Scene lookup by name is repeated until isLoaded, as an extra wait after the async
            // operation finishes.
            scene = SceneManager.GetSceneByName(point.Scene.SceneName);

            while (!scene.isLoaded)
            {
                yield return null;
            }

            Debug.Log($"Loading save level: Scene {scene.name} loaded");

            OnUpdateLoadingProgress?.Invoke(1);

            Debug.Log("Loading save level: Start to put pickups");
            PickUpManager.Instance.CreatePickUpItems(scene.name, false);
            Debug.Log("Loading save level: Pickups is done");

            yield return null;


            EventManager.Instance.SceneChanged(point);

        }
        else
        {
            scene = SceneManager.GetActiveScene();

            // Records the player's current position and rotation as the transfer for the active
            // scene.
            defaultTransfer = new Transfer(new SceneReference(scene.path),
                Player.Instance.transform.position, Player.Instance.transform.rotation);

            EventManager.Instance.BeforeSceneChanged(defaultTransfer);

            Debug.Log("Loading save level: point was found " + scene.name);

            if (updateSaveData)
            {
                SQLite.Instance.UpdateSaveData(scene.name);
            }

            yield return null;

            PickUpManager.Instance.CreatePickUpItems(scene.name, false);

            Debug.Log("Loading save level: Pickups is done");
        }

        EventManager.Instance.LoadGame();

        Debug.Log("Loading save level: Level is done");
        OnLevelLoading?.Invoke(false);

        if (isReloading)
        {
            EventManager.Instance.LevelReloadEnd();
        }

        yield return new WaitForSecondsRealtime(loadingDelay);

        EventManager.Instance.UnlockInput(this);

        EventManager.Instance.LoadFinalStage();

        yield return null;

        EventManager.Instance.StartAI();

        LevelLoading = false;

        yield return new WaitForSecondsRealtime(1.5f);

        OnChangeSplashScreenState?.Invoke(false);

        AudioManager.Instance.MuteSound(false);
        ApplicationManager.Instance.CreatePreview();
        // The preview is refreshed only after loading finishes, then copied to slot 0.
        ApplicationManager.CopyPreviewToAutosaveToSlot(0);
    }

    /// <summary>
    /// Waits a frame, destroys every NPCSaver object, then waits another frame because Destroy
    /// takes effect at the end of the frame, before starting AI again. LoadEncounterLevel passes
    /// this as onAiCreated, so it runs right after Load's own StartAI.
    /// </summary>
    IEnumerator ReplaceAI()
    {
        yield return null;

        foreach (var enc in GameObject.FindObjectsOfType<NPCSaver>())
        {
            GameObject.Destroy(enc.gameObject);
        }

        yield return null;

        EventManager.Instance.StartAI();
    }

    public IEnumerator LoadEncounterLevel(Transfer scene)
    {

        Action beforeSave = () =>
        {
            var startPositions = GameObject.FindObjectsOfType<EncounterStartPosition>();
            // Range with int arguments excludes the upper bound, so any start position can be
            // chosen. With no start positions the index is 0 and indexing throws.
            var startPosition = startPositions[UnityEngine.Random.Range(0, startPositions.Length)];

            Player.Instance.FPController.SetPosition(startPosition.transform.position);
            Player.Instance.FPCamera.SetRotation(startPosition.transform.rotation.eulerAngles);

            // FindObjectsOfTypeAll also returns assets and prefabs; the scene.IsValid check keeps
            // only boxes in loaded scenes.
            var boxes = Resources.FindObjectsOfTypeAll<Box>();

            for (int i = 0; i < boxes.Length; i++)
            {
                var box = boxes[i];
                if (box != null)
                {
                    if (box.gameObject.scene.IsValid() && box.ResetOnEnterEncounter)
                    {
                        box.TrySetFromLootGroup();
                    }
                }
            }

        };

        Action onBeforeAiCreated = () =>
        {
            // Clears the target scene's NPC save data before AI is created, so its NPCs start
            // fresh.
            NPCSaveHandler.ClearForScene(scene.Scene.SceneName);
        };

        yield return Load(scene, beforeSave, ReplaceAI, onBeforeAiCreated);
    }

    /// <summary>
    /// Before leaving, it saves item holders, removes the current scene's pickups and calls
    /// SaveGame while the old scene is still loaded. After arriving it creates pickups and raises
    /// SceneChanged, then unlocks input. The callbacks run in order: beforeSave, onBeforeAiCreated,
    /// StartAI, then onAiCreated. Finally it saves, copies the temp save to slot 0 and hides the
    /// splash 0.5 s later.
    /// </summary>
    public IEnumerator Load(Transfer point, Action beforeSave = null, Func<IEnumerator> onAiCreated = null, Action onBeforeAiCreated = null)
    {
        Debug.Log("Loading transfer point");

        EventManager.Instance.LockInput(this);
        AudioManager.Instance.MuteSound(true);

        LevelLoading = true;
        defaultTransfer = point;

        OnLevelLoading?.Invoke(true);

        OnChangeSplashScreenState?.Invoke(true);

        AsyncOperation unloading = Resources.UnloadUnusedAssets();

        while (!unloading.isDone)
        {
            yield return null;
        }

        System.GC.Collect();

        yield return null;

        EventManager.Instance.BeforeSceneChanged(point);
        ItemHolderSaveHandler.Save();

        PickUpManager.Instance.RemovePickUpItems(SceneManager.GetActiveScene().name);
        EventManager.Instance.SaveGame();

        Player.Instance.FPController.SetPosition(Player.Instance.transform.position + Vector3.up * 9999);

        // Single-mode loading replaces all loaded scenes, so going through "Empty" unloads the old
        // scene before the target begins loading.
        AsyncOperation emptyLoading = SceneManager.LoadSceneAsync("Empty");

        while (!emptyLoading.isDone)
        {
            yield return null;
        }

        //Start loading new scene
        AsyncOperation loading = SceneManager.LoadSceneAsync(point.Scene.SceneName);


        while (!loading.isDone) //Wait untill scene will be loaded
        {
            OnUpdateLoadingProgress?.Invoke(loading.progress);

            yield return null;
        }

        Scene scene = SceneManager.GetSceneByName(point.Scene.SceneName);

        while (!scene.isLoaded)
        {
            yield return null;
        }

        yield return null;

        // Unlike LoadSaveLevel, this always updates the SQLite save data.
        SQLite.Instance.UpdateSaveData(point.Scene.SceneName);

        OnUpdateLoadingProgress?.Invoke(1);

        PickUpManager.Instance.CreatePickUpItems(point.Scene.SceneName, false);

        Debug.Log("Before scene changed event");

        EventManager.Instance.SceneChanged(point);

        Debug.Log("After scene changed event");

        OnLevelLoading?.Invoke(false);

        yield return new WaitForSecondsRealtime(loadingDelay);

        Debug.Log("After delay");

        Debug.Log("After un-muting");

        EventManager.Instance.UnlockInput(this);

        EventManager.Instance.LoadFinalStage();

        yield return null;

        Debug.Log("Before game saving");

        if (beforeSave != null)
        {
            beforeSave.Invoke();

            yield return null;
        }

        onBeforeAiCreated?.Invoke();

        EventManager.Instance.StartAI();

        if (onAiCreated != null)
        {
            // Yielding the IEnumerator runs onAiCreated as a nested coroutine, which finishes
            // before the save below.
            yield return onAiCreated();
        }

        // Encounter levels skip SaveGame, but the temp save is still copied to slot 0.
        if (!EncounterController.IsEncounterLevel)
        {
            EventManager.Instance.SaveGame();
        }

        ApplicationManager.CloneTempSave(0);

        yield return null;

        EventManager.Instance.GameSaved();

        LevelLoading = false;
        Debug.Log("End of loading");

        yield return new WaitForSecondsRealtime(0.5f);

        OnChangeSplashScreenState?.Invoke(false);

        AudioManager.Instance.MuteSound(false);
        ApplicationManager.Instance.CreatePreview();
        ApplicationManager.CopyPreviewToAutosaveToSlot(0);

        Debug.Log("After screen hiding");
    }
}
