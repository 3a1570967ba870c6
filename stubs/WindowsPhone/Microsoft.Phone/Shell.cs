// Stand-in of Microsoft.Phone.Shell (PhoneApplicationService lifetime, application bar) for the phone apps.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Markup;

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode { Enabled = 0, Disabled = 1 }

    public sealed class LaunchingEventArgs : EventArgs { }
    public sealed class ClosingEventArgs : EventArgs { }
    public sealed class DeactivatedEventArgs : EventArgs { }

    public sealed class ActivatedEventArgs : EventArgs
    {
        internal ActivatedEventArgs(bool preserved) { IsApplicationInstancePreserved = preserved; }
        public bool IsApplicationInstancePreserved { get; private set; }
    }

    public partial class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
            State = new Dictionary<string, object>();
        }

        public static PhoneApplicationService Current { get; private set; }

        public IDictionary<string, object> State { get; private set; }
        public IdleDetectionMode UserIdleDetectionMode { get; set; }
        /// <summary>
        /// Here either mode is a plain value that can be set back and forth, unlike the phone,
        /// where setting ApplicationIdleDetectionMode back to Enabled after Disabled throws
        /// InvalidOperationException.
        /// </summary>
        public IdleDetectionMode ApplicationIdleDetectionMode { get; set; }

        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;

        internal void RaiseLaunching() { Launching?.Invoke(this, new LaunchingEventArgs()); }
        internal void RaiseActivated(bool preserved) { Activated?.Invoke(this, new ActivatedEventArgs(preserved)); }
        internal void RaiseDeactivated() { Deactivated?.Invoke(this, new DeactivatedEventArgs()); }
        internal void RaiseClosing() { Closing?.Invoke(this, new ClosingEventArgs()); }

        internal static void Forget() { Current = null; }
    }

    public enum ApplicationBarMode { Default = 0, Minimized = 1 }

    public interface IApplicationBarMenuItem
    {
        string Text { get; set; }
        bool IsEnabled { get; set; }
        event EventHandler Click;
    }

    public interface IApplicationBarIconButton : IApplicationBarMenuItem
    {
        Uri IconUri { get; set; }
    }

    public interface IApplicationBar
    {
        bool IsVisible { get; set; }
        bool IsMenuEnabled { get; set; }
        ApplicationBarMode Mode { get; set; }
        System.Windows.Media.Color BackgroundColor { get; set; }
        System.Windows.Media.Color ForegroundColor { get; set; }
        double Opacity { get; set; }
        IList Buttons { get; }
        IList MenuItems { get; }
    }

    public class ApplicationBarMenuItem : IApplicationBarMenuItem
    {
        public ApplicationBarMenuItem() { IsEnabled = true; }
        public ApplicationBarMenuItem(string text) : this() { Text = text; }

        public string Text { get; set; }
        public bool IsEnabled { get; set; }
        public event EventHandler Click;

        internal void RaiseClick() { Click?.Invoke(this, EventArgs.Empty); }
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem, IApplicationBarIconButton
    {
        public ApplicationBarIconButton() { }
        public ApplicationBarIconButton(Uri iconUri) { IconUri = iconUri; }

        public Uri IconUri { get; set; }
    }

    [ContentProperty("Buttons")]
    public class ApplicationBar : IApplicationBar
    {
        public ApplicationBar()
        {
            IsVisible = true;
            IsMenuEnabled = true;
            // Any number of buttons can be added here, while the phone's application bar throws
            // InvalidOperationException for a fifth button.
            Buttons = new List<object>();
            MenuItems = new List<object>();
        }

        public bool IsVisible { get; set; }
        public bool IsMenuEnabled { get; set; }
        public ApplicationBarMode Mode { get; set; }
        /// <summary>
        /// Opacity starts at 0 here because nothing sets it, while the phone's bar starts fully
        /// opaque at 1.
        /// </summary>
        public double Opacity { get; set; }
        public System.Windows.Media.Color BackgroundColor { get; set; }
        public System.Windows.Media.Color ForegroundColor { get; set; }
        public IList Buttons { get; private set; }
        public IList MenuItems { get; private set; }
    }
}
