namespace Microsoft.ApplicationInsights.Telemetry.WindowsStore
{
    using System;
    using System.Threading.Tasks;
    using Microsoft.ApplicationInsights.Telemetry.WindowsStoreInternal;
    using Microsoft.Phone.Info;
    using Microsoft.Phone.Shell;
    using System.Windows;
    using ClientAnalyticsSessionInternal = Microsoft.ApplicationInsights.Telemetry.WindowsStoreInternal.ClientAnalyticsSession;
    using IClientAnalyticsSessionInternal = Microsoft.ApplicationInsights.Telemetry.WindowsStoreInternal.IClientAnalyticsSession;
    
    /// <summary>
    /// This class provides information for the current session (symbolized by 1 application instance) 
    /// </summary>
    public sealed class ClientAnalyticsSession : IClientAnalyticsSession, IClientAnalyticsSessionEvents
    {
        /// <summary>
        /// Static instance of Session
        /// </summary>
        private static IClientAnalyticsSession defaultSession;
        private static object sessionLock = new object();

        /// <summary>
        /// Initialization Flag
        /// </summary>
        private bool initialized;

        /// <summary>
        /// Operating System's Name
        /// </summary>
        private const string OSName = "Windows Phone ";

        /// <summary>
        /// Event which occur when the application is activated
        /// </summary>
        private EventHandler<ActivatedEventArgs> applicationActivated = (object param0, ActivatedEventArgs param1) => { };

        /// <summary>
        /// Event which occur when the application is closing
        /// </summary>
        private EventHandler<ClosingEventArgs> applicationClosing = (object param0, ClosingEventArgs param1) => { };

        /// <summary>
        /// Event which occur when the application is deactivated
        /// </summary>
        private EventHandler<DeactivatedEventArgs> applicationDeactivated = (object param0, DeactivatedEventArgs param1) => { };

        /// <summary>
        /// Event which occur when the application is launching
        /// </summary>
        private EventHandler<LaunchingEventArgs> applicationLaunching = (object param0, LaunchingEventArgs param1) => { };

        /// <summary>
        /// Event which occur when the application is running in background
        /// </summary>
        private EventHandler<RunningInBackgroundEventArgs> applicationRunningInBackground = (object param0, RunningInBackgroundEventArgs param1) => { };

        /// <summary>
        /// Event which occur when the application has an unhandled exception
        /// </summary>
        private EventHandler<ApplicationUnhandledExceptionEventArgs> applicationUnhandledException = (object param0, ApplicationUnhandledExceptionEventArgs param1) => { };

