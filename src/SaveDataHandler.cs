using System;
using System.Collections.Generic;

/// <summary>
/// A place that keeps saved games (the cloud, for EMSaveDataHandler): lists them and makes new ones.
/// </summary>
public abstract class SaveDataHandler
{
    /// <summary>
    /// Lists the saved games; onComplete gets them, each with its own save, load and delete.
    /// </summary>
    public abstract void GetSaves(Action<List<SaveData>> onComplete);

    /// <summary>
    /// Saves the game under a new name; onComplete runs once it is saved.
    /// </summary>
    public abstract void CreateSave(string game, Action onComplete);
}
