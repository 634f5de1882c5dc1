using System;
using System.Reflection;
using System.ComponentModel;

namespace GalmeVo.WPF.CommonControls.Helpers{
    /// <summary>
    /// Removes all handlers from an event by finding its backing field through reflection and
    /// setting that field to null, or by removing the handlers stored under its key in the Events list.
    /// </summary>
    public static class StaticEventHandlerCleaner {
        public static void ClearEventInvocations(this object obj, string eventName) {
            FieldInfo fi = GetEventField(obj.GetType(), eventName);

            if (fi == null) return;

            if (!typeof(Delegate).IsAssignableFrom(fi.FieldType)) {
                PropertyInfo pi = obj.GetType().GetProperty("Events", BindingFlags.Instance | BindingFlags.NonPublic);
                EventHandlerList list = pi == null ? null : pi.GetValue(obj, null) as EventHandlerList;
                if (list == null) return;
                object key = fi.GetValue(obj);
                list.RemoveHandler(key, list[key]);
                return;
            }

            // For a static field the obj argument is ignored, so passing an instance also clears a
            // static event.
            fi.SetValue(obj, null);
        }

        private static FieldInfo GetEventField(this System.Type type, string eventName) {
            FieldInfo field = null;
            // Walks up the base types, because a field declared in a base class is not returned by
            // GetField on the derived type.
            while (type != null) {
                /* Find events defined as field */
                field = type.GetField(eventName, BindingFlags.Static
                                                 | BindingFlags.Instance | BindingFlags.NonPublic);
                if (field != null && (field.FieldType == typeof(MulticastDelegate)
                                      || field.FieldType.IsSubclassOf(typeof(MulticastDelegate)))) break;

                /* Find events defined as property { add; remove; } */
                field = type.GetField("EVENT_" + eventName.ToUpper(), BindingFlags.Static
                                                                      | BindingFlags.Instance | BindingFlags.NonPublic);
                if (field != null) break;
                // When no type up to object matches, the loop ends with field null and the caller
                // does nothing.
                type = type.BaseType;
            }
            return field;
        }

    }
}
