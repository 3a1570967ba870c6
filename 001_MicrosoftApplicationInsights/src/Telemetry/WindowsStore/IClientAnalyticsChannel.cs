namespace Microsoft.ApplicationInsights.Telemetry.WindowsStore
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// IClientAnalyticsChannel Intefrace
    /// </summary>
    public interface IClientAnalyticsChannel
    {
        #region LogEvent

        /// <summary>
        /// Logs a single event
        /// </summary>
        /// <param name="eventName">Event name</param>
        void LogEvent(string eventName);

        /// <summary>
        /// Logs a single event with properties
        /// </summary>
        /// <param name="eventName">Event name</param>
        /// <param name="properties">Dictionary of event properties</param>
        void LogEvent(string eventName, IDictionary<string, Object> properties);

        #endregion LogEvent

        #region StartTimedEvent

        /// <summary>
        /// Creates a timed event that measures time between Start and End calls
        /// </summary>
        /// <param name="eventName">Event name</param>
        /// <returns>The initialized TimedAnalyticsEvent object</returns>
        TimedAnalyticsEvent StartTimedEvent(string eventName);

        /// <summary>
        /// Creates a timed event with properties that measures time between Start and End calls
        /// </summary>
        /// <param name="eventName">Event name</param>
        /// <param name="properties">Dictionary of event properties</param>
        /// <returns>The initialized TimedAnalyticsEvent object</returns>
        TimedAnalyticsEvent StartTimedEvent(string eventName, IDictionary<string, Object> properties);

        #endregion StartTimedEvent

        #region LogPageView

        /// <summary>
        /// Logs the a page view action
        /// </summary>
        /// <param name="pagePath">Page path</param>
        void LogPageView(string pagePath);

        #endregion LogPageView
    }
}
