// Stands in for the device's GPS driver. After Open it reports the device state, then a position
// every second until Close: GPS_POSITION="lat,lon" gives a valid fix, without it the position has
// no valid fix, like a GPS that sees no satellites.
using System;
using System.Globalization;
using System.Threading;

namespace Microsoft.WindowsMobile.Samples.Location
{
    public delegate void LocationChangedEventHandler(object sender, LocationChangedEventArgs args);
    public delegate void DeviceStateChangedEventHandler(object sender, DeviceStateChangedEventArgs args);

    /// <summary>
    /// This stub's device state carries no data, while the library's GpsDeviceState reports the
    /// device's friendly name and its device and service states.
    /// </summary>
    public class GpsDeviceState
    {
    }

    public class GpsPosition
    {
        private double latitude;
        private double longitude;
        /// <summary>
        /// One flag backs both LatitudeValid and LongitudeValid here, so they are always equal; the
        /// library reads each from its own bit of the driver's valid-fields mask.
        /// </summary>
        private bool valid;

        internal GpsPosition(string text)
        {
            if (text == null)
                return;
            string[] parts = text.Split(',');
            latitude = double.Parse(parts[0], CultureInfo.InvariantCulture);
            longitude = double.Parse(parts[1], CultureInfo.InvariantCulture);
            valid = true;
        }

        public double Latitude
        {
            get { return latitude; }
        }

        public double Longitude
        {
            get { return longitude; }
        }

        public bool LatitudeValid
        {
            get { return valid; }
        }

        public bool LongitudeValid
        {
            get { return valid; }
        }
    }

    public class LocationChangedEventArgs : EventArgs
    {
        private GpsPosition position;

        public LocationChangedEventArgs(GpsPosition position)
        {
            this.position = position;
        }

        public GpsPosition Position
        {
            get { return position; }
        }
    }

    public class DeviceStateChangedEventArgs : EventArgs
    {
        private GpsDeviceState deviceState;

        public DeviceStateChangedEventArgs(GpsDeviceState deviceState)
        {
            this.deviceState = deviceState;
        }

        public GpsDeviceState DeviceState
        {
            get { return deviceState; }
        }
    }

    public class Gps
    {
        private Thread reporter;
        private ManualResetEvent stop;

        public event LocationChangedEventHandler LocationChanged;
        public event DeviceStateChangedEventHandler DeviceStateChanged;

        public bool Opened
        {
            get { return reporter != null; }
        }

        public void Open()
        {
            ManualResetEvent closed = new ManualResetEvent(false);
            stop = closed;
            reporter = new Thread(delegate() { Report(closed); });
            reporter.IsBackground = true;
            reporter.Start();
        }

        public void Close()
        {
            if (reporter == null)
                return;
            stop.Set();
            reporter.Join();
            reporter = null;
        }

        private void Report(ManualResetEvent closed)
        {
            if (DeviceStateChanged != null)
                DeviceStateChanged(this, new DeviceStateChangedEventArgs(new GpsDeviceState()));
            do
            {
                if (LocationChanged != null)
                    LocationChanged(this, new LocationChangedEventArgs(new GpsPosition(Environment.GetEnvironmentVariable("GPS_POSITION"))));
            }
            while (!closed.WaitOne(1000));
        }
    }
}
