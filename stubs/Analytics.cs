// Stand-in for Unity Analytics (UnityEngine.Analytics): custom events are printed, not sent.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok,
        NotInitialized,
        AnalyticsDisabled,
        TooManyItems,
        SizeLimitReached,
        TooManyRequests,
        InvalidData,
        UnsupportedPlatform
    }

    public static class Analytics
    {
        /// <summary>Prints e.g. "Analytics event LevelStart {Name=Level 1}".</summary>
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var text = new StringBuilder("Analytics event ");
            text.Append(customEventName).Append(" {");
            if (eventData != null)
            {
                bool first = true;
                foreach (KeyValuePair<string, object> pair in eventData)
                {
                    if (!first)
                        text.Append(", ");
                    text.Append(pair.Key).Append('=').Append(pair.Value);
                    first = false;
                }
            }
            text.Append('}');
            UnityEngine.Debug.Log(text.ToString());
            // Always Ok in this stub; Unity Analytics can return other results, such as
            // TooManyItems or NotInitialized.
            return AnalyticsResult.Ok;
        }
    }
}
