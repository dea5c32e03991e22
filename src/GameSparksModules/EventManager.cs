/*
 * Keeps a two-level map from event name to listener delegate type to a combined delegate. A
 * trigger looks up the exact delegate type built from its own generic arguments.
 * TriggerEvent<bool> therefore reaches only UnityAction<bool> listeners, not (bool, string) ones
 * or UnityAction<object>. With no matching listener, a trigger does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace GameSparksModules
{
    /// <summary>
    /// Named events of the GameSparks modules. Listeners of one name are kept apart by their argument types, so the same
    /// name can carry (bool) and (bool, Sprite) responses.
    /// </summary>
    public static class EventManager
    {
        /// <summary>
        /// The inner key is the listener's closed delegate type, such as UnityAction&lt;bool,
        /// Sprite&gt;, and the value holds every listener of that type combined.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<Type, Delegate>> events = new Dictionary<string, Dictionary<Type, Delegate>>();

        public static void StartListening<T>(string eventName, UnityAction<T> listener) { Add(eventName, listener); }
        public static void StartListening<T1, T2>(string eventName, UnityAction<T1, T2> listener) { Add(eventName, listener); }

        public static void StopListening<T>(string eventName, UnityAction<T> listener) { Remove(eventName, listener); }
        public static void StopListening<T1, T2>(string eventName, UnityAction<T1, T2> listener) { Remove(eventName, listener); }

        /// <summary>
        /// The as cast gives null when nothing is stored for this type, and the ?. then skips the
        /// call.
        /// </summary>
        public static void TriggerEvent<T>(string eventName, T arg)
        {
            (Get(eventName, typeof(UnityAction<T>)) as UnityAction<T>)?.Invoke(arg);
        }

        public static void TriggerEvent<T1, T2>(string eventName, T1 arg1, T2 arg2)
        {
            (Get(eventName, typeof(UnityAction<T1, T2>)) as UnityAction<T1, T2>)?.Invoke(arg1, arg2);
        }

        private static void Add(string eventName, Delegate listener)
        {
            if (!events.TryGetValue(eventName, out Dictionary<Type, Delegate> byType))
            {
                byType = new Dictionary<Type, Delegate>();
                events[eventName] = byType;
            }
            // When no entry exists, current stays null, and Delegate.Combine(null, listener) is
            // just listener. Adding the same listener twice makes it run twice per trigger.
            byType.TryGetValue(listener.GetType(), out Delegate current);
            byType[listener.GetType()] = Delegate.Combine(current, listener);
        }

        private static void Remove(string eventName, Delegate listener)
        {
            if (events.TryGetValue(eventName, out Dictionary<Type, Delegate> byType)
                && byType.TryGetValue(listener.GetType(), out Delegate current))
            {
                // Delegate.Remove takes out the last occurrence of listener and returns null once
                // none remain. A listener that was never added leaves current unchanged.
                Delegate rest = Delegate.Remove(current, listener);
                if (rest == null)
                {
                    // The type entry is dropped when it is empty, but the name's inner dictionary
                    // stays in place.
                    byType.Remove(listener.GetType());
                }
                else
                {
                    byType[listener.GetType()] = rest;
                }
            }
        }

        private static Delegate Get(string eventName, Type listenerType)
        {
            return events.TryGetValue(eventName, out Dictionary<Type, Delegate> byType) && byType.TryGetValue(listenerType, out Delegate d) ? d : null;
        }
    }
}
