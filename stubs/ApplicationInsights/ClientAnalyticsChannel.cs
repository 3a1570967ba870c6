// Stand-in of the Application Insights core channel and timed event: events, page views and timed events of the current session.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Microsoft.ApplicationInsights.Telemetry.WindowsStoreInternal
{
    public sealed class ClientAnalyticsChannel
    {
        public static ClientAnalyticsChannel Default { get; } = new ClientAnalyticsChannel();

        public void LogEvent(string eventName, IDictionary<string, object> properties)
        {
            ClientAnalyticsSession.Default.Send("event", eventName, properties);
        }

        public void LogPageView(string pagePath)
        {
            ClientAnalyticsSession.Default.Send("pageview", pagePath, null);
        }

        public TimedAnalyticsEvent StartTimedEvent(string eventName)
        {
            return new TimedAnalyticsEvent(eventName);
        }
    }

    /// <summary>Sent once, with its duration, on the first End or Dispose; never after Cancel.</summary>
    public sealed class TimedAnalyticsEvent : IDisposable
    {
        private readonly Stopwatch watch = Stopwatch.StartNew();
        private bool finished;

        internal TimedAnalyticsEvent(string path)
        {
            Path = path;
            Properties = new Dictionary<string, object>();
        }

        public string Path { get; private set; }
        public IDictionary<string, object> Properties { get; private set; }

        public void End()
        {
            if (finished) return;
            finished = true;
            ClientAnalyticsSession.Default.Send("timed", Path + " " + watch.ElapsedMilliseconds + "ms", Properties);
        }

        public void Cancel() { finished = true; }

        public void Dispose() { End(); }
    }
}
