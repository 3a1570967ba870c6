// Stand-in of the Application Insights core configuration and its reader.
using System;
using Windows.Foundation;

namespace Microsoft.ApplicationInsights.Telemetry.WindowsStoreInternal
{
    public sealed class Configuration
    {
        /// <summary>Loads the active configuration; the platform layer sets it.</summary>
        public static Func<IAsyncOperation<Configuration>> LoadAsync { get; set; }
    }

    public static class ClientAnalyticsConfigurationReader
    {
        public static Configuration GetActiveConfiguration() { return new Configuration(); }
    }
}
