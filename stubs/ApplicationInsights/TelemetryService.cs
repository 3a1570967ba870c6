// Stand-in of the Application Insights telemetry service: each item it is handed is printed by the host as a `telemetry` line.
using System.Collections.Generic;
using System.Text.Json;
using PhoneStandIn;

namespace Microsoft.ApplicationInsights.Telemetry.WindowsStoreInternal
{
    internal static class TelemetryService
    {
        internal static void Send(string kind, string name, IDictionary<string, object> properties, string sessionId)
        {
            // Properties go out as JSON, as the service receives them: text quoted, numbers (and enums) as numbers.
            string values = properties == null || properties.Count == 0 ? "" : " " + JsonSerializer.Serialize(properties);
            Handset.Print("telemetry", kind + " " + name + values + " session=" + (sessionId ?? "none"));
        }
    }
}
