using System;
using UnityEngine;

/// <summary>
/// A skill the player learns with stat points (charisma, accuracy, weapon usage). Its level is kept
/// in the player's save; learning level n costs pointsForLevel[n].
/// </summary>
[Serializable]
public class Stat
{
    [SerializeField]
    private string key;
    [SerializeField]
    private Sprite image;
    [SerializeField]
    private string text;
    [SerializeField]
    private string masterText;
    [SerializeField]
    private string description;
    [SerializeField]
    private int[] pointsForLevel = new int[0];

    public string Key => key;

    public Sprite Image => image;

    /// <summary>
    /// Format of the stat's title: {0} is "level/max", {1} the cost of the next level.
    /// </summary>
    public string Text => text;

    public string MasterText => masterText;

    public string Description => description;

    public int MaxLevel => pointsForLevel.Length;

    private string SaveKey => "stat level " + key;

    public int Level => PlayerSaveManager.HasKey(SaveKey) ? PlayerSaveManager.LoadSave<int>(SaveKey) : 0;

    public int GetPointsRequiredForLevel(int level)
    {
        return pointsForLevel[Mathf.Clamp(level, 0, pointsForLevel.Length - 1)];
    }

    public void IncreaseLevel()
    {
        if (Level < MaxLevel)
        {
            PlayerSaveManager.AddSave(SaveKey, Level + 1);
        }
    }
}
