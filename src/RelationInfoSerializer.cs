using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TacticalAI;

/// <summary>
/// Writes a character's personal relation to a team as {"team", "relation"} and reads it back,
/// since RelationInfo has no setters for the serializer to fill.
/// </summary>
public class RelationInfoSerializer : JsonConverter
{
    public override bool CanConvert(Type objectType)
    {
        return objectType == typeof(TargetScript.RelationInfo);
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        TargetScript.RelationInfo info = (TargetScript.RelationInfo)value;
        writer.WriteStartObject();
        writer.WritePropertyName("team");
        writer.WriteValue(info.TeamId);
        writer.WritePropertyName("relation");
        writer.WriteValue(info.Value.ToString());
        writer.WriteEndObject();
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        if (reader.TokenType == JsonToken.Null)
        {
            return null;
        }
        JObject obj = JObject.Load(reader);
        TargetScript.RelationInfo.Relation relation = (TargetScript.RelationInfo.Relation)Enum.Parse(typeof(TargetScript.RelationInfo.Relation), (string)obj["relation"]);
        return new TargetScript.RelationInfo((int)obj["team"], relation);
    }
}
