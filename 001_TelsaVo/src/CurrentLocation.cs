/*
 * Finds the device position from GPS on a background thread, with a cell-tower lookup as a second
 * source. Find opens the GPS and starts Run, which polls every half second for a report with valid
 * latitude and longitude and stops on the first one or at the timeout, leaving Found and Position
 * for the caller to read once Worker ends. The GPS event handler stores every report in the shared
 * position field; if the first report after Find lacks a valid fix, it starts BaseRun, which posts
 * the serving cell's identifiers to a web service and, on success, sets BaseStationLat,
 * BaseStationLon and BaseStationFound. The two lookups run on separate threads and report through
 * separate flags.
 */
using System;
using Microsoft.WindowsMobile.Samples.Location;
using System.Threading;
using System.Net;
using System.IO;
using System.Windows.Forms;

namespace TelsaVo
{
    public class CurrentLocation
    {
        private WeatherForm mainForm;
        private Thread worker;
        private bool found;
        /// <summary>
        /// -9999 marks that no cell-tower lookup has succeeded; BaseRun overwrites both values only
        /// when the service reports success.
        /// </summary>
        private double baseStationLat = -9999;
        private double baseStationLon = -9999;
        private bool baseStationFound;
        private long timeoutMilliSecond;
        private Gps gps;
        private GpsPosition position;
        private GpsDeviceState device;
        /// <summary>
        /// True from Find until the first LocationChanged event, so only that first report can
        /// trigger the cell-tower lookup.
        /// </summary>
        private bool isFirstResult;
        private bool firstGpsResult;

        public Thread Worker
        {
            get { return worker; }
            set { worker = value; }
        }

        public bool Found
        {
            get { return found; }
            set { found = value; }
        }

        public bool BaseStationFound
        {
            get { return baseStationFound; }
            set { baseStationFound = value; }
        }

        public double BaseStationLat
        {
            get { return baseStationLat; }
            set { baseStationLat = value; }
        }

        public double BaseStationLon
        {
            get { return baseStationLon; }
            set { baseStationLon = value; }
        }

        public GpsPosition Position
        {
            get { return position; }
            set { position = value; }
        }

        public CurrentLocation(WeatherForm mainForm, long timeoutSecond)
        {
            this.mainForm = mainForm;
            gps = new Gps();
            gps.LocationChanged += new LocationChangedEventHandler(gps_LocationChanged);
            gps.DeviceStateChanged += new DeviceStateChangedEventHandler(gps_DeviceStateChanged);
            // Seconds to milliseconds as a long, e.g. 30 becomes 30000; Run compares its
            // accumulated sleep time against this.
            timeoutMilliSecond = timeoutSecond * 1000;
        }

        public void Find()
        {
            // Clears any earlier result and rearms the first-report check before the worker
            // starts, so a stale position cannot end the new search at once.
            position = null;
            gps.Open();
            isFirstResult = true;
            firstGpsResult = true;
            found = false;
            worker = new Thread(new ThreadStart(Run));
            worker.Start();
        }
        public void Run()
        {
            long totalSleep = 0;
            do
            {
                // Polls twice a second. With a 30000 ms timeout the loop runs while totalSleep <=
                // 30000, so it makes 61 checks (about 30.5 s) before giving up; with a zero
                // timeout it checks once.
                Thread.Sleep(500);
                // The GPS event thread may replace Position at any time, so one report is read
                // once and tested as a whole.
                GpsPosition fix = position;
                if (gps.Opened && fix != null)
                {
                    if (fix.LatitudeValid && fix.LongitudeValid)
                    {
                        found = true;
                        gps.Close();
                        // Stores the report that passed the test as the result.
                        position = fix;
                        return;
                    }
                }
                totalSleep += 500;
            }
            while (totalSleep <= timeoutMilliSecond);

            // Timed out: Found stays false and Position is cleared, even if a report without a
            // valid fix had arrived.
            found = false;
            gps.Close();
            position = null;
        }

        protected void gps_DeviceStateChanged(object sender, DeviceStateChangedEventArgs args)
        {
            device = args.DeviceState;
        }
        protected void gps_LocationChanged(object sender, LocationChangedEventArgs args)
        {
            position = args.Position;

            // Only the first event after Find is checked; a null position or an invalid latitude
            // or longitude starts the cell-tower lookup while Run keeps waiting for GPS.
            if (isFirstResult == true)
            {
                if ((position == null) || (position.LatitudeValid == false || position.LongitudeValid == false))
                {
                    firstGpsResult = false;
                    FindBaseStation();
                }
            }

            isFirstResult = false;
        }

        private void FindBaseStation()
        {
            baseStationFound = false;
            Thread worker = new Thread(new ThreadStart(BaseRun));
            worker.Start();
        }

