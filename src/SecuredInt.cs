using System;

/// <summary>
/// An int kept only as value XOR a per-instance random key. The default instance is 0.
/// Both fields are public so that XmlSerializer writes and reads the obfuscated pair.
/// </summary>
[Serializable]
public struct SecuredInt : IEquatable<SecuredInt>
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

    public static SecuredInt operator ++(SecuredInt a)
    {
        return new SecuredInt(a.Value + 1);
    }

    public static SecuredInt operator --(SecuredInt a)
    {
        return new SecuredInt(a.Value - 1);
    }

    public static bool operator ==(SecuredInt a, SecuredInt b) { return a.Value == b.Value; }
    public static bool operator !=(SecuredInt a, SecuredInt b) { return a.Value != b.Value; }
    public static bool operator <(SecuredInt a, SecuredInt b) { return a.Value < b.Value; }
    public static bool operator >(SecuredInt a, SecuredInt b) { return a.Value > b.Value; }
    public static bool operator <=(SecuredInt a, SecuredInt b) { return a.Value <= b.Value; }
    public static bool operator >=(SecuredInt a, SecuredInt b) { return a.Value >= b.Value; }

    public static bool operator ==(SecuredInt a, int b) { return a.Value == b; }
    public static bool operator !=(SecuredInt a, int b) { return a.Value != b; }
    public static bool operator <(SecuredInt a, int b) { return a.Value < b; }
    public static bool operator >(SecuredInt a, int b) { return a.Value > b; }
    public static bool operator <=(SecuredInt a, int b) { return a.Value <= b; }
    public static bool operator >=(SecuredInt a, int b) { return a.Value >= b; }

    public static bool operator ==(int a, SecuredInt b) { return a == b.Value; }
    public static bool operator !=(int a, SecuredInt b) { return a != b.Value; }
    public static bool operator <(int a, SecuredInt b) { return a < b.Value; }
    public static bool operator >(int a, SecuredInt b) { return a > b.Value; }
    public static bool operator <=(int a, SecuredInt b) { return a <= b.Value; }
    public static bool operator >=(int a, SecuredInt b) { return a >= b.Value; }

    public bool Equals(SecuredInt other)
    {
        return Value == other.Value;
    }

    public override bool Equals(object obj)
    {
        if (obj is SecuredInt)
        {
            return Equals((SecuredInt)obj);
        }
        if (obj is int)
        {
            return Value == (int)obj;
        }
        return false;
    }

    public override int GetHashCode()
    {
        return Value.GetHashCode();
    }

    public override string ToString()
    {
        return Value.ToString();
    }
}
