using System;

/// <summary>
/// One saved game in a SaveDataHandler's list: its name, its time, and what saves over it, loads it and
/// deletes it; each takes the action to run when it is done.
/// </summary>
public class SaveData
{
    public string Name;
    public DateTime ModificationTime;
    public Action<Action> OnSave;
    public Action<Action> OnLoad;
    public Action<Action> OnDelete;
}
