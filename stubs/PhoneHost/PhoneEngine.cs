// The phone host's engine: starts one app on the phone stand-in, runs host commands and collects what the app shows and does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Runtime.Serialization;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using PhoneStandIn;

namespace PhoneHost
{
    public class PhoneEngine
    {
        private static readonly TimeSpan Quiet = TimeSpan.FromMilliseconds(300);
        private static readonly TimeSpan MaxSettle = TimeSpan.FromSeconds(10);
        private readonly List<string> pending = new List<string>();
        /// <summary>Where the host was started: file names the user gives are found from here (the app runs in its own folder).</summary>
        private static readonly string UserFolder;

        /// <summary>Takes <see cref="UserFolder"/> when the first engine starts, before the app's launch enters its install folder.</summary>
        static PhoneEngine() { UserFolder = Directory.GetCurrentDirectory(); }

        private readonly string appName;
        private Assembly app;
        private Type appType;

        public List<string> Lines { get; } = new List<string>();
        public Action<string> Echo { get; set; }

        /// <summary>Starts <paramref name="appName"/> from its manifest's start page, or from <paramref name="openUri"/> as `open` does.</summary>
        public PhoneEngine(string appName, string openUri = null, Action<string> echo = null)
        {
            Echo = echo;
            this.appName = appName;
            Handset.Output = (what, text) => Emit(what + " " + text);
            WebServices.Start();
            Handset.NewPhone();
            Load();
            Driver.Launch(appType, openUri == null ? StartPage() : LaunchUri(openUri));
            Settle();
            lock (pending) { Lines.AddRange(pending); pending.Clear(); }
        }

