// Stand-in for Unity Analytics: custom events are kept in a local list; nothing is sent anywhere.
using System.Collections.Generic;

// The game's event names; in the global namespace, as the game's files name it both with and without UnityEngine.Analytics.
public enum AnalyticsEvent
{
    ANIMAL_KILLPLAYER
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> SentEvents = new List<KeyValuePair<string, IDictionary<string, object>>>();

        public static void CustomEvent(string customEventName) => CustomEvent(customEventName, null);

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            SentEvents.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData)));
        }
    }
}