        /// <summary>
        /// Starts the session using the given application insights id.
        /// </summary>
        public void Start(string applicationInsightsId)
        {
            // Null is sanitized before it reaches the internal session; the instance is fetched
            // through the hook, so tests can substitute it.
            this.GetInternalSession().Start(Utility.SanitizeNullString(applicationInsightsId));
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="ClientAnalyticsSession" /> class.
        /// </summary>
        /// <param name="initialize">The default value of initialize should be true, setting to false used strictly for testing purpose</param>
        /// <remarks>
        /// Exposing as internal for test hook.
        /// </remarks>
        internal ClientAnalyticsSession(bool initialize = true)
        {
            // When false, the hooks stay null and no events are wired; a test must set
            // GetPhoneApplicationService, GetApplication and GetInternalSession before calling
            // Initialize or Start.
            if (initialize)
            {
                this.GetPhoneApplicationService = () => PhoneApplicationService.Current;
                this.GetApplication = () => Application.Current;
                this.GetInternalSession = () => ClientAnalyticsSessionInternal.Default;
                this.BeginInitialize();
            }
        }

        internal Func<object> GetPhoneApplicationService { get; set; }
        internal Func<object> GetApplication { get; set; }
        internal Func<IClientAnalyticsSessionInternal> GetInternalSession { get; set; }

        /// <summary>
        /// Gets the default session instance.
        /// </summary>
        public static IClientAnalyticsSession Default
        {
            get
            {
                return GetDefaultSession();
            }
        }

        /// <summary>
        /// Gets or sets the custom Id.
        /// </summary>
        /// <returns>
        /// A string value representing the custom Id.
        /// </returns>
        public string AppUserId
        {
            get
            {
                // The properties always go to the internal default session directly, bypassing
                // GetInternalSession, so a test hook does not affect them.
                return ClientAnalyticsSessionInternal.Default.AppUserId;
            }
            set
            {
                // Null is sanitized before being stored, as in Start.
                ClientAnalyticsSessionInternal.Default.AppUserId = Utility.SanitizeNullString(value);
            }
        }

        /// <summary>
        /// Gets the generated anonymous unique installation Id.
        /// </summary>
        /// <returns>
        /// A guid generated anonymous unique installation Id.
        /// </returns>
        public string AnonymousId
        {
            get
            {
                return ClientAnalyticsSessionInternal.Default.AnonymousId;
            }
        }

        /// <summary>
        /// Gets the session tracking Id.
        /// </summary>
        /// <returns>
        /// The string value representing the session tracking Id.
        /// </returns>
        public string SessionId
        {
            get
            {
                return ClientAnalyticsSessionInternal.Default.SessionId;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether gets or sets analytics is enabled and data 
        /// is forwarded to server.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return ClientAnalyticsSessionInternal.Default.Enabled;
            }

            set
            {
                ClientAnalyticsSessionInternal.Default.Enabled = value;
            }
        }

        /// <summary>Gets or sets the current resume app restart timeout.</summary>
        /// <returns>Resume app restart timeout.</returns>
        public TimeSpan ResumeAppRestartTimeout
        {
            get
            {
                return ClientAnalyticsSessionInternal.Default.ResumeAppRestartTimeout;
            }

            set
            {
                ClientAnalyticsSessionInternal.Default.ResumeAppRestartTimeout = value;
            }
        }

        /// <summary>
        /// Gets the current Application Insights Id.
        /// </summary>
        public string ApplicationInsightsId
        {
            get
            {
                return ClientAnalyticsSessionInternal.Default.ApplicationInsightsId;
            }
        }

        /// <summary>
        /// Gets the default session.
        /// This method will create new client analytics session if it was not already created
        /// </summary>
        /// <returns>The default client analytics session</returns>
        internal static IClientAnalyticsSession GetDefaultSession()
        {
            // Retrurn early for performance if session has already been initialized
            if (defaultSession != null)
            {
                return defaultSession;
            }

            // Double-checked locking: the unlocked read above skips the lock once created, and
            // this second check keeps two threads racing past it from each creating a session.
            lock (sessionLock)
            {
                if (defaultSession == null)
                {
                    // The configuration loader is set before the session is created so that
                    // anything started by the constructor uses the phone-specific loader.
                    Configuration.LoadAsync = LoadConfigurationAsync;
                    defaultSession = new ClientAnalyticsSession();
                }                
            }

            return defaultSession;
        }

        /// <summary>
        /// Returns the formatted string of the version
        /// </summary>
        /// <param name="version">The version for the OS</param>
        /// <returns>The formatted windows phone version</returns>
        internal static string GetOSVersion(Version version)
        {
            // Only Major and Minor are kept. For example, 8.0.10211.204 is reported as "Windows
            // Phone 8.0".
            return OSName + new Version(version.Major, version.Minor).ToString();
        }

        /// <summary>
        /// Initializes the client analytics session
        /// </summary>
        internal void Initialize()
        {
            // Guards against double subscription: without it each lifecycle event would be
            // handled, and the session suspended or resumed, once per call.
            if (!this.initialized)
            {
                IClientAnalyticsSessionInternal session = this.GetInternalSession();
                session.SetDeviceModel(Utility.SanitizeNullString(DeviceStatus.DeviceName));
                session.SetOsVersion(GetOSVersion(Environment.OSVersion.Version));

                // Held as dynamic so the test hook can return any object exposing the same event
                // names; a missing event then fails at run time, not at compile time.
                dynamic application = this.GetPhoneApplicationService();
                if (application == null)
                {
                    // A null service means lifecycle events cannot be tracked, so initialization
                    // fails rather than running with sessions that are never suspended or resumed.
                    throw new InvalidOperationException(
                        "Application Insights SDK requires a " +
                        typeof(PhoneApplicationService).FullName);
                }

                application.Activated += new EventHandler<ActivatedEventArgs>(Application_Activated);
                application.Closing += new EventHandler<ClosingEventArgs>(Application_Closing);
                application.Deactivated += new EventHandler<DeactivatedEventArgs>(Application_Deactivated);
                application.Launching += new EventHandler<LaunchingEventArgs>(Application_Launching);
                application.RunningInBackground += new EventHandler<RunningInBackgroundEventArgs>(Application_RunningInBackground);

                dynamic app = this.GetApplication();
                app.UnhandledException += (EventHandler<ApplicationUnhandledExceptionEventArgs>)this.Application_UnhandledException;

                // Set only after every subscription succeeds, so an exception above leaves the
                // instance uninitialized and a later call retries, possibly adding duplicate
                // handlers for events already wired.
                this.initialized = true;
            }
        }

        /// <summary>
        /// Load configuration asynchronously
        /// </summary>
        /// <returns>Task with configuration as result</returns>
        private static Windows.Foundation.IAsyncOperation<Configuration> LoadConfigurationAsync()
        {
            // Configuration is read synchronously inside Task.Run so the blocking read stays off
            // the calling thread, and is wrapped as a Windows Runtime async operation.
            return System.Threading.Tasks.Task.Run(() => 
            {
                // If we are on the background thread, it's safe to load configuration synchronously
                Configuration configuration = ClientAnalyticsConfigurationReader.GetActiveConfiguration();
                return configuration;
            }).AsAsyncOperation();
        }

        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // Subscribers run before Suspend, so telemetry they record about the crash still falls
            // within the live session.
            this.applicationUnhandledException(this, e);

            // Suspend the session but do not create a new one. 
            this.GetInternalSession().Suspend();
        }

        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            // Only a preserved instance keeps the in-memory session, so only then is it resumed; a
            // tombstoned or fresh instance is not resumed here.
            if (e.IsApplicationInstancePreserved)
            {
                this.GetInternalSession().Resume();
            }
            
