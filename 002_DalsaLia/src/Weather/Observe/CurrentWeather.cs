/*
 * Holds one observation snapshot: Ts and Tm stamp it, and StationWeather entries sit in a
 * Hashtable keyed by each station's StnId at insertion time.
 */
using System.Collections;

using DalsaLia.Utils;

namespace DalsaLia.Weather.Observe
{
    public class CurrentWeather
    {
        private long _ts;
        private string _tm;
        private Hashtable _stations;

        public long Ts {
            get { return _ts; }
            set { _ts = value; }
        }

        public string Tm {
            get { return _tm; }
            set { _tm = value; }
        }

        public Hashtable Stations {
            get {
                return _stations;
            }
            set {
                _stations = value;
            }
        }

        public CurrentWeather()
        {
            _stations = new Hashtable();
            _ts = 0;
            _tm = "";
        }

        public void AddStation(StationWeather station)
        {
            // Hashtable.Add throws on a duplicate or null StnId.
            _stations.Add(station.StnId, station);
        }

        public StationWeather GetStation(string stnId)
        {
            // An unknown id makes the indexer return null, so the cast yields null instead of
            // throwing.
            StationWeather station = (StationWeather)_stations[stnId];
            return station;
        }
    }
}
