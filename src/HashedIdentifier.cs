using System;
using System.ComponentModel;
using System.Globalization;
using UnityEngine;

/// <summary>
/// A string id with a hash that is the same on every run and platform (32-bit FNV-1a over the
/// characters), so it can key saved data. Ids are equal when their hashes are.
/// </summary>
[Serializable, TypeConverter(typeof(HashedIdentifierConverter))]
public struct HashedIdentifier : IEquatable<HashedIdentifier>
{
    [SerializeField] private string identifier;

    public HashedIdentifier(string identifier)
    {
        this.identifier = identifier;
    }

    public static int Hash(string text)
    {
        if (string.IsNullOrEmpty(text))
            return 0;

        unchecked
        {
            uint hash = 2166136261;
            foreach (char c in text)
            {
                hash = (hash ^ c) * 16777619;
            }
            return (int)hash;
        }
    }

    public static implicit operator HashedIdentifier(string identifier)
    {
        return new HashedIdentifier(identifier);
    }

    public static explicit operator int(HashedIdentifier hashedIdentifier)
    {
        return hashedIdentifier.GetHashCode();
    }

    public static bool operator ==(HashedIdentifier lhs, HashedIdentifier rhs)
    {
        return lhs.Equals(rhs);
    }

    public static bool operator !=(HashedIdentifier lhs, HashedIdentifier rhs)
    {
        return !lhs.Equals(rhs);
    }

    public bool Equals(HashedIdentifier other)
    {
        return GetHashCode() == other.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        return obj is HashedIdentifier other && Equals(other);
    }

    public override int GetHashCode()
    {
        return Hash(identifier);
    }

    public override string ToString()
    {
        return identifier ?? string.Empty;
    }
}

/// <summary>
/// Lets a data file give a HashedIdentifier as a plain string (or {"identifier": "..."}).
/// </summary>
internal sealed class HashedIdentifierConverter : TypeConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
        return sourceType == typeof(string);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
        return new HashedIdentifier((string)value);
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
        return false;
    }
}