        /// <summary>Loads the app afresh, as a new process of the phone would.</summary>
        private void Load()
        {
            app = new AppLoadContext(appName).LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, appName + ".dll"));
            appType = app.GetTypes().FirstOrDefault(t => t.IsSubclassOf(typeof(Application)))
                ?? throw new InvalidOperationException(appName + " has no Application class");
        }

        /// <summary>
        /// The phone ended the app: it is loaded afresh, and what it kept in its State comes back as
        /// the phone hands it over, written out and read back (DataContract serialization) as the
        /// new instance's own types.
        /// </summary>
        private IDictionary<string, object> Tombstoned(IDictionary<string, object> state)
        {
            Assembly old = app;
            Load();
            Dictionary<string, object> restored = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> pair in state)
            {
                if (pair.Value == null) { restored[pair.Key] = null; continue; }
                MemoryStream data = new MemoryStream();
                new DataContractSerializer(pair.Value.GetType()).WriteObject(data, pair.Value);
                data.Position = 0;
                restored[pair.Key] = new DataContractSerializer(SameType(pair.Value.GetType(), old)).ReadObject(data);
            }
            return restored;
        }

        /// <summary>The type of the freshly loaded app that <paramref name="t"/> of the old one stands for.</summary>
        private Type SameType(Type t, Assembly old)
        {
            if (t.IsGenericType && !t.IsGenericTypeDefinition)
                return SameType(t.GetGenericTypeDefinition(), old).MakeGenericType(t.GetGenericArguments().Select(a => SameType(a, old)).ToArray());
            return t.Assembly == old ? app.GetType(t.FullName, true) : t;
        }

        private class AppLoadContext : AssemblyLoadContext
        {
            private readonly string name;
            public AppLoadContext(string name) : base(name) { this.name = name; }
            protected override Assembly Load(AssemblyName assemblyName) { return null; }
        }

        public bool Closed { get { return Handset.Terminated; } }

        private void Emit(string line)
        {
            line = line.Replace("\r", "").Replace("\n", "\\n");
            lock (pending) pending.Add(line);
            Echo?.Invoke(line);
        }

        private Uri StartPage()
        {
            using (Stream s = app.GetManifestResourceStream("WMAppManifest.xml"))
            {
                if (s != null)
                {
                    XElement task = XDocument.Load(s).Descendants().FirstOrDefault(e => e.Name.LocalName == "DefaultTask");
                    string page = (string)task?.Attribute("NavigationPage");
                    if (page != null) return new Uri("/" + page.TrimStart('/'), UriKind.Relative);
                }
            }
            return new Uri("/MainPage.xaml", UriKind.Relative);
        }

        /// <summary>The URI the phone navigates to when it launches an app by a protocol, a file or a tile link.</summary>
        private static Uri LaunchUri(string uri)
        {
            if (uri.StartsWith("/")) return new Uri(uri, UriKind.Relative);
            // A name with no leading slash and no colon counts as a file: the app gets that file's
            // full path, resolved against UserFolder and escaped, as its fileToken. On Windows
            // Phone, by contrast, fileToken is an opaque token that the app passes to
            // SharedStorageAccessManager to reach the file, not a path.
            if (!uri.Contains(":")) return new Uri("/FileTypeAssociation?fileToken=" + Uri.EscapeDataString(Path.GetFullPath(uri, UserFolder)), UriKind.Relative);
            return new Uri("/Protocol?encodedLaunchUri=" + Uri.EscapeDataString(uri), UriKind.Relative);
        }

        private void Settle()
        {
            Dispatcher.Pump(Quiet, MaxSettle);
        }

        /// <summary>Runs one host command and returns the lines it printed.</summary>
        public List<string> Run(string command)
        {
            lock (pending) pending.Clear();
            Echo?.Invoke("> " + command);
            if (Closed && command.Trim() != "restart") Emit("error app is closed");
            else
            {
                try { Execute(command.Trim()); }
                catch (HostException e) { Emit("error " + e.Message); }
                Settle();
            }
            List<string> printed;
            lock (pending) { printed = pending.ToList(); pending.Clear(); }
            Lines.AddRange(printed);
            return printed;
        }

        private class HostException : Exception
        {
            public HostException(string message) : base(message) { }
        }

        private static List<string> Words(string s)
        {
            List<string> words = new List<string>();
            StringBuilder cur = new StringBuilder();
            bool quoted = false, any = false;
            foreach (char c in s)
            {
                if (c == '"') { quoted = !quoted; any = true; continue; }
                if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (any || cur.Length > 0) words.Add(cur.ToString());
                    cur.Clear();
                    any = false;
                    continue;
                }
                cur.Append(c);
            }
            if (any || cur.Length > 0) words.Add(cur.ToString());
            return words;
        }

        private void Execute(string command)
        {
            if (command.Length == 0 || command.StartsWith("#")) return;
            string verb = command.Split(' ')[0];
            string rest = command.Substring(verb.Length).Trim();
            List<string> args = Words(rest);
            switch (verb)
            {
                case "show": Show(); break;
                case "tap":
                    {
                        // "tap NAME X Y" touches the point X, Y of the element.
                        Point? at = null;
                        if (args.Count == 3 && double.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double x)
                            && double.TryParse(args[2], NumberStyles.Float, CultureInfo.InvariantCulture, out double y))
                        {
                            at = new Point(x, y);
                            rest = rest.StartsWith("\"") ? "\"" + args[0] + "\"" : args[0];
                        }
                        FrameworkElement target = Find(rest);
                        Act(() => Driver.Tap(target, at));
                        break;
                    }
                case "hold": { FrameworkElement target = Find(rest); Act(() => Driver.Hold(target)); break; }
                case "type":
                    {
                        string name = args.Count > 0 ? args[0] : "";
                        string text = rest.Substring(rest.IndexOf(' ') < 0 ? rest.Length : rest.IndexOf(' ') + 1);
                        if (text.Length > 1 && text.StartsWith("\"") && text.EndsWith("\"")) text = text.Substring(1, text.Length - 2);
                        if (!(Find(rest.StartsWith("\"") ? "\"" + name + "\"" : name) is TextBox box)) throw new HostException(name + " is not a text box");
                        Act(() => Driver.Type(box, text));
                        break;
                    }
                case "key":
                    {
                        UIElement target = Find(args[0]);
                        Key key = (Key)Enum.Parse(typeof(Key), args.Count > 1 ? args[1] : "Enter", true);
                        Act(() => Driver.Key(target, key));
                        break;
                    }
                case "pick":
                    {
                        if (!(Find(args[0]) is Selector s)) throw new HostException(args[0] + " is not a list");
                        Act(() => Driver.Pick(s, int.Parse(args[1])));
                        break;
                    }
                case "scroll":
                    {
                        if (!(Find(args[0]) is ItemsControl list)) throw new HostException(args[0] + " is not a list");
                        Act(() => Driver.Scroll(list));
                        break;
                    }
                case "check":
                    {
                        if (!(Find(args[0]) is ToggleButton t)) throw new HostException(args[0] + " is not a check box");
                        Act(() => Driver.Check(t, args.Count < 2 || args[1] == "on"));
                        break;
                    }
                case "appbar":
                    Act(() => { if (!Driver.AppBar(args.Count > 0 ? args[0] : "0")) Emit("error no such application bar item " + rest); });
                    break;
                case "back": Act(Driver.Back); break;
                case "tag":
                    {
                        byte[] ndef = args.Count > 0 && args[0] != "-" ? Convert.FromHexString(args[0].Replace(":", "")) : new byte[0];
                        int capacity = args.Count > 1 ? int.Parse(args[1]) : 1024;
                        bool readOnly = args.Count > 2 && args[2] == "readonly";
                        Driver.TagArrives(ndef, capacity, readOnly);
                        break;
                    }
                case "untag": Driver.Departs(); break;
                case "peer":
                    Driver.PeerArrives(args.Count > 0 ? Convert.FromHexString(args[0]) : new byte[0]);
                    break;
                case "open":
                    {
                        Uri launch = LaunchUri(rest);
                        Act(() => Driver.Frame.Navigate(launch));
                        break;
                    }
                case "choose": Handset.ChooserResults.Enqueue(rest); break;
                case "contact": Handset.AddContact(args[0], args.Count > 1 ? args[1] : null, args.Count > 2 ? args[2] : null); break;
                case "answer": Handset.MessageBoxAnswers.Enqueue(rest.ToLowerInvariant()); break;
                case "gps":
                    Handset.Latitude = double.Parse(args[0], System.Globalization.CultureInfo.InvariantCulture);
                    Handset.Longitude = double.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture);
                    break;
                case "wifi":
                    Handset.WifiEnabled = args.Count == 0 || args[0] == "on";
                    if (args.Count > 1) Handset.WifiName = string.Join(" ", args.Skip(1));
                    break;
                case "wait":
                    if (args.Count > 0 && args[0].EndsWith("d"))
                    {
                        // Days pass: the phone's clock moves on without the host waiting.
                        Handset.ClockAhead += TimeSpan.FromDays(int.Parse(args[0].TrimEnd('d')));
                        break;
                    }
                    Dispatcher.PumpFor(TimeSpan.FromMilliseconds(args.Count > 0 ? int.Parse(args[0]) : 1000));
                    break;
                case "quit": Act(Driver.CloseApp); break;
                case "nfc": Handset.NfcOn = args.Count == 0 || args[0] == "on"; break;
                case "bluetooth": Handset.BluetoothOn = args.Count == 0 || args[0] == "on"; break;
                case "deactivate": Act(Driver.Deactivate); break;
                case "activate":
                    if (args.Count > 0 && args[0] == "preserved") Act(() => Driver.Activate(true));
                    else
                    {
                        Uri page = Driver.Frame.CurrentSource;
                        IDictionary<string, object> state = null;
                        Act(() => state = Tombstoned(PhoneApplicationService.Current.State));
                        if (state != null) Driver.Reactivate(appType, page, state);
                    }
                    break;
                case "restart":
                    if (!Closed) Act(Driver.CloseApp);
                    Load();
                    Driver.Launch(appType, StartPage());
                    break;
                case "away": Act(Driver.Away); break;
                default: throw new HostException("unknown command " + verb);
            }
        }

        private static void Act(Action a) { Driver.Act(a); }

        private FrameworkElement Page
        {
            get { return Driver.Frame?.Content as FrameworkElement ?? throw new HostException("no page is shown"); }
        }

        /// <summary>The element a command names: Name, List[2], List[2].Name, or "text".</summary>
        public FrameworkElement Find(string name)
        {
            name = name.Trim();
            IEnumerable<FrameworkElement> all = Visible(Page);
            if (name.StartsWith("\""))
            {
                string text = name.Trim('"');
                return all.FirstOrDefault(e => e is ButtonBase && string.Equals(TextOf(e), text, StringComparison.OrdinalIgnoreCase))
                    ?? all.FirstOrDefault(e => string.Equals(TextOf(e), text, StringComparison.OrdinalIgnoreCase))
                    ?? throw new HostException("nothing shows \"" + text + "\"");
            }
            int b = name.IndexOf('[');
            if (b > 0)
            {
                string list = name.Substring(0, b);
                int close = name.IndexOf(']');
                int index = int.Parse(name.Substring(b + 1, close - b - 1));
                if (!(Named(Page, list) is ItemsControl ic)) throw new HostException(list + " is not a list");
                List<FrameworkElement> items = Driver.Children(ic).ToList();
                if (index < 0 || index >= items.Count) throw new HostException(list + " has no item " + index);
                FrameworkElement item = items[index];
                if (close + 1 < name.Length && name[close + 1] == '.')
                    return Named(item, name.Substring(close + 2)) ?? throw new HostException("no element " + name);
                return item;
            }
            return Named(Page, name) ?? throw new HostException("no element " + name);
        }

        private static FrameworkElement Named(FrameworkElement root, string name)
        {
            return Visible(root).FirstOrDefault(e => e.Name == name) ?? root.FindName(name) as FrameworkElement;
        }

        private static IEnumerable<FrameworkElement> Visible(FrameworkElement root)
        {
            foreach (FrameworkElement c in Driver.Children(root))
            {
                if (c == null || c.Visibility == Visibility.Collapsed) continue;
                yield return c;
                foreach (FrameworkElement d in Visible(c)) yield return d;
            }
        }

        private static string TextOf(object e)
        {
            foreach (string p in new[] { "Text", "Content", "Header", "Password" })
            {
                PropertyInfo pi = e.GetType().GetProperty(p);
                if (pi == null) continue;
                object v = pi.GetValue(e);
                if (v is string || (v != null && v.GetType().IsPrimitive)) return v.ToString();
            }
            return null;
        }

        /// <summary>The element's brush property <paramref name="p"/> as ` background=#AARRGGBB`, or nothing.</summary>
        private static string Colour(FrameworkElement e, string p)
        {
            return e.GetType().GetProperty(p)?.GetValue(e) is SolidColorBrush brush ? " " + p.ToLowerInvariant() + "=" + brush.Color : "";
        }

        private static string State(FrameworkElement e)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string p in new[] { "Background", "Foreground" }) sb.Append(Colour(e, p));
            if (e is Control c && !c.IsEnabled) sb.Append(" disabled");
            if (e is ToggleButton t) sb.Append(t.IsChecked == true ? " checked" : " unchecked");
            if (e is Selector s) sb.Append(" selected=" + s.SelectedIndex);
            if (e is ItemsControl ic) sb.Append(" items=" + ic.Items.Count);
            return sb.ToString();
        }

        private void Show()
        {
            FrameworkElement page = Page;
            Emit("page " + Driver.Frame.CurrentSource?.OriginalString + State(page));
            ShowTree(page, "");
            if (page is PhoneApplicationPage pp && pp.ApplicationBar != null && pp.ApplicationBar.IsVisible)
            {
                int i = 0;
                foreach (ApplicationBarMenuItem item in pp.ApplicationBar.Buttons.OfType<ApplicationBarMenuItem>().Concat(pp.ApplicationBar.MenuItems.OfType<ApplicationBarMenuItem>()))
                    Emit("  appbar[" + i++ + "] \"" + item.Text + "\"" + (item.IsEnabled ? "" : " disabled"));
            }
        }

        private void ShowTree(FrameworkElement e, string prefix)
        {
            List<FrameworkElement> children = Driver.Children(e).Where(c => c != null).ToList();
            for (int i = 0; i < children.Count; i++)
            {
                FrameworkElement c = children[i];
                if (c.Visibility == Visibility.Collapsed)
                {
                    if (c.Name != null) Emit("  " + prefix + c.Name + " " + c.GetType().Name + " collapsed");
                    continue;
                }
                if (e is ItemsControl)
                {
                    string texts = string.Join(" | ", new[] { c }.Concat(Visible(c)).Select(TextOf).Where(t => !string.IsNullOrEmpty(t)).Distinct());
                    // The row's state, then the colours drawn inside it (a nested list's rows).
                    string inside = string.Concat(Visible(c).Select(d => Colour(d, "Background")));
                    Emit("  " + prefix + (e.Name ?? "items") + "[" + i + "] \"" + texts + "\"" + State(c) + inside);
                    continue;
                }
                string text = TextOf(c);
                if (c.Name != null || !string.IsNullOrEmpty(text))
                    Emit("  " + prefix + (c.Name ?? "-") + " " + c.GetType().Name + (text != null ? " \"" + text + "\"" : "") + State(c));
                ShowTree(c, prefix);
            }
        }
    }
}
