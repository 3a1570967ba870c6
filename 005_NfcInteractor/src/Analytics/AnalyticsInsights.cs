/*
 * Static pass-through wrappers that send page views and named events, with or without a property
 * dictionary, to the default ClientAnalyticsChannel, so callers share one channel without holding
 * a reference to it.
 */
using System.Collections.Generic;
using Microsoft.ApplicationInsights.Telemetry.WindowsStore;

namespace NfcInteractor.Analytics
{
    /// <summary>
    /// Provides easy access to Analytics data collection.
    /// </summary>
    public static class AnalyticsInsights
    {
        public static void LogPageView(string pageName)
        {
            ClientAnalyticsChannel.Default.LogPageView(pageName);
        }

        public static void LogEvent(string eventName)
        {
            ClientAnalyticsChannel.Default.LogEvent(eventName);
        }

        public static void LogEvent(string eventName, Dictionary<string, object> properties)
        {
            ClientAnalyticsChannel.Default.LogEvent(eventName, properties);
        }
    }
}
