/*
 * Checks the telemetry lines that the Application Insights client writes through the Handset
 * output hook: session start, events with JSON properties, page views, timed events, and the
 * session suspend and resume that lifecycle events cause. Each test starts with a session-start
 * line, so later assertions skip the first line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Microsoft.ApplicationInsights.Telemetry.WindowsStore;
using Microsoft.Phone.Shell;
using PhoneStandIn;
using Xunit;

namespace MicrosoftApplicationInsights.Tests
{
    public enum TagKind { Uri, Text }

    public class ApplicationInsightsTests
    {
        /// <summary>
        /// Each entry is the output kind, one space, then the text.
        /// </summary>
        private readonly List<string> lines = new List<string>();
        private readonly string session;

        /// <summary>The app's Application and PhoneApplicationService, as its App.xaml creates them, once per run.</summary>
        static ApplicationInsightsTests()
        {
            new Application();
            new PhoneApplicationService();
        }

        /// <summary>
        /// xUnit makes a new instance for each test, so each test starts with a reset Handset, an
        /// empty list and a freshly started session.
        /// </summary>
        public ApplicationInsightsTests()
        {
            Handset.Reset();
            Handset.Output = (what, text) => lines.Add(what + " " + text);
            ClientAnalyticsSession.Default.Start("test-key");
            // Every telemetry line ends with this suffix; lifecycle lines such as "app closed"
            // carry none.
            session = " session=" + ClientAnalyticsSession.Default.SessionId;
        }

        [Fact]
        public void Starts_a_session_with_device_model_and_os_version()
        {
            Assert.Matches("^telemetry session start \\{\"app\":\"test-key\",\"device\":\"StandIn Phone\",\"os\":\"Windows Phone \\d+\\.\\d+\"\\}" + session + "$", lines.Single());
        }

        [Fact]
        public void Logs_an_event_with_and_without_properties()
        {
            ClientAnalyticsChannel.Default.LogEvent("Tag read");
            // The enum is written by its name and the int as a bare number, in the order added.
            ClientAnalyticsChannel.Default.LogEvent("Tag written", new Dictionary<string, object> { { "Kind", TagKind.Uri }, { "Bytes", 24 } });

            Assert.Equal(new[] { "telemetry event Tag read" + session, "telemetry event Tag written {\"Kind\":\"Uri\",\"Bytes\":24}" + session }, lines.Skip(1));
        }

        [Fact]
        public void Logs_a_page_view()
        {
            ClientAnalyticsChannel.Default.LogPageView("/MainPage.xaml");

            Assert.Equal("telemetry pageview /MainPage.xaml" + session, lines.Last());
        }

        [Fact]
        public void Times_an_event_until_it_ends_and_not_when_cancelled()
        {
            TimedAnalyticsEvent write = ClientAnalyticsChannel.Default.StartTimedEvent("Write tag", new Dictionary<string, object> { { "Kind", TagKind.Text } });
            // A cancelled event writes nothing, and Dispose after End adds no second line; the
            // duration varies, so it is matched as digits.
            ClientAnalyticsChannel.Default.StartTimedEvent("Share tag").Cancel();
            write.End();
            write.Dispose();

            Assert.Matches("^telemetry timed Write tag \\d+ms \\{\"Kind\":\"Text\"\\}" + session + "$", lines.Skip(1).Single());
        }

        [Fact]
        public void Suspends_on_deactivation_closing_and_unhandled_exceptions()
        {
            Driver.Deactivate();
            Driver.Crash(new InvalidOperationException("no tag in range"));
            Driver.CloseApp();

            // Each lifecycle event logs a suspend before the app's own line, the crash included.
            Assert.Equal(new[] { "telemetry session suspend" + session, "app deactivated", "telemetry session suspend" + session,
                "error crash InvalidOperationException: no tag in range", "telemetry session suspend" + session, "app closed" }, lines.Skip(1));
        }

        [Fact]
        public void Resumes_on_activation_only_when_the_app_was_preserved()
        {
            // An activation without preserved state writes no resume line.
            Driver.Activate(false);
            Driver.Activate(true);

            Assert.Equal(new[] { "app activated", "telemetry session resume" + session, "app activated preserved" }, lines.Skip(1));
        }
    }
}
