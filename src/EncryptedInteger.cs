using System;
using Newtonsoft.Json;

/// <summary>
/// An int kept in memory only XOR-ed with a random key, so a memory scanner does not find the
/// plain value (money, prices, counts). The default value reads as 0.
/// </summary>
[Serializable]
public struct EncryptedInteger
{
    private static readonly Random random = new Random();

    [JsonProperty] private int key;
    [JsonProperty] private int encrypted;

    public EncryptedInteger(int value)
    {
        lock (random)
        {
            key = random.Next(int.MinValue, int.MaxValue);
        }
        encrypted = value ^ key;
    }

    public int Value => encrypted ^ key;

    public static implicit operator EncryptedInteger(int value)
    {
        return new EncryptedInteger(value);
    }

    public static implicit operator int(EncryptedInteger value)
    {
        return value.Value;
    }

    public override string ToString()
    {
        return Value.ToString();
    }
}
