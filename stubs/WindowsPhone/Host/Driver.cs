// Stand-in of the phone's own side of a run: what the phone host does to the app (start, touch, keys, NFC, lifetime).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Windows.Networking.Proximity;

namespace PhoneStandIn
{
    public static partial class Driver
    {
        /// <summary>The app's frame, once the app has created it.</summary>
        public static PhoneApplicationFrame Frame
        {
            get { return Application.Current?.RootVisual as PhoneApplicationFrame ?? frames.LastOrDefault(); }
        }

        private static readonly List<PhoneApplicationFrame> frames = new List<PhoneApplicationFrame>();

        internal static void FrameCreated(PhoneApplicationFrame f) { frames.Add(f); }

        /// <summary>Starts the app of <paramref name="appType"/> on a fresh phone and navigates to <paramref name="launchUri"/>.</summary>
        public static void Launch(Type appType, Uri launchUri)
        {
            Start(appType, launchUri, () => PhoneApplicationService.Current?.RaiseLaunching());
        }

        private static void Start(Type appType, Uri launchUri, Action raiseStart)
        {
            Handset.Reset();
            EnterInstallFolder(appType);
            frames.Clear();
            Application.Forget();
            PhoneApplicationService.Forget();
            Dispatcher.AttachUiThread();
            Dispatcher.UnhandledException = Crash;
            Act(() =>
            {
                Activator.CreateInstance(appType);
                Application.Current?.RaiseStartup();
                raiseStart();
                Frame.Navigate(launchUri);
            });
        }

        /// <summary>An exception the app did not catch: the app's handler may handle it, else the app crashes.</summary>
        public static void Crash(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            if (Handset.Terminated) return;
            if (Application.Current != null && Application.Current.RaiseUnhandledException(e)) return;
            Handset.Print("error", "crash " + e.GetType().Name + ": " + e.Message);
            Handset.Terminated = true;
        }

        /// <summary>Runs a user action on the UI thread, with the app's exceptions handled as the phone does.</summary>
        public static void Act(Action a)
        {
            try { a(); }
            catch (Exception e) { Crash(e); }
        }

        /// <summary>Runs device work (NFC callbacks) off the UI thread, as the phone does, and waits for it.</summary>
        public static void OffUi(Action a)
        {
            Exception failed = null;
            Thread t = new Thread(() => { try { a(); } catch (Exception e) { failed = e; } });
            t.Start();
            t.Join();
            if (failed != null) Dispatcher.Enqueue(() => { throw failed; });
        }

        public static void CloseApp()
        {
            PhoneApplicationService.Current?.RaiseClosing();
            System.IO.IsolatedStorage.IsolatedStorageSettings.SaveCurrent();
            Handset.Print("app", "closed");
            Handset.Terminated = true;
        }

        public static IEnumerable<FrameworkElement> Children(FrameworkElement e) { return e.LogicalChildren; }

        /// <summary>Touches <paramref name="target"/>, at the point <paramref name="at"/> of it or else at its middle.</summary>
        public static void Tap(UIElement target, Point? at = null)
        {
            GestureEventArgs g = new GestureEventArgs { OriginalSource = target, At = at };
            // An open context menu lies above the page, so a tap on it reaches no list item below.
            for (FrameworkElement e = target as FrameworkElement; e != null && !g.Handled && !(e is Microsoft.Phone.Controls.ContextMenu); e = e.ParentElement)
            {
                e.RaiseTap(g);
                if (e is ItemsControl ic && e != target) SelectContainerOf(ic, target);
            }
            if (target is Control c && !c.IsEnabled) return;
            if (target is TextBox box) box.Focus();
            if (target is ToggleButton tb) tb.Toggle();
            // A touch on what a button shows is a touch on the button.
            FrameworkElement button = target as FrameworkElement;
            while (button != null && !(button is ButtonBase) && !(button is ItemsControl)) button = button.ParentElement;
            if (button is ButtonBase b && b.IsEnabled) b.OnClick();
        }

        private static void SelectContainerOf(ItemsControl ic, UIElement target)
        {
            if (!(ic is Selector s)) return;
            for (FrameworkElement e = target as FrameworkElement; e != null; e = e.ParentElement)
            {
                int i = ic.Containers.IndexOf(e);
                if (i >= 0) { s.SelectedIndex = i; return; }
            }
        }

        public static void Hold(UIElement target)
        {
            GestureEventArgs g = new GestureEventArgs { OriginalSource = target };
            for (FrameworkElement e = target as FrameworkElement; e != null && !g.Handled; e = e.ParentElement) e.RaiseHold(g);
        }

        public static void Type(TextBox box, string text)
        {
            box.Focus();
            box.Text = text;
        }

        public static void Key(UIElement target, Key key)
        {
            KeyEventArgs k = new KeyEventArgs { Key = key, OriginalSource = target };
            for (FrameworkElement e = target as FrameworkElement; e != null && !k.Handled; e = e.ParentElement) e.RaiseKeyDown(k);
            k.Handled = false;
            for (FrameworkElement e = target as FrameworkElement; e != null && !k.Handled; e = e.ParentElement) e.RaiseKeyUp(k);
        }

        public static void Pick(Selector selector, int index) { selector.SelectedIndex = index; }

        public static void Check(ToggleButton toggle, bool on)
        {
            if (toggle.IsChecked != on) Tap(toggle);
        }

        /// <summary>Presses application bar item <paramref name="which"/>: an index into buttons then menu items, or a text.</summary>
        public static bool AppBar(string which)
        {
            IApplicationBar bar = (Frame?.Content as PhoneApplicationPage)?.ApplicationBar;
            if (bar == null) return false;
            List<ApplicationBarMenuItem> items = bar.Buttons.OfType<ApplicationBarMenuItem>().Concat(bar.MenuItems.OfType<ApplicationBarMenuItem>()).ToList();
            ApplicationBarMenuItem item = int.TryParse(which, out int n) ? (n >= 0 && n < items.Count ? items[n] : null)
                : items.FirstOrDefault(i => string.Equals(i.Text, which, StringComparison.OrdinalIgnoreCase));
            if (item == null || !item.IsEnabled) return false;
            item.RaiseClick();
            return true;
        }

        public static void Back() { Frame?.PressBack(); }

        /// <summary>A tag comes near the phone: empty <paramref name="ndef"/> is a blank tag.</summary>
        public static void TagArrives(byte[] ndef, int capacity, bool readOnly)
        {
            ProximityDevice d = ProximityDevice.Existing;
            if (d == null) return;
            d.Tag = new NearTag { Ndef = ndef, Capacity = capacity, ReadOnly = readOnly };
            OffUi(d.Arrive);
        }

        /// <summary>Another phone comes near; it pushes <paramref name="ndef"/> when that is not empty.</summary>
        public static void PeerArrives(byte[] ndef)
        {
            ProximityDevice d = ProximityDevice.Existing;
            if (d == null) return;
            d.PeerNear = true;
            OffUi(() => { d.Arrive(); if (ndef.Length > 0) d.Deliver(ndef); });
        }

        /// <summary>The tag or phone moves away; the tag's content is returned.</summary>
        public static byte[] Departs()
        {
            ProximityDevice d = ProximityDevice.Existing;
            if (d == null || (d.Tag == null && !d.PeerNear)) return null;
            byte[] left = d.Tag?.Ndef;
            d.Tag = null;
            d.PeerNear = false;
            OffUi(d.Depart);
            return left;
        }

    }
}