            // Resume runs before subscribers hear of activation, so their handlers see the resumed
            // session.
            this.applicationActivated(this, e);
        }

        private void Application_Closing(object sender, ClosingEventArgs e)
        {
            // Subscribers are notified first, while the session is still active, and the session
            // is suspended afterwards.
            this.applicationClosing(this, e);

            // Suspend the session but do not create a new one. 
            this.GetInternalSession().Suspend();
        }

        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
            this.applicationDeactivated(this, e);

            // Suspend the session but do not create a new one. 
            this.GetInternalSession().Suspend();
        }

        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
            this.applicationLaunching(this, e);
        }

        private void Application_RunningInBackground(object sender, RunningInBackgroundEventArgs e)
        {
            this.applicationRunningInBackground(this, e);
        }

        /// <summary>
        /// Starts initialization of windows phone specific events once it is possible
        /// </summary>
        private void BeginInitialize()
        {
            // PhoneApplicationService.Current and Application.Current are only read here when on
            // the UI thread; otherwise initialization is deferred to the dispatcher below.
            if (Deployment.Current.CheckAccess())
            {
                if (PhoneApplicationService.Current != null)
                {
                    this.Initialize();
                    return;
                }

                StartupEventHandler handler = (object sender, StartupEventArgs args) =>
                {
                    this.Initialize();
                };

                // PhoneApplicationService.Current is still null this early in startup, so
                // initialization waits for the Startup event, by which point the service should
                // exist.
                Application.Current.Startup += handler;
                return;
            }

            // This runs when called off the UI thread, deferring initialization to the
            // dispatcher; the initialized flag makes every call after the first a no-op.
            Deployment.Current.Dispatcher.BeginInvoke(() => this.Initialize());
        }

        #region IClientAnalyticsSessionEvents Members

        /// <summary>
        /// Gets the backing <see cref="EventHandler{ActivatedEventArgs}"/> field for the <see cref="ApplicationActivated"/> event.
        /// </summary>
        /// <returns>
        /// An instance of a <see cref="EventHandler{ActivatedEventArgs}"/> object.
        /// </returns>
        event EventHandler<ActivatedEventArgs> IClientAnalyticsSessionEvents.ApplicationActivated
        {
            add
            {
                this.applicationActivated += value;
            }

            remove
            {
                this.applicationActivated -= value;
            }
        }

        /// <summary>
        /// Gets the backing <see cref="EventHandler{ClosingEventArgs}"/> field for the <see cref="ApplicationClosing"/> event.
        /// </summary>
        /// <returns>
        /// An instance of a <see cref="EventHandler{ClosingEventArgs}"/> object.
        /// </returns>
        event EventHandler<ClosingEventArgs> IClientAnalyticsSessionEvents.ApplicationClosing
        {
            add
            {
                this.applicationClosing += value;
            }

            remove
            {
                this.applicationClosing -= value;
            }
        }

        /// <summary>
        /// Gets the backing <see cref="EventHandler{DeactivatedEventArgs}"/> field for the <see cref="ApplicationDeactivated"/> event.
        /// </summary>
        /// <returns>
        /// An instance of a <see cref="EventHandler{DeactivatedEventArgs}"/> object.
        /// </returns>
        event EventHandler<DeactivatedEventArgs> IClientAnalyticsSessionEvents.ApplicationDeactivated
        {
            add
            {
                this.applicationDeactivated += value;
            }

            remove
            {
                this.applicationDeactivated -= value;
            }
        }

        /// <summary>
        /// Gets the backing <see cref="EventHandler{LaunchingEventArgs}"/> field for the <see cref="ApplicationLaunching"/> event.
        /// </summary>
        /// <returns>
        /// An instance of a <see cref="EventHandler{LaunchingEventArgs}"/> object.
        /// </returns>
        event EventHandler<LaunchingEventArgs> IClientAnalyticsSessionEvents.ApplicationLaunching
        {
            add
            {
                this.applicationLaunching += value;
            }

            remove
            {
                this.applicationLaunching -= value;
            }
        }

        /// <summary>
        /// Gets the backing <see cref="EventHandler{RunningInBackgroundEventArgs}"/> field for the <see cref="ApplicationRunningInBackground"/> event.
        /// </summary>
        /// <returns>
        /// An instance of a <see cref="EventHandler{RunningInBackgroundEventArgs}"/> object.
        /// </returns>
        event EventHandler<RunningInBackgroundEventArgs> IClientAnalyticsSessionEvents.ApplicationRunningInBackground
        {
            add
            {
                this.applicationRunningInBackground += value;
            }

            remove
            {
                this.applicationRunningInBackground -= value;
            }
        }

        /// <summary>
        /// Gets the backing <see cref="EventHandler{ApplicationUnhandledExceptionEventArgs}"/> field for the <see cref="ApplicationUnhandledException"/> event.
        /// </summary>
        /// <returns>
        /// An instance of a <see cref="EventHandler{ApplicationUnhandledExceptionEventArgs}"/> object.
        /// </returns>
        event EventHandler<ApplicationUnhandledExceptionEventArgs> IClientAnalyticsSessionEvents.ApplicationUnhandledException
        {
            add
            {
                this.applicationUnhandledException += value;
            }

            remove
            {
                this.applicationUnhandledException -= value;
            }
        }
        #endregion
    }
}
