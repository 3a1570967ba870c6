// Stand-in of Silverlight's Application, Deployment and MessageBox for the phone apps.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Threading;
using PhoneStandIn;

namespace System.Windows
{
    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled) { ExceptionObject = ex; Handled = handled; }
        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
        public bool EnableRedrawRegions { get; set; }
        public bool EnableCacheVisualization { get; set; }
    }

    public class SilverlightHost
    {
        public SilverlightHost() { Settings = new Settings(); }
        public Settings Settings { get; private set; }
    }

    public partial class Application
    {
        public Application()
        {
            Current = this;
            Resources = new ResourceDictionary();
            ApplicationLifetimeObjects = new List<object>();
            Host = new SilverlightHost();
        }

        public static Application Current { get; private set; }

        public ResourceDictionary Resources { get; set; }
        public List<object> ApplicationLifetimeObjects { get; private set; }
        public SilverlightHost Host { get; private set; }
        public UIElement RootVisual { get; set; }

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>Raises UnhandledException; true when the app handled it.</summary>
        public bool RaiseUnhandledException(Exception e)
        {
            ApplicationUnhandledExceptionEventArgs args = new ApplicationUnhandledExceptionEventArgs(e, false);
            UnhandledException?.Invoke(this, args);
            return args.Handled;
        }

        /// <summary>
        /// Only prints a closing line the first time and sets a flag, so the code after the call
        /// keeps running, unlike the phone's Terminate, which ends the app.
        /// </summary>
        public void Terminate()
        {
            if (!Handset.Terminated) Handset.Print("app", "closed");
            Handset.Terminated = true;
        }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            Xaml.XamlLoader.Load(component, resourceLocator);
        }

        internal static void Forget()
        {
            Current = null;
        }
    }

    public static class Deployment
    {
        public static DeploymentCurrent Current { get; } = new DeploymentCurrent();
    }

    public partial class DeploymentCurrent
    {
        public Dispatcher Dispatcher { get { return Dispatcher.Current; } }
    }

    public enum MessageBoxResult { None = 0, OK = 1, Cancel = 2, Yes = 6, No = 7 }
    public enum MessageBoxButton { OK = 0, OKCancel = 1 }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, "", MessageBoxButton.OK);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            // The phone shows a dialog and waits for the user; here the next queued answer is
            // taken, or "ok" when none is queued.
            string answer = Handset.MessageBoxAnswers.Count > 0 ? Handset.MessageBoxAnswers.Dequeue() : "ok";
            MessageBoxResult result = button == MessageBoxButton.OKCancel && answer == "cancel" ? MessageBoxResult.Cancel : MessageBoxResult.OK;
            Handset.Print("messagebox", (string.IsNullOrEmpty(caption) ? "" : caption + ": ") + messageBoxText + " -> " + result);
            return result;
        }
    }
}
