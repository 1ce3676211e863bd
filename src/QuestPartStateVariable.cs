using UnityEngine;

/// <summary>
/// Additional types for database to share quests between scenes
/// </summary>

public class QuestPartStateVariable : GalteVelDatabaseVariable
{
    /// <summary>
    /// Stored through the serialized field so the stage survives JSON saving and loading.
    /// </summary>
    [SerializeField]
    private QuestPartState state;

    public QuestPartState State
    {
        get { return state; }
        set { state = value; }
    }

   

}
