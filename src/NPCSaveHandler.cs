using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Keeps the characters made at run time (NPCSaver) with their scene: each game save writes them
/// under "NPCs: scene", and when the AI starts in a scene that has none yet they are made again.
/// </summary>
public static class NPCSaveHandler
{
    private static readonly string prefix = "NPCs: ";
    private static readonly List<NPCSaver> savers = new List<NPCSaver>();

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    private static void Init()
    {
        EventManager.Instance.OnSaveGame -= SaveActiveScene;
        EventManager.Instance.OnSaveGame += SaveActiveScene;
        EventManager.Instance.OnStartAI -= RestoreActiveScene;
        EventManager.Instance.OnStartAI += RestoreActiveScene;
    }

    public static void Register(NPCSaver saver)
    {
        savers.Add(saver);
    }

    public static void Unregister(NPCSaver saver)
    {
        savers.Remove(saver);
    }

    private static void SaveActiveScene()
    {
        Save(SceneManager.GetActiveScene().name);
    }

    private static void RestoreActiveScene()
    {
        Restore(SceneManager.GetActiveScene().name);
    }

    public static void Save(string scene)
    {
        List<NPCSaver.SaveData> list = new List<NPCSaver.SaveData>();
        foreach (NPCSaver saver in savers)
        {
            if (saver != null && saver.SceneName == scene)
            {
                list.Add(saver.GetSaveData());
            }
        }
        PlayerSaveManager.AddSave(prefix + scene, list);
    }

    /// <summary>
    /// Makes the scene's saved characters again and starts their AI, unless the scene already has
    /// characters of its own made at run time.
    /// </summary>
    public static void Restore(string scene)
    {
        if (savers.Exists(x => x != null && x.SceneName == scene))
        {
            return;
        }
        List<NPCSaver.SaveData> list = PlayerSaveManager.LoadSave<List<NPCSaver.SaveData>>(prefix + scene);
        if (list == null)
        {
            return;
        }
        foreach (NPCSaver.SaveData data in list)
        {
            GameObject prefab = Resources.Load<GameObject>(data.prefabPath);
            if (prefab == null)
            {
                Debug.LogError("No NPC prefab at " + data.prefabPath);
                continue;
            }
            NPCSaver saver = Object.Instantiate(prefab, data.position, data.rotation).GetComponent<NPCSaver>();
            saver.Restore(data);
            saver.StartAI();
        }
    }

    /// <summary>
    /// Forgets the characters saved for the scene, so it starts with new ones.
    /// </summary>
    public static void ClearForScene(string scene)
    {
        PlayerSaveManager.AddSave(prefix + scene, null);
    }
}
