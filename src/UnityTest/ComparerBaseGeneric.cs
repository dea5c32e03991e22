/*
 * Specializes the two-type comparer base so both compared values share type T.
 */
using System;

namespace UnityTest
{
    [Serializable]
    public abstract class ComparerBaseGeneric<T> : ComparerBaseGeneric<T, T>
    {
    }
}
