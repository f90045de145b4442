using System;

/// <summary>
/// An int kept only as value XOR a per-instance random key. The default instance is 0.
/// Both fields are public so that XmlSerializer writes and reads the obfuscated pair.
/// </summary>
[Serializable]
public struct SecuredInt
{
    static readonly Random random = new Random();

    public int key;
    public int secured;

    public SecuredInt(int value)
    {
        key = random.Next(int.MinValue, int.MaxValue);
        secured = value ^ key;
    }

    int Value
    {
        get { return secured ^ key; }
    }

    public static implicit operator SecuredInt(int value)
    {
        return new SecuredInt(value);
    }

    public static implicit operator int(SecuredInt value)
    {
        return value.Value;
    }

    public override string ToString()
    {
        return Value.ToString();
    }
}
