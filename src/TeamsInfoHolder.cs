/*
 * Resets the team table at Start, then overwrites it from saved JSON under a fixed key, reloading
 * on level reload and storing it on each game save; handlers are removed on destroy.
 */
using TacticalAI;
using UnityEngine;

public class TeamsInfoHolder : MonoBehaviour
{
    private static readonly string saveKey = "Teams info";
    private void Start()
    {
        TeamsInfo.Reset();
        EventManager.Instance.OnSaveGame += OnSaveGame;
        EventManager.Instance.OnLevelReloadEnd += ReloadInfo;
        ReloadInfo();
    }

    private void OnDestroy()
    {
        EventManager.Instance.OnSaveGame -= OnSaveGame;
        EventManager.Instance.OnLevelReloadEnd -= ReloadInfo;
    }

    private void OnSaveGame()
    {
        PlayerSaveManager.AddSave(saveKey, TeamsInfo.Save());
    }

    private void ReloadInfo()
    {
        TeamsInfo.Info.Load(PlayerSaveManager.LoadSave<string>(saveKey));
    }
}
