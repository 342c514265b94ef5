// Stand-in for Unity Analytics (UnityEngine.Analytics.Analytics): custom events are recorded and logged, nothing is sent.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        /// <summary>Every custom event in order: its name and a copy of its parameters (empty when sent without any).</summary>
        public static readonly List<(string name, IDictionary<string, object> parameters)> Events =
            new List<(string name, IDictionary<string, object> parameters)>();

        private static bool hooked;

        public static void CustomEvent(string customEventName)
        {
            CustomEvent(customEventName, new Dictionary<string, object>());
        }

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (!hooked)
            {
                hooked = true;
                Engine.Resetting += OnResetting;
            }
            Events.Add((customEventName, new Dictionary<string, object>(eventData)));
            Debug.Log("[analytics] " + customEventName + " {" + string.Join(", ", eventData.Select(pair => pair.Key + "=" + pair.Value)) + "}");
        }

        private static void OnResetting()
        {
            Engine.Resetting -= OnResetting;
            hooked = false;
            Events.Clear();
        }
    }
}
