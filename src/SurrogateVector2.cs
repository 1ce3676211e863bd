using System.Runtime.Serialization;
using UnityEngine;

/// <summary>
/// Lets BinaryFormatter read and write UnityEngine.Vector2 (not serializable itself) in old saves.
/// </summary>
public class SurrogateVector2 : ISerializationSurrogate
{
    public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
    {
        var value = (Vector2)obj;
        info.AddValue("x", value.x);
        info.AddValue("y", value.y);
    }

    public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
    {
        var value = (Vector2)obj;
        value.x = info.GetSingle("x");
        value.y = info.GetSingle("y");
        return value;
    }
}
