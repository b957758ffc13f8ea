// Stand-in for the Windows Phone 7.1 SDK's location API (System.Device.Location): a started watcher
// reports the positions that the emulator's location tool feeds, with its status first.
using System;
using System.Collections.Generic;

namespace System.Device.Location
{
    public enum GeoPositionAccuracy
    {
        Default,
        High
    }

    public enum GeoPositionStatus
    {
        Ready,
        Initializing,
        NoData,
        Disabled
    }

    public class GeoCoordinate
    {
        public GeoCoordinate(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; private set; }

        public double Longitude { get; private set; }
    }

    public class GeoPosition<T>
    {
        public T Location { get; set; }
    }

    public class GeoPositionChangedEventArgs<T> : EventArgs
    {
        public GeoPositionChangedEventArgs(GeoPosition<T> position)
        {
            Position = position;
        }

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
        internal static readonly List<GeoCoordinateWatcher> Started = new List<GeoCoordinateWatcher>();

        GeoPositionStatus status = GeoPositionStatus.NoData;

        /// <summary>
        /// The accuracy argument is ignored in this stub; the SDK watcher uses High to ask for
        /// GPS-grade positions.
        /// </summary>
        public GeoCoordinateWatcher(GeoPositionAccuracy desiredAccuracy)
        {
        }

        public event EventHandler<GeoPositionStatusChangedEventArgs> StatusChanged;

        public event EventHandler<GeoPositionChangedEventArgs<GeoCoordinate>> PositionChanged;

        public double MovementThreshold { get; set; }

        public void Start()
        {
            if (!Started.Contains(this))
            {
                Started.Add(this);
            }
        }

        public void Stop()
        {
            Started.Remove(this);
            status = GeoPositionStatus.NoData;
        }

        // host side: the location tool; no location means the phone's location service is off
        internal static void Feed(GeoCoordinate location)
        {
            foreach (GeoCoordinateWatcher watcher in Started.ToArray())
            {
                watcher.Report(location);
            }
        }

        void Report(GeoCoordinate location)
        {
            GeoPositionStatus now = location == null ? GeoPositionStatus.Disabled : GeoPositionStatus.Ready;
            if (status != now)
            {
                status = now;
                StatusChanged?.Invoke(this, new GeoPositionStatusChangedEventArgs(now));
            }
            if (location != null)
            {
                // Fires on every feed, even for an unchanged point, and MovementThreshold is never
                // read; the SDK watcher raises PositionChanged only after a move larger than that
                // many meters.
                PositionChanged?.Invoke(this, new GeoPositionChangedEventArgs<GeoCoordinate>(new GeoPosition<GeoCoordinate> { Location = location }));
            }
        }
    }
}
