/*
 * Static helpers that write objects to files and read them back, either with BinaryFormatter,
 * optionally with serialization surrogates, or as JSON through Newtonsoft with full type names.
 * Each loader returns default(T) when its file is missing. The Unity-data pair also logs and
 * swallows errors. LoadWithUnityData prefers the JSON file written by SaveWithUnityData and falls
 * back to a binary file at the plain path, registering surrogates for Vector3, Vector2 and
 * Quaternion.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using static TacticalAI.TargetScript;

public static class DataPrefs {

	/* BINNARY FORMAT SAVING */
	public static void Save(string path, object data){
		BinaryFormatter formatter    = new BinaryFormatter();

		using(var fs = new FileStream(path, FileMode.OpenOrCreate)) {
			formatter.Serialize(fs, data);
		}
	}

	/// <summary>
	/// Returns default(T), which is null for reference types, when no file exists; a file holding
	/// another type throws on the cast.
	/// </summary>
	public static T Load<T>(string path) {
		if (File.Exists (path)) {
			BinaryFormatter formatter    = new BinaryFormatter();
			using(var fs = new FileStream(path, FileMode.Open)) {
				return (T)formatter.Deserialize(fs);
			}
		} else {
			return default(T);
		}
	}

    /// <summary>
    /// Built anew on every read, so each settings object gets its own converter list.
    /// </summary>
    static IList<JsonConverter> ConvertersToUse => new List<JsonConverter>() { new RelationInfoSerializer() };

    public static void SaveWithUnityData(string path, object data)
    {
        try
        {
            // The JSON goes to the path with .jss.enc appended, which is the name
            // LoadWithUnityData checks first.
            string newPath = path + ".jss.enc";
            if (!File.Exists(newPath))
            {
                File.Create(newPath).Close();
            }
            // TypeNameHandling.All writes .NET type names so derived types come back as
            // themselves, and reference loops are skipped instead of throwing.
            JsonSerializerSettings settings = new JsonSerializerSettings()
            {
                TypeNameHandling = TypeNameHandling.All,
                Converters = ConvertersToUse,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore
            };
            File.WriteAllText(newPath, JsonConvert.SerializeObject(data, settings));
        }
        catch (System.Exception exc)
        {
            // Failures are only logged, so callers get no sign that the save did not happen.
            Debug.LogError("Error: " + exc.ToString());
        }
    }

    public static T LoadWithUnityData<T>(string path)
    {
        string newPath = path + ".jss";
        string encrypted = path + ".jss.enc";

        // Without the JSON file, a binary save at the plain path is read, with surrogates for the
        // Unity vector and quaternion types.
        if (!File.Exists(encrypted))
        {
            BinaryFormatter formatter    = new BinaryFormatter();
            SurrogateSelector selector = new SurrogateSelector();
            selector.AddSurrogate(typeof(Vector3), new StreamingContext(StreamingContextStates.All), new SurrogateVector3());
            selector.AddSurrogate(typeof(Vector2), new StreamingContext(StreamingContextStates.All), new SurrogateVector2());
            selector.AddSurrogate(typeof(Quaternion), new StreamingContext(StreamingContextStates.All), new SurrogateQuaternion());
            formatter.SurrogateSelector = selector;
            if (File.Exists (path)) {
                try {
                    using(var fs = new FileStream(path, FileMode.Open)) {
                        return (T)formatter.Deserialize(fs);
                    }
                }
                catch (SerializationException e) {
                    // Logs the inner exception when there is one, otherwise the exception itself.
                    Debug.LogError(e.InnerException != null?e.InnerException.ToString():e.ToString());
                    return default(T);
                }
                catch(System.Exception exc) {
                    Debug.LogError("Error: " + exc.ToString());
                    return default(T);
                }
            }
            return default(T);
        } else
        {
            try
            {
                JsonSerializerSettings settings = new JsonSerializerSettings()
                {
                    TypeNameHandling = TypeNameHandling.All,
                    Converters = ConvertersToUse
                };
                T data = JsonConvert.DeserializeObject<T>(File.ReadAllText(encrypted), settings);
                // After a successful JSON read, the file at the path with .jss appended is
                // deleted; File.Delete does nothing if that file is absent.
                File.Delete(newPath);
                return data;
            } catch(System.Exception exc)
            {
                Debug.LogError("Error while loading save: " + exc.ToString());
                return default(T);
            }
        }

    }

    public static void Save<T, S> (string path, object data, S surrogate) where S : ISerializationSurrogate {
        BinaryFormatter formatter = new BinaryFormatter();
        var selector = new SurrogateSelector();
        // The surrogate is registered only for type T, so other types in the object graph use
        // normal binary serialization.
        selector.AddSurrogate(typeof(T), new StreamingContext(StreamingContextStates.All), surrogate);
        formatter.SurrogateSelector = selector;

        using(var fs = new FileStream(path, FileMode.OpenOrCreate)) {
            formatter.Serialize(fs, data);
        }
    }

    public static T Load<T, S> (string path, S surrogate) where S : ISerializationSurrogate {
        BinaryFormatter formatter    = new BinaryFormatter();
        var selector = new SurrogateSelector();
        selector.AddSurrogate(typeof(T), new StreamingContext(StreamingContextStates.All), surrogate);
        formatter.SurrogateSelector = selector;

        if(File.Exists(path)) {
            using(var fs = new FileStream(path, FileMode.Open)) {
                return (T)formatter.Deserialize(fs);
            }
        } else {
            return default(T);
        }
    }

    /// <summary>
    /// Deserializes from the bytes of a TextAsset instead of a file, with no existence check, so a
    /// null asset throws.
    /// </summary>
    public static T Load<T, A> (A asset) where A : TextAsset {
        BinaryFormatter formatter    = new BinaryFormatter();
        using(var ms = new MemoryStream(asset.bytes)){
            return (T)formatter.Deserialize(ms);
        }
    }
}
