// Stand-in of the Application Insights core session: one id per start, suspended and resumed with the app, telemetry handed to the service.
using System;
using System.Collections.Generic;

namespace Microsoft.ApplicationInsights.Telemetry.WindowsStoreInternal
{
    public interface IClientAnalyticsSession
    {
        void Start(string applicationInsightsId);
        void SetDeviceModel(string deviceModel);
        void SetOsVersion(string osVersion);
        void Suspend();
        void Resume();
    }

    public sealed class ClientAnalyticsSession : IClientAnalyticsSession
    {
        private string deviceModel, osVersion;

        private ClientAnalyticsSession()
        {
            AppUserId = "";
            AnonymousId = Guid.NewGuid().ToString();
            Enabled = true;
        }

        public static ClientAnalyticsSession Default { get; } = new ClientAnalyticsSession();

        public string AppUserId { get; set; }
        public string AnonymousId { get; private set; }
        public string SessionId { get; private set; }
        public bool Enabled { get; set; }
        public TimeSpan ResumeAppRestartTimeout { get; set; }
        public string ApplicationInsightsId { get; private set; }

        public void Start(string applicationInsightsId)
        {
            ApplicationInsightsId = applicationInsightsId;
            SessionId = Guid.NewGuid().ToString();
            Send("session", "start", new Dictionary<string, object> { { "app", applicationInsightsId }, { "device", deviceModel }, { "os", osVersion } });
        }

        public void SetDeviceModel(string deviceModel) { this.deviceModel = deviceModel; }
        public void SetOsVersion(string osVersion) { this.osVersion = osVersion; }
        public void Suspend() { Send("session", "suspend", null); }
        public void Resume() { Send("session", "resume", null); }

        /// <summary>Hands one item of telemetry, with the session's id, to the service while analytics is enabled.</summary>
        internal void Send(string kind, string name, IDictionary<string, object> properties)
        {
            if (Enabled) TelemetryService.Send(kind, name, properties, SessionId);
        }
    }
}
