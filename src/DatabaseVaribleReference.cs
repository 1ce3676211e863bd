using System;
using QuestSystem;
using UnityEngine;

/// <summary>
/// Simple reference to a variable that is linked to a specific database
/// </summary>
[Serializable]
public class DatabaseVaribleReference
{
    [SerializeField]
    private GalteVelDatabase database;

    /// <summary>
    /// Get the database reference
    /// </summary>
    public GalteVelDatabase Database
    {
        get { return database; }
    }

    private GalteVelDatabaseVariable cachedVariable;
    private bool isVariableCached;

    [SerializeField]
    private string id;
  
    /// <summary>
    /// Get the variable id if there is one
    /// </summary>
    public string Id
    {
        get { return this.id; }
    }

    /// <summary>
    /// Whether the reference is linked to some variable
    /// </summary>
    public bool IsSet
    {
        // An empty id still counts as set here, though Variable returns null for it.
        get { return database != null && id != null; }
    }

    private bool isSubscribed;

    private void OnLoaded()
    {
        isVariableCached = false;
    }

    /// <summary>
    /// Get the referenced variable out of the database
    /// </summary>
    public GalteVelDatabaseVariable Variable {
        get
        {
            // An empty or missing id yields null, matching the empty reference that GetReference
            // returns for an empty database id.
            if (database == null || string.IsNullOrEmpty(id))
            {
                return null;
            }

            // Try to find a database in the scene that was cloned from original
            if (PlayerQuestsHolder.Instance == null)
            {
                return null;
            }
            GalteVelDatabase runtimeDatabase = PlayerQuestsHolder.Instance.GetDatabase(database.Id);

            if (runtimeDatabase == null)
            {
                return null;
            }

            // The lookup goes through the runtime database registered under the asset's id, so
            // values reflect live game state rather than the asset's authored defaults.
            cachedVariable = runtimeDatabase[id];

            return cachedVariable;
        }
    }

 
    /// <summary>
    /// Generate database reference using database id and variable id
    /// </summary>
    /// <param name="databaseId">Database id</param>
    /// <param name="id">Variable id</param>
    /// <returns>Database reference</returns>
    public static DatabaseVaribleReference GetReference(string databaseId, string id)
    {
        DatabaseVaribleReference referenceVariable = new DatabaseVaribleReference();
        if (string.IsNullOrEmpty(databaseId))
        {
            // An empty database id gives an unlinked reference rather than null, so callers can
            // tell "no database chosen" from a lookup failure.
            return referenceVariable;
        }


        referenceVariable.database = GalteVelDatabase.GetDatabase(databaseId);
        if (referenceVariable.database == null)
        {
            Debug.LogError("Error while deserializing database with id: " + databaseId);
            // Null here means the database id named no asset in the resources folder.
            return null;
        }

        // An empty variable id is accepted and yields a reference to the database alone.
        if (!string.IsNullOrEmpty(id) && !referenceVariable.database.Variables.ContainsKey(id))
        {
            Debug.LogError("No variable " + id + " in database " + databaseId);
            return null;
        }

        referenceVariable.id = id;
        return referenceVariable;
    }

 

    /// <summary>
    /// Copies only the links; the cached variable and flags start fresh in the clone.
    /// </summary>
    public DatabaseVaribleReference Clone()
    {
        return new DatabaseVaribleReference() { database = this.database , id = this.id  };
    }
}
