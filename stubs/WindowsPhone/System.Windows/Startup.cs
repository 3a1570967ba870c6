// Stand-in of Silverlight's Application.Startup event and Deployment.Current.CheckAccess.
using System;

namespace System.Windows
{
    /// <summary>
    /// Lacks InitParams, which Silverlight's StartupEventArgs has.
    /// </summary>
    public sealed class StartupEventArgs : EventArgs { }

    public delegate void StartupEventHandler(object sender, StartupEventArgs e);

    public partial class Application
    {
        public event StartupEventHandler Startup;

        internal void RaiseStartup() { Startup?.Invoke(this, new StartupEventArgs()); }
    }

    public partial class DeploymentCurrent
    {
        public bool CheckAccess() { return Dispatcher.CheckAccess(); }
    }
}
