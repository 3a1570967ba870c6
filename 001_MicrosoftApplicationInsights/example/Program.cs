// Example of 001: a session with a page view, events and timed events, followed through the app's lifetime; the host prints each telemetry line.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using Microsoft.ApplicationInsights.Telemetry.WindowsStore;
using Microsoft.Phone.Shell;
using PhoneStandIn;

namespace ApplicationInsightsExample
{
    public enum TagKind { Uri, Text }

    public static class Program
    {
        public static void Main()
        {
            // The app's Application and PhoneApplicationService, as its App.xaml creates them.
            new Application();
            new PhoneApplicationService();

            ClientAnalyticsSession.Default.Start("example-instrumentation-key");
            ClientAnalyticsChannel.Default.LogPageView("/MainPage.xaml");
            ClientAnalyticsChannel.Default.LogEvent("Tag read");
            ClientAnalyticsChannel.Default.LogEvent("Tag written", new Dictionary<string, object> { { "Kind", TagKind.Uri }, { "Bytes", 24 } });
            TimedAnalyticsEvent write = ClientAnalyticsChannel.Default.StartTimedEvent("Write tag", new Dictionary<string, object> { { "Kind", TagKind.Text } });
            Thread.Sleep(50);
            write.End();
            ClientAnalyticsChannel.Default.StartTimedEvent("Share tag").Cancel();

            Driver.Deactivate();
            Driver.Activate(true);
            Driver.CloseApp();

            // The next run: a new session, ended by an exception the app does not handle.
            Handset.Reset();
            ClientAnalyticsSession.Default.Start("example-instrumentation-key");
            Driver.Crash(new InvalidOperationException("no tag in range"));
        }
    }
}
