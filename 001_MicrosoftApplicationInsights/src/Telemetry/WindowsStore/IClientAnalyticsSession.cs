namespace Microsoft.ApplicationInsights.Telemetry.WindowsStore
{
    using System;

    /// <summary>
    /// Interface defining methods necessary to interact with the Client Analytics Session.
    /// </summary>
    public interface IClientAnalyticsSession
    {
        #region Methods   

        /// <summary>
        /// Prepares the session.
        /// </summary>
        void Start(string applicationInsightsId);

        #endregion Methods

        #region Properties

        /// <summary>
        /// Gets or sets the app user id.
        /// </summary>
        string AppUserId { get; set; }

        /// <summary>
        /// Gets the device id.
        /// </summary>
        string AnonymousId { get; }

        ///<summary>
        /// Gets the session id.
        /// </summary>
        string SessionId { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the session is enabled.
        /// </summary>
        bool Enabled { get; set; }

        /// <summary>
        /// Timeout to initiate a new session if resuming after a service restart.
        /// </summary>
        TimeSpan ResumeAppRestartTimeout { get; set; }

        /// <summary>
        /// Gets the application insights id.
        /// </summary>
        string ApplicationInsightsId { get; } 

        #endregion Properties
    }


}
