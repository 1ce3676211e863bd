/*
 * Defines the variable types a database can hold (integer, boolean, and unique sets of integers or
 * strings) and a ScriptableObject that keeps them in a string-keyed dictionary. Unity cannot
 * serialize that dictionary or the polymorphic values directly, so OnBeforeSerialize turns each
 * variable into a SerializedVariable holding its id, full type name and JSON, and stores the whole
 * list as one JSON string. OnAfterDeserialize reverses this to rebuild the dictionary. The static
 * GetDatabase loads the database assets from a Resources folder on first use and looks them up by
 * id. MergeWithSavedData overlays variables from a saved JSON string onto the current ones.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class GalteVelDatabaseVariable
{

}

[Serializable]
public class IntegerDatabaseVariable : GalteVelDatabaseVariable
{
    [SerializeField]
    private int value;
    public int Value
    {
        get { return value; }
        set { this.value = value; }
    }

    public IntegerDatabaseVariable()
    {

    }

    public IntegerDatabaseVariable(int value)
    {
        this.value = value;
    }
}

[Serializable]
public class BoolDatabaseVariable : GalteVelDatabaseVariable
{
    [SerializeField]
    private bool value;
    
    public bool Value
    {
        get { return value; }
        set { this.value = value; }
    }

    public BoolDatabaseVariable()
    {

    }

    public BoolDatabaseVariable(bool value)
    {
        this.value = value;
    }
}

[Serializable]
public abstract class DatabaseSet<T> : GalteVelDatabaseVariable, ICountProvider
{

    [SerializeField]
    List<T> set = new List<T>();

    public bool Contains(T val)
    {
        return set.Contains(val);
    }

    /// <summary>
    /// Checks Contains first so the list behaves as a set; calling Add(3) twice leaves Count at 1.
    /// </summary>
    public void Add(T val)
    {
        if (Contains(val))
        {
            return;
        }

        set.Add(val);
    }

    public void Remove(T val)
    {
        set.Remove(val);
    }

    
    public int Count
    {
        get
        {
            return set.Count;
        }
    }

    /// <summary>
    /// Reads by position in insertion order; an out-of-range index throws from the underlying List.
    /// </summary>
    public T this[int index]
    {
        get
        {
            return set[index];
        }
    }
}

[Serializable]
public class IntegerDatabaseSet : DatabaseSet<int>
{

}

[Serializable]
public class StringDatabaseSet : DatabaseSet<string>
{
   
}


[Serializable]
public class SerializedVariable
{
    [SerializeField]
    private string id;
    public string Id { get { return id; } }

    [SerializeField]
    private string serialized;

    [SerializeField]
    private string typeName;

    /// <summary>
    /// Stores the runtime type's full name so Deserialized can recreate the concrete subclass
    /// instead of the empty base class.
    /// </summary>
    public static SerializedVariable Serialize(string id, GalteVelDatabaseVariable variable)
    {
        return new SerializedVariable()
        {
            id = id,
            typeName = variable.GetType().FullName,
            serialized = JsonUtility.ToJson(variable , true)
        };
    }

    public GalteVelDatabaseVariable Deserialized
    {
        get
        {
            try
            {
                // A type name that cannot be resolved, or any JSON error, is caught below; the
                // error is logged and null is returned.
                var variable = Activator.CreateInstance(Type.GetType(typeName)) as GalteVelDatabaseVariable;

                JsonUtility.FromJsonOverwrite(serialized, variable);
                return variable;
            }
            catch (Exception e)
            {
                Debug.LogError("Error while deserializing variable " + id + " " + typeName + " " + serialized + " " + e.Message + " " + e.StackTrace);
                return null;
            }
        }
    }
}

[Serializable]
public class SerializedGalteVelDatabase
{
    [SerializeField]
    private List<SerializedVariable> variables;
    private Dictionary<string, GalteVelDatabaseVariable> deserializedVariables;

    public List<SerializedVariable> VariablesList { get { return variables; } }

    public Dictionary<string, GalteVelDatabaseVariable> Variables
    {
        get
        {

            // Built lazily on first access and then cached, so later calls return the same
            // dictionary. For a duplicate id, the first entry is kept and the error is logged.
            if (deserializedVariables == null)
            {
                deserializedVariables = new Dictionary<string, GalteVelDatabaseVariable>();
                foreach (var variable in variables)
                {
                    if (deserializedVariables.ContainsKey(variable.Id))
                    {
                        Debug.LogError("Variable already exists in dictionary " + variable.Id);
                    }
                    else
                    {
                        deserializedVariables.Add(variable.Id, variable.Deserialized);
                    }
                }
            }
            return deserializedVariables;
        }
    }

    /// <summary>
    /// Rebuilds the list with one entry per dictionary pair before writing JSON. The private
    /// dictionary has no SerializeField, so only the list appears in the output.
    /// </summary>
    public string Serialize(Dictionary<string, GalteVelDatabaseVariable> variablesToSave)
    {
        variables = new List<SerializedVariable>(variablesToSave.Count);
        foreach (var entry in variablesToSave)
        {
            variables.Add(SerializedVariable.Serialize(entry.Key, entry.Value));
        }
        return JsonUtility.ToJson(this , true);
    }

    public static SerializedGalteVelDatabase Deserialize(string json)
    {
        return JsonUtility.FromJson<SerializedGalteVelDatabase>(json);
    }

   
}

[CreateAssetMenu(menuName = "Galtevel/Database")]
public class GalteVelDatabase : ScriptableObject, ISerializationCallbackReceiver
{
    [SerializeField]
    private string id;
    public string Id { get { return id; } }

    private static Dictionary<string, GalteVelDatabase> databasesById = new Dictionary<string, GalteVelDatabase>();
    static GalteVelDatabase[] databases;

    private GalteVelDatabase runtimeDatabase;
    public GalteVelDatabase RuntimeDatabase
    {
        get
        {
            return runtimeDatabase;
        }

        set
        {
            runtimeDatabase = value;
        }
    }

    public static GalteVelDatabase GetDatabase(string id)
    {
        // The first call loads every database in the "Galtevel databases" Resources folder and
        // indexes it by id. Later calls reuse that map, and an unknown id returns null.
        if (databases == null)
        {
            databases = Resources.LoadAll<GalteVelDatabase>("Galtevel databases");
            foreach (var database in databases)
            {
                databasesById.Add(database.id, database);
            }
        }
       
        GalteVelDatabase databaseResult = null;
        databasesById.TryGetValue(id, out databaseResult);
        return databaseResult;
    }



    private Dictionary<string, GalteVelDatabaseVariable> variables = new Dictionary<string, GalteVelDatabaseVariable>();
    
    public Dictionary<string, GalteVelDatabaseVariable> Variables
    {
        get
        {
            return variables;
        }
    }

    [SerializeField]
    [Multiline]
    private string serialized;

    /// <summary>
    /// The getter returns null for a missing id instead of throwing. The setter inserts a new entry
    /// or replaces an existing one.
    /// </summary>
    public GalteVelDatabaseVariable this[string id]
    {
        get
        {
            GalteVelDatabaseVariable variable = null;
            variables.TryGetValue(id , out variable);
            return variable;
        }
        set
        {
            if (variables.ContainsKey(id))
            {
                variables[id] = value;
            }
            else
            {
                variables.Add(id , value);
            }
        }
    }

    /// <summary>
    /// Saved values replace current values that share a key, while keys present only in the current
    /// dictionary are kept. Afterwards, serialized is refreshed so the stored string matches the
    /// merged result.
    /// </summary>
    public void MergeWithSavedData(string savedData)
    {
        foreach (var saved in SerializedGalteVelDatabase.Deserialize(savedData).Variables)
        {
            if (Variables.ContainsKey(saved.Key))
            {
                Variables[saved.Key] = saved.Value;
            }
            else
            {
                Variables.Add(saved.Key, saved.Value);
            }
        }
        serialized = Serialize();
    }

    public string Serialize()
    {
        SerializedGalteVelDatabase serializer = new SerializedGalteVelDatabase();
        return serializer.Serialize(variables);
    }

    /// <summary>
    /// Unity calls this after loading the asset. It replaces the dictionary with the one rebuilt
    /// from the serialized string.
    /// </summary>
    public void OnAfterDeserialize()
    {
        SerializedGalteVelDatabase deserialized = SerializedGalteVelDatabase.Deserialize(serialized);
        variables = deserialized.Variables;
    }

    /// <summary>
    /// Unity calls this before writing the asset, so the stored string is a snapshot of the
    /// dictionary at that moment.
    /// </summary>
    public void OnBeforeSerialize()
    {
        serialized = Serialize();
    }
}
