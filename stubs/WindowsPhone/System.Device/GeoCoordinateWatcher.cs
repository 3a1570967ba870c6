// Stand-in of System.Device.Location's GeoCoordinateWatcher: the phone's position is what the host's `gps` set; without one the position is unknown
// and the location service disabled, before Start too.
using System.Windows.Threading;
using PhoneStandIn;

namespace System.Device.Location
{
    public enum GeoPositionAccuracy { Default = 0, High = 1 }
    public enum GeoPositionStatus { Ready = 0, Initializing = 1, NoData = 2, Disabled = 3 }
    public enum GeoPositionPermission { Unknown = 0, Granted = 1, Denied = 2 }

    public partial class GeoCoordinate
    {
        public static readonly GeoCoordinate Unknown = new GeoCoordinate(double.NaN, double.NaN);

        public GeoCoordinate() : this(double.NaN, double.NaN) { }
        public bool IsUnknown { get { return double.IsNaN(Latitude) || double.IsNaN(Longitude); } }
    }

    public class GeoPosition<T>
    {
        public GeoPosition(DateTimeOffset timestamp, T location) { Timestamp = timestamp; Location = location; }
        public DateTimeOffset Timestamp { get; set; }
        public T Location { get; set; }
    }

    public class GeoPositionChangedEventArgs<T> : EventArgs
    {
        public GeoPositionChangedEventArgs(GeoPosition<T> position) { Position = position; }
        public GeoPosition<T> Position { get; private set; }
    }

    public class GeoPositionStatusChangedEventArgs : EventArgs
    {
        public GeoPositionStatusChangedEventArgs(GeoPositionStatus status) { Status = status; }
        public GeoPositionStatus Status { get; private set; }
    }

    public class GeoCoordinateWatcher : IDisposable
    {
        public GeoCoordinateWatcher() : this(GeoPositionAccuracy.Default) { }
        public GeoCoordinateWatcher(GeoPositionAccuracy desiredAccuracy) { DesiredAccuracy = desiredAccuracy; Status = Located ? GeoPositionStatus.NoData : GeoPositionStatus.Disabled; }

        /// <summary>Whether the host gave the phone a position (`gps`).</summary>
        private static bool Located { get { return Handset.Latitude.HasValue && Handset.Longitude.HasValue; } }

        public GeoPositionAccuracy DesiredAccuracy { get; private set; }
        public double MovementThreshold { get; set; }
        public GeoPositionStatus Status { get; private set; }
        /// <summary>
        /// Always Granted here, while on the phone it follows the user's location setting.
        /// </summary>
        public GeoPositionPermission Permission { get { return GeoPositionPermission.Granted; } }

        public GeoPosition<GeoCoordinate> Position
        {
            get
            {
                // The host's position is read at each call, so a later change shows up here
                // without any PositionChanged.
                GeoCoordinate here = Status == GeoPositionStatus.Ready ? new GeoCoordinate(Handset.Latitude.Value, Handset.Longitude.Value) : GeoCoordinate.Unknown;
                return new GeoPosition<GeoCoordinate>(DateTimeOffset.Now, here);
            }
        }

        public event EventHandler<GeoPositionStatusChangedEventArgs> StatusChanged;
        public event EventHandler<GeoPositionChangedEventArgs<GeoCoordinate>> PositionChanged;

        /// <summary>Starts the location service: Ready with the host's position, else Disabled; the events follow on the dispatcher.</summary>
        public void Start()
        {
            // The status jumps straight to Ready or Disabled, with no Initializing first as on the
            // phone.
            Status = Located ? GeoPositionStatus.Ready : GeoPositionStatus.Disabled;
            GeoPositionStatus status = Status;
            Dispatcher.Enqueue(() =>
            {
                StatusChanged?.Invoke(this, new GeoPositionStatusChangedEventArgs(status));
                if (status == GeoPositionStatus.Ready) PositionChanged?.Invoke(this, new GeoPositionChangedEventArgs<GeoCoordinate>(Position));
            });
        }

        public void Stop() { Status = GeoPositionStatus.Disabled; }
        public void Dispose() { Stop(); }
    }
}
