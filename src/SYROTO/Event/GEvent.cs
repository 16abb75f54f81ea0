/*
 * Global string-keyed event bus. Bind combines callbacks into one multicast delegate per event
 * name, Send invokes that delegate with an optional payload, and Release removes a callback and
 * drops the name once nothing is left. The table is created on first access and shared by all
 * callers.
 */
using System;
using System.Collections.Generic;

namespace SYROTO.Event {
    public class GEvent {
        private static Dictionary<string, Action<object>> _eventTable;

        public static Dictionary<string, Action<object>> EventTable {
            get {
                if (_eventTable == null) {
                    // The 50 is only an initial capacity; the table grows past it as needed.
                    _eventTable = new Dictionary<string, Action<object>>(50);
                }
                return _eventTable;
            }
        }

        /// <summary>
        /// Binding the same callback twice adds it twice, so it runs twice per Send until it is
        /// released twice.
        /// </summary>
        public static void Bind(string eventName, Action<object> callback) {
            if (EventTable.ContainsKey(eventName)) {
                EventTable[eventName] = (Action<object>)Delegate.Combine(EventTable[eventName], callback);
            } else {
                EventTable[eventName] = callback;
            }
        }

        public static void Release(string eventName, Action<object> callback) {
            if (Has(eventName)) {
                // Delegate.Remove takes out the last matching occurrence, and it returns null once
                // the final callback is gone.
                EventTable[eventName] = (Action<object>)Delegate.Remove(EventTable[eventName], callback);
                // Dropping the empty entry makes Has false again for this name.
                if (EventTable[eventName] == null || EventTable[eventName].GetInvocationList().Length == 0) {
                    EventTable.Remove(eventName);
                }
            }
        }

        public static bool Has(string eventName) {
            return EventTable.ContainsKey(eventName);
        }

        public static void Send(string eventName, object data = null) {
            if (Has(eventName)) {
                // Callbacks run in bind order. An exception in one stops the ones after it and
                // propagates to the sender.
                EventTable[eventName]?.Invoke(data);
            }
        }
    }
}
