using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's stats and free stat points. Perks holds, per stat level, the factor that the level
/// gives (prices by charisma, spread by accuracy, damage by weapon usage).
/// </summary>
public class StatStateHolder : Singleton<StatStateHolder>
{
    [Serializable]
    public class PerkTables
    {
        public float[] charisma = { 1f };
        public float[] accuracy = { 1f };
        public float[] weaponer = { 1f };
    }

    private const string PointsKey = "stat points";

    [SerializeField]
    private List<Stat> stats = new List<Stat>();

    [SerializeField]
    private PerkTables perks = new PerkTables();

    public PerkTables Perks => perks;

    public IEnumerable<string> Keys => stats.ConvertAll(x => x.Key);

    public Stat this[string key] => stats.Find(x => x.Key == key);

    public int StatsPoints => PlayerSaveManager.HasKey(PointsKey) ? PlayerSaveManager.LoadSave<int>(PointsKey) : 0;

    public void AddStatPoints(int count)
    {
        PlayerSaveManager.AddSave(PointsKey, StatsPoints + count);
    }

    public void ComsumePoints(int count)
    {
        PlayerSaveManager.AddSave(PointsKey, Mathf.Max(0, StatsPoints - count));
    }
}
