// Analytics replacement for CleverTap: records each event with its properties by printing it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace CleverTap
{
    public static class CleverTapBinding
    {
        public static void RecordEvent(string eventName) => RecordEvent(eventName, new Dictionary<string, object>());

        public static void RecordEvent(string eventName, Dictionary<string, object> properties)
        {
            Console.WriteLine("analytics: " + eventName + (properties.Count == 0 ? "" :
                " {" + string.Join(", ", properties.Select(p => p.Key + ": " + p.Value)) + "}"));
        }
    }
}
