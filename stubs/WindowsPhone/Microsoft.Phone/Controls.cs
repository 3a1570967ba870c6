// Stand-in of Microsoft.Phone.Controls (PhoneApplicationFrame, PhoneApplicationPage): navigation with query strings and back stack.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Windows.Xaml;
using Microsoft.Phone.Shell;
using PhoneStandIn;

namespace Microsoft.Phone.Controls
{
    public enum PageOrientation { None = 0, Portrait = 1, Landscape = 2, PortraitUp = 5, PortraitDown = 9, LandscapeLeft = 18, LandscapeRight = 34 }
    public enum SupportedPageOrientation { Portrait = 1, Landscape = 2, PortraitOrLandscape = 3 }

    public class PhoneApplicationPage : Page
    {
        private IDictionary<string, object> state;

        public IApplicationBar ApplicationBar { get; set; }
        public PageOrientation Orientation { get; set; }
        public SupportedPageOrientation SupportedOrientations { get; set; }
        /// <summary>
        /// This page's State can be read and written at any time, unlike the platform's page, which
        /// throws InvalidOperationException when State is used outside its navigation events (from
        /// OnNavigatedTo to OnNavigatedFrom).
        /// </summary>
        public IDictionary<string, object> State { get { return state ?? (state = new Dictionary<string, object>()); } }

        protected virtual void OnBackKeyPress(CancelEventArgs e) { }
        protected virtual void OnOrientationChanged(OrientationChangedEventArgs e) { }

        internal void CallBackKeyPress(CancelEventArgs e) { OnBackKeyPress(e); }
    }

    public class PhoneApplicationFrame : Frame
    {
        private readonly List<JournalEntry> backStack = new List<JournalEntry>();
        private IDictionary<string, string> currentQuery;

        public PhoneApplicationFrame()
        {
            NavigationService = new NavigationService(this);
            Driver.FrameCreated(this);
        }

        internal NavigationService NavigationService;
        public UriMapperBase UriMapper { get; set; }
        public PageOrientation Orientation { get; set; } = PageOrientation.PortraitUp;
        public Uri CurrentSource { get; private set; }
        public Uri Source { get { return CurrentSource; } set { Navigate(value); } }
        public bool CanGoBack { get { return backStack.Count > 0; } }
        public IEnumerable<JournalEntry> BackStack { get { return Enumerable.Reverse(backStack).ToList(); } }

        public event NavigatedEventHandler Navigated;
        public event NavigatingCancelEventHandler Navigating;
        public event NavigationFailedEventHandler NavigationFailed;
        public event EventHandler<CancelEventArgs> BackKeyPress;

        private int navigationRequests;

        public bool Navigate(Uri source)
        {
            navigationRequests++;
            System.Windows.Threading.Dispatcher.Enqueue(() => DoNavigate(source, NavigationMode.New));
            return true;
        }

        public void GoBack()
        {
            if (!CanGoBack) throw new InvalidOperationException("Cannot go back");
            navigationRequests++;
            System.Windows.Threading.Dispatcher.Enqueue(DoGoBack);
        }

        public JournalEntry RemoveBackEntry()
        {
            if (backStack.Count == 0) return null;
            JournalEntry e = backStack[backStack.Count - 1];
            backStack.RemoveAt(backStack.Count - 1);
            return e;
        }

        private Page CurrentPage { get { return Content as Page; } }

        /// <summary>The back key: the page and frame may cancel it or navigate themselves; else go back, or close the app on the first page.</summary>
        internal void PressBack()
        {
            CancelEventArgs e = new CancelEventArgs();
            int requested = navigationRequests;
            BackKeyPress?.Invoke(this, e);
            (CurrentPage as PhoneApplicationPage)?.CallBackKeyPress(e);
            if (e.Cancel || navigationRequests != requested) return;
            if (CanGoBack) DoGoBack();
            else Driver.CloseApp();
        }

