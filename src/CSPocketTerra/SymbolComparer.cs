/*
 * An equality comparer for strings in generic collections that defers to string's own ordinal,
 * case-sensitive Equals and GetHashCode.
 */
using System;
using System.Collections.Generic;

namespace CSPocketTerra
{
// Compares strings using string.Equals.
class SymbolComparer : IEqualityComparer<String>
{

    public SymbolComparer(){}

    public bool Equals(string x, string y)
    {
        return x.Equals(y);
    }

    public int GetHashCode(string obj)
    {
        return obj.GetHashCode();
    }
}
}