        private void BaseRun()
        {
            // Reads the serving cell's identifiers natively; if that gives null, nothing is sent
            // and BaseStationFound stays false.
            TelsaVo.Native.Ril.CellTowerInfo cellInfo = TelsaVo.Native.Ril.GetCellTowerInfo();

            if (cellInfo != null)
            {
                // Any failure, including a network error or a reply shorter than 15 bytes, which
                // makes Array.Copy throw, is swallowed, leaving BaseStationFound false.
                try
                {
                    HttpWebRequest req = (HttpWebRequest)WebRequest.Create("http://www.google.com/glm/mmap");
                    req.Method = "POST";
                    req.ContentType = "application/x-www-form-urlencoded";

                    byte[] content = null;
                    using (MemoryStream mstream = new MemoryStream())
                    using (BinaryWriter writer = new BinaryWriter(mstream))
                    {
                        // Fixed request body: constant header bytes, then the cell ID, location
                        // area code, network code and country code each as four bytes, two zero
                        // bytes followed by the low 16 bits in big-endian order, then fixed
                        // trailer bytes. For example a cell ID of 0x0001ABCD is sent as 00 00 AB
                        // CD, so bits above 16 are dropped.
                        writer.Write((byte)0);
                        writer.Write((byte)14);
                        writer.Write((byte)0);
                        writer.Write((byte)0);
                        writer.Write((byte)0);
                        writer.Write((byte)0);
                        writer.Write((byte)0);
                        writer.Write((byte)0);
                        writer.Write((byte)0);
                        writer.Write((byte)0);
                        writer.Write((byte)0);
                        writer.Write((byte)0);
                        writer.Write((byte)0);
                        writer.Write((byte)0);
                        writer.Write((byte)0);
                        writer.Write((byte)0);
                        writer.Write((byte)27);
                        writer.Write((byte)0);
                        writer.Write((byte)0);
                        writer.Write((byte)0);
                        writer.Write((byte)0);
                        writer.Write((byte)0);
                        writer.Write((byte)0);
                        writer.Write((byte)0);
                        writer.Write((byte)0);
                        writer.Write((byte)0);
                        writer.Write((byte)0);
                        writer.Write((byte)0);
                        writer.Write((byte)3);
                        writer.Write((byte)0);
                        writer.Write((byte)0);
                        writer.Write((byte)0);
                        writer.Write((byte)0);
                        writer.Write((byte)(short)((cellInfo.dwCellID >> 8) & 0xff));
                        writer.Write((byte)(((short)cellInfo.dwCellID) & 0xff));
                        writer.Write((byte)0);
                        writer.Write((byte)0);
                        writer.Write((byte)(short)((cellInfo.dwLocationAreaCode >> 8) & 0xff));
                        writer.Write((byte)(((short)cellInfo.dwLocationAreaCode) & 0xff));
                        writer.Write((byte)0);
                        writer.Write((byte)0);
                        writer.Write((byte)(short)((cellInfo.dwMobileNetworkCode >> 8) & 0xff));
                        writer.Write((byte)(((short)cellInfo.dwMobileNetworkCode) & 0xff));
                        writer.Write((byte)0);
                        writer.Write((byte)0);
                        writer.Write((byte)(short)((cellInfo.dwMobileCountryCode >> 8) & 0xff));
                        writer.Write((byte)(((short)cellInfo.dwMobileCountryCode ) & 0xff));
                        writer.Write((byte)255);
                        writer.Write((byte)255);
                        writer.Write((byte)255);
                        writer.Write((byte)255);
                        writer.Write((byte)0);
                        writer.Write((byte)0);
                        writer.Write((byte)0);
                        writer.Write((byte)0);
                        writer.Flush();

                        content = mstream.ToArray();
                    }

                    req.ContentLength = content.Length;

                    using (Stream writeStream = req.GetRequestStream())
                    {
                        writeStream.Write(content, 0, content.Length);
                    }

                    WebResponse response = req.GetResponse();


                    using (Stream readStream = response.GetResponseStream())
                    using (BinaryReader reader = new BinaryReader(readStream))
                    {
                        // Reads up to 64 bytes as big-endian integers: bytes 3 to 6 are a status
                        // that must be 0, and bytes 7 to 10 and 11 to 14 are latitude and
                        // longitude in millionths of a degree. Array.Reverse turns each into the
                        // byte order BitConverter reads on a little-endian machine; e.g. 37566000
                        // becomes 37.566.
                        byte[] textArray = reader.ReadBytes(64);
                        byte[] tempArray = new byte[4];
                        Array.Copy(textArray, 3, tempArray, 0, 4);
                        Array.Reverse(tempArray);
                        int code = BitConverter.ToInt32(tempArray, 0);
                        if(code == 0)
                        {
                            Array.Copy(textArray, 7, tempArray, 0, 4);
                            Array.Reverse(tempArray);
                            double lat = BitConverter.ToInt32(tempArray, 0) / 1000000.0;

                            Array.Copy(textArray, 11, tempArray, 0, 4);
                            Array.Reverse(tempArray);
                            double lon = BitConverter.ToInt32(tempArray, 0) / 1000000.0;

                            baseStationLat = lat;
                            baseStationLon = lon;
                            baseStationFound = true;
                        }
                    }

                }
                catch (Exception)
                {
                }
            }
        }
    }
}
