using System;
using System.Diagnostics;
using System.Threading;
using TelsaVo;
using Xunit;

namespace Tests.TelsaVo
{
    /// <summary>
    /// Finding the position through the GPS, and through the serving cell when the GPS has no fix.
    /// The device stand-ins read GPS_POSITION and RIL_CELL of this process.
    /// </summary>
    public class CurrentLocationTests
    {
        [Fact]
        public void Find_WithGpsFix_GivesThePosition()
        {
            Environment.SetEnvironmentVariable("RIL_CELL", null);
            Environment.SetEnvironmentVariable("GPS_POSITION", "37.4907,126.9138");
            CurrentLocation location = new CurrentLocation(null, 3);
            location.Find();
            location.Worker.Join();
            Environment.SetEnvironmentVariable("GPS_POSITION", null);

            Assert.True(location.Found);
            Assert.Equal(37.4907, location.Position.Latitude);
            Assert.Equal(126.9138, location.Position.Longitude);
            Assert.False(location.BaseStationFound);
        }

        /// <summary>
        /// The cell is looked up by the cell location service of the server stand-in; an unknown
        /// cell answers a status that is not 0 and gives no position.
        /// </summary>
        [Theory]
        [InlineData("450,5,4660,12345", true, 37.489012, 126.909487)]
        [InlineData("450,5,4660,12346", false, -9999, -9999)]
        public void Find_WithoutGpsFix_UsesTheServingCell(string cell, bool found, double lat, double lon)
        {
            Environment.SetEnvironmentVariable("GPS_POSITION", null);
            Environment.SetEnvironmentVariable("RIL_CELL", cell);
            CurrentLocation location = new CurrentLocation(null, 2);
            location.Find();
            location.Worker.Join();
            // The cell lookup runs on its own thread, which Worker does not join.
            Stopwatch wait = Stopwatch.StartNew();
            while (!location.BaseStationFound && wait.ElapsedMilliseconds < 1500)
                Thread.Sleep(50);
            Environment.SetEnvironmentVariable("RIL_CELL", null);

            Assert.False(location.Found);
            Assert.Null(location.Position);
            Assert.Equal(found, location.BaseStationFound);
            Assert.Equal(lat, location.BaseStationLat);
            Assert.Equal(lon, location.BaseStationLon);
        }
    }
}
