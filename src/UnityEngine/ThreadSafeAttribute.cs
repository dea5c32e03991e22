/*
 * Defines an attribute with no data that can mark classes, structs, methods, properties or
 * constructors.
 */
using System;

namespace UnityEngine
{
    /// <summary>
    /// AllowMultiple = false makes applying it twice to one target a compile error.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Constructor | AttributeTargets.Struct, AllowMultiple = false)]
    public class ThreadSafeAttribute : Attribute {
        public ThreadSafeAttribute() {
        }
    }
}
