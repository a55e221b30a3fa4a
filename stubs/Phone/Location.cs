// Plain stand-in for the phone's location service (System.Device.Location): location is
// disabled here, so the watcher reports that and no position.
using System;

namespace System.Device.Location
{
    public enum GeoPositionStatus
    {
        Ready,
        Disabled,
    }

    public class GeoCoordinate
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class GeoPosition<T>
    {
        public T Location { get; set; }
    }

    public class GeoPositionChangedEventArgs<T> : EventArgs
    {
        public GeoPosition<T> Position { get; private set; }
    }

    public class GeoPositionStatusChangedEventArgs : EventArgs
    {
        public GeoPositionStatusChangedEventArgs(GeoPositionStatus status)
        {
            Status = status;
        }

        public GeoPositionStatus Status { get; private set; }
    }

    public class GeoCoordinateWatcher
    {
        public GeoCoordinateWatcher()
        {
            Position = new GeoPosition<GeoCoordinate>();
        }

        public event EventHandler<GeoPositionChangedEventArgs<GeoCoordinate>> PositionChanged;
        public event EventHandler<GeoPositionStatusChangedEventArgs> StatusChanged;

        public GeoPositionStatus Status { get; private set; }
        public GeoPosition<GeoCoordinate> Position { get; private set; }

        public void Start()
        {
            // Start reports Disabled every time here and raises StatusChanged before it returns;
            // the real watcher turns on the location service and reports its status later, as the
            // service answers.
            Status = GeoPositionStatus.Disabled;
            if (StatusChanged != null) StatusChanged(this, new GeoPositionStatusChangedEventArgs(Status));
        }

        public void Stop()
        {
        }
    }
}
