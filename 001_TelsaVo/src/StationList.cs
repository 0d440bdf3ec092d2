using System.Collections.Generic;
using System.Text;
using DalsaLia.Utils;

namespace TelsaVo
{
    /// <summary>
    /// Stations loaded from stn_list.txt, one "stnId TAB name" line each, in file order.
    /// </summary>
    public class StationList
    {
        private List<Station> stations;

        public List<Station> Stations
        {
            get { return stations; }
            set { stations = value; }
        }

        public StationList()
        {
            stations = new List<Station>();
        }

        public void Load(string path, Encoding encoding)
        {
            foreach (string line in FileUtils.ReadFileStringList(path, encoding))
            {
                string[] fields = line.Split('\t');
                Station station = new Station();
                station.StnId = fields[0];
                station.StnName = fields[1];
                stations.Add(station);
            }
        }

        /// <summary>
        /// The first station with that id, or null when none has it.
        /// </summary>
        public Station FindStation(string stnId)
        {
            foreach (Station station in stations)
            {
                if (station.StnId.Equals(stnId))
                {
                    return station;
                }
            }
            return null;
        }
    }
}
