namespace Microsoft.ApplicationInsights.Telemetry.WindowsStore
{
    using System;
    using System.Collections.Generic;
    using ClientAnalyticsChannelInternal = Microsoft.ApplicationInsights.Telemetry.WindowsStoreInternal.ClientAnalyticsChannel;

    /// <summary>
    /// ClientAnalyticsChannel wraps WindowsStoreInternal.ClientAnalyticsChannel and
    /// adds back support for Enums
    /// </summary>
    public sealed class ClientAnalyticsChannel : IClientAnalyticsChannel
    {
        /// <summary>
        /// Static instance of Channel
        /// </summary>
        private static readonly IClientAnalyticsChannel defaultChannel = new ClientAnalyticsChannel();

        private ClientAnalyticsChannel()
        {
        }

        /// <summary>
        /// Gets the default channel instance.
        /// </summary>
        public static IClientAnalyticsChannel Default
        {
            get
            {
                return defaultChannel;
            }
        }

        public void LogEvent(string eventName)
        {
            this.LogEvent(eventName, new Dictionary<string, Object>());
        }

        public void LogEvent(string eventName, IDictionary<string, Object> properties)
        {
            // Enum values are sent as their names, as timed events do.
            ClientAnalyticsChannelInternal.Default.LogEvent(Utility.SanitizeNullString(eventName), Utility.ConvertEnumToString(properties));
        }

        public TimedAnalyticsEvent StartTimedEvent(string eventName)
        {
            // The wrapper copies its dictionary when the event ends, so it must not be null.
            return this.StartTimedEvent(eventName, new Dictionary<string, Object>());
        }

        public TimedAnalyticsEvent StartTimedEvent(string eventName, IDictionary<string, Object> properties)
        {
            return new TimedAnalyticsEvent(properties, ClientAnalyticsChannelInternal.Default.StartTimedEvent(Utility.SanitizeNullString(eventName)));
        }

        public void LogPageView(string pagePath)
        {
            ClientAnalyticsChannelInternal.Default.LogPageView(Utility.SanitizeNullString(pagePath));
        }
    }
}