        /// <summary>The app left for another and came back: its page is left and navigated to again, as by the back key.</summary>
        internal void ShowAgain()
        {
            if (CurrentPage == null) return;
            CurrentPage.CallNavigatedFrom(new NavigationEventArgs(null, new Uri("app://external/"), NavigationMode.New));
            Show(CurrentPage, CurrentSource, currentQuery, NavigationMode.Back);
        }

        private bool Leave(Uri target, NavigationMode mode)
        {
            NavigatingCancelEventArgs nc = new NavigatingCancelEventArgs(target, mode);
            Navigating?.Invoke(this, nc);
            CurrentPage?.CallNavigatingFrom(nc);
            return !nc.Cancel;
        }

        private void DoNavigate(Uri source, NavigationMode mode)
        {
            if (!Leave(source, mode)) return;
            Uri mapped = UriMapper != null ? UriMapper.MapUri(source) : source;
            string text = mapped.OriginalString;
            int q = text.IndexOf('?');
            string path = q < 0 ? text : text.Substring(0, q);
            IDictionary<string, string> query = ParseQuery(q < 0 ? "" : text.Substring(q + 1));
            Page page;
            try
            {
                page = CreatePage(path);
            }
            catch (Exception ex)
            {
                if (ex is TargetInvocationException && ex.InnerException != null) ex = ex.InnerException;
                NavigationFailedEventArgs f = new NavigationFailedEventArgs(source, ex);
                NavigationFailed?.Invoke(this, f);
                if (f.Handled) return;
                throw ex;
            }
            Page old = CurrentPage;
            if (old != null)
            {
                old.CallNavigatedFrom(new NavigationEventArgs(page, mapped, mode));
                if (mode == NavigationMode.New) backStack.Add(new JournalEntry(CurrentSource, old, currentQuery));
                old.RaiseUnloaded();
            }
            Show(page, mapped, query, mode);
        }

        private void DoGoBack()
        {
            if (backStack.Count == 0) return;
            JournalEntry entry = backStack[backStack.Count - 1];
            if (!Leave(entry.Source, NavigationMode.Back)) return;
            backStack.RemoveAt(backStack.Count - 1);
            Page old = CurrentPage;
            if (old != null)
            {
                old.CallNavigatedFrom(new NavigationEventArgs(entry.Page, entry.Source, NavigationMode.Back));
                old.RaiseUnloaded();
            }
            Show(entry.Page, entry.Source, entry.Query, NavigationMode.Back);
        }

        private void Show(Page page, Uri uri, IDictionary<string, string> query, NavigationMode mode)
        {
            currentQuery = query;
            page.NavigationContext = new NavigationContext(query);
            page.NavigationService = NavigationService;
            Content = page;
            CurrentSource = uri;
            Handset.Print("page", uri.OriginalString);
            NavigationEventArgs e = new NavigationEventArgs(page, uri, mode);
            Navigated?.Invoke(this, e);
            page.CallNavigatedTo(e);
            page.RaiseLoaded();
        }

        private static IDictionary<string, string> ParseQuery(string query)
        {
            Dictionary<string, string> d = new Dictionary<string, string>();
            foreach (string pair in query.Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq);
                d[Uri.UnescapeDataString(key)] = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1));
            }
            return d;
        }

        private static Page CreatePage(string path)
        {
            Assembly app = Application.Current.GetType().Assembly;
            Assembly asm = XamlLoader.ResolveComponentUri(new Uri(path, UriKind.Relative), app, out string xamlPath);
            string xaml = asm == null ? null : XamlLoader.ReadXaml(asm, xamlPath);
            if (xaml == null) throw new InvalidOperationException("No XAML was found at the location '" + path + "'.");
            Match m = Regex.Match(xaml, "x:Class=\"([^\"]+)\"");
            Type t = m.Success ? asm.GetType(m.Groups[1].Value) : null;
            if (t == null) throw new InvalidOperationException("No page class for '" + path + "'.");
            return (Page)Activator.CreateInstance(t);
        }
    }
}
