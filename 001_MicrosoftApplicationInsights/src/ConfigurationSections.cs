namespace Microsoft.ApplicationInsights
{
    using System;

    /// <summary>
    /// Configuration sections that can be defined.
    /// </summary>
    [Flags]
    internal enum ConfigurationSections
    {
        /// <summary>
        /// No Configurations are defined
        /// </summary>
        None = 0x0,

        /// <summary>
        /// Analytics and Performance.
        /// </summary>
        ServerAnalytics = 0x1,

        /// <summary>
        /// Monitoring Management Pack Telemetry.
        /// </summary>
        MMAOutputChannels = 0x2,

        /// <summary>
        /// APM and IIS specific telemetry.
        /// </summary>
        APMSettings = 0x4,

        /// <summary>
        /// Memory events.
        /// </summary>
        MemoryEventSettings = 0x8,

        /// <summary>
        /// Performance counters.
        /// </summary>
        PerformanceCounters = 0x10,

        /// <summary>
        /// Session and client data.
        /// </summary>
        ClientAnalytics = 0x20,

        /// <summary>
        /// Monitoring Agent Configuration.
        /// </summary>
        MonitoringAgent = MMAOutputChannels | APMSettings | MemoryEventSettings | PerformanceCounters
    }
}
