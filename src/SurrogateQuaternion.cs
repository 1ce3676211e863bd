/*
 * Writes a Quaternion's four components as named floats and reads them back. The names "x", "y",
 * "z" and "w" must match in both methods.
 */
using System.Runtime.Serialization;
using UnityEngine;

/// <summary>
/// Lets BinaryFormatter read and write UnityEngine.Quaternion (not serializable itself) in old saves.
/// </summary>
public class SurrogateQuaternion : ISerializationSurrogate
{
    public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
    {
        var value = (Quaternion)obj;
        info.AddValue("x", value.x);
        info.AddValue("y", value.y);
        info.AddValue("z", value.z);
        info.AddValue("w", value.w);
    }

    public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
    {
        var value = (Quaternion)obj;
        value.x = info.GetSingle("x");
        value.y = info.GetSingle("y");
        value.z = info.GetSingle("z");
        value.w = info.GetSingle("w");
        // Quaternion is a struct, so the cast gives an unboxed copy. The formatter uses this
        // returned value, not obj.
        return value;
    }
}
