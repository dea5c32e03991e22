/*
 * Runs assertion checks over scene components and gives a typed base for actions: every Assertions
 * overload funnels into the array version, which counts checks and marks and reports failures,
 * while ActionBaseGeneric<T> casts incoming values to T before comparing.
 */
using System;
using UnityEngine;

namespace UnityTest
{
    public static class Assertions
    {
        public static void CheckAssertions()
        {
            CheckAssertions(GameObject.FindObjectsOfType(typeof (AssertionComponent)) as AssertionComponent[]);
        }

        public static void CheckAssertions(AssertionComponent assertion)
        {
            CheckAssertions(new[] {assertion});
        }

        public static void CheckAssertions(GameObject gameObject)
        {
            CheckAssertions(gameObject.GetComponents<AssertionComponent>());
        }

        public static void CheckAssertions(AssertionComponent[] assertions)
        {
            // Checks run only in debug builds, so release builds leave counters and failure flags
            // untouched.
            if (!Debug.isDebugBuild) return;
            foreach (var assertion in assertions)
            {
                // The counter rises before comparing, so it counts failed checks as well as
                // passing ones.
                assertion.checksPerformed++;
                if (!assertion.Action.Compare())
                {
                    assertion.hasFailed = true;
                    assertion.Action.Fail(assertion);
                }
            }

        }
    }

    public abstract class ActionBaseGeneric<T> : ActionBase
    {
        protected abstract bool Compare(T objVal);

        protected override bool Compare(object objVal)
        {
            return Compare((T) objVal);
        }

        public override Type[] GetAccepatbleTypesForA()
        {
            return new[] {typeof (T)};
        }

        public override Type GetParameterType()
        {
            return typeof(T);
        }

        protected override bool UseCache
        {
            get { return true; }
        }
    }
}
