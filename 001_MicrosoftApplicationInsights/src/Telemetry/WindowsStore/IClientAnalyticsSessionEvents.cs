namespace Microsoft.ApplicationInsights.Telemetry.WindowsStore
{
    using System;
    using System.Windows;
    using Microsoft.Phone.Shell;

    /// <summary>
    /// Exposes events to allow applications to hook into WPs lifetime events.
    /// </summary>
    public interface IClientAnalyticsSessionEvents
    {
        #region Events

        /// <summary>
        /// Fired when the application is activated.
        /// </summary>
        event EventHandler<ActivatedEventArgs> ApplicationActivated;

        /// <summary>
        /// Fired when the application is closing.
        /// </summary>
        event EventHandler<ClosingEventArgs> ApplicationClosing;

        /// <summary>
        /// Fired when the application is deactivated.
        /// </summary>
        event EventHandler<DeactivatedEventArgs> ApplicationDeactivated;

        /// <summary>
        /// Fired when the application is launched.
        /// </summary>
        event EventHandler<LaunchingEventArgs> ApplicationLaunching;

        /// <summary>
        /// Fired when the application is running in the background.
        /// </summary>
        event EventHandler<RunningInBackgroundEventArgs> ApplicationRunningInBackground;

        /// <summary>
        /// Fired when the application has unhandled exception.
        /// </summary>
        event EventHandler<ApplicationUnhandledExceptionEventArgs> ApplicationUnhandledException;

        #endregion
    }
}
