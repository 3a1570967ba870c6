// Stand-in of Microsoft.Phone.Tasks: showing a task prints it with its fields for the phone host.
using System;
using System.Device.Location;
using System.Linq;
using System.Reflection;
using PhoneStandIn;

namespace Microsoft.Phone.Tasks
{
    /// <summary>Prints a task as the phone would open it: its name and the fields the app filled.</summary>
    internal static class TaskPrinter
    {
        /// <summary>
        /// On the phone, Show opens a system screen and the app is deactivated; here it only prints
        /// a line and the app keeps running. Enum properties are never null, so they always print:
        /// an unset MarketplaceHubTask prints "MarketplaceHubTask ContentType=0".
        /// </summary>
        public static void Show(object task)
        {
            string fields = string.Join(" ", task.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
                .Select(p => new { p.Name, Value = p.GetValue(task) })
                .Where(f => f.Value != null)
                .Select(f => f.Name + "=" + f.Value));
            Handset.Print("task", task.GetType().Name + (fields.Length > 0 ? " " + fields : ""));
        }
    }

    public enum ConnectionSettingsType { WiFi = 0, Bluetooth = 1, Cellular = 2, AirplaneMode = 3 }

    public sealed class ConnectionSettingsTask
    {
        public ConnectionSettingsType ConnectionSettingsType { get; set; }
        public void Show() { TaskPrinter.Show(this); }
    }

    public enum MarketplaceContentType { Applications = 1, Music = 2 }

    public sealed class EmailComposeTask
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public string To { get; set; }
        public void Show() { TaskPrinter.Show(this); }
    }

    public sealed class MarketplaceReviewTask
    {
        public void Show() { TaskPrinter.Show(this); }
    }

    public sealed class MarketplaceHubTask
    {
        public MarketplaceContentType ContentType { get; set; }
        public void Show() { TaskPrinter.Show(this); }
    }

    public sealed class WebBrowserTask
    {
        public Uri Uri { get; set; }
        public void Show() { TaskPrinter.Show(this); }
    }

    public sealed class PhoneCallTask
    {
        public string DisplayName { get; set; }
        public string PhoneNumber { get; set; }
        public void Show() { TaskPrinter.Show(this); }
    }

    public sealed class SmsComposeTask
    {
        public string To { get; set; }
        public string Body { get; set; }
        public void Show() { TaskPrinter.Show(this); }
    }

    public sealed class SearchTask
    {
        public void Show() { TaskPrinter.Show(this); }
    }

    public sealed class LabeledMapLocation
    {
        public LabeledMapLocation(string label, GeoCoordinate location) { Label = label; Location = location; }
        public string Label { get; set; }
        public GeoCoordinate Location { get; set; }
        public override string ToString() { return "\"" + Label + "\"" + (Location != null ? " " + Location : ""); }
    }

    public sealed class MapsDirectionsTask
    {
        public LabeledMapLocation End { get; set; }
        public void Show() { TaskPrinter.Show(this); }
    }
}
