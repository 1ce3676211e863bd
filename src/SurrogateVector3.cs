/*
 * Stores a Vector3 as three named floats and rebuilds it from them. Both methods must use the same
 * names.
 */
using System.Runtime.Serialization;
using UnityEngine;

/// <summary>
/// Lets BinaryFormatter read and write UnityEngine.Vector3 (not serializable itself) in old saves.
/// </summary>
public class SurrogateVector3 : ISerializationSurrogate
{
    public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
    {
        var value = (Vector3)obj;
        info.AddValue("x", value.x);
        info.AddValue("y", value.y);
        info.AddValue("z", value.z);
    }

    public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
    {
        var value = (Vector3)obj;
        value.x = info.GetSingle("x");
        value.y = info.GetSingle("y");
        value.z = info.GetSingle("z");
        // The cast unboxes a copy of the struct, so the filled copy has to be returned.
        return value;
    }
}
