/*
 * Compares two objects with Equals, passing or failing according to the selected compareType.
 */
using System;

namespace UnityTest
{
    public class GeneralComparer : ComparerBase
    {
        public CompareType compareType;

        protected override bool Compare(object a, object b)
        {
            switch (compareType)
            {
                case CompareType.AEqualsB:
                    return a.Equals(b);
                case CompareType.ANotEqualsB:
                    return !a.Equals(b);
                default:
                    // Any compareType outside the two listed values throws instead of returning a
                    // result.
                    throw new Exception();
            }
        }

        public enum CompareType
        {
            AEqualsB,
            ANotEqualsB
        }
    }
}
