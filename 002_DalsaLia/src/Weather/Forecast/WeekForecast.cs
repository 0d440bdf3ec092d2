using System.Collections.Generic;

namespace DalsaLia.Weather.Forecast
{
    /// <summary>
    /// Weekly forecast holder. Every value stays the raw string it was given, and nothing here
    /// parses or range-checks it.
    /// </summary>
    public class WeekForecast
    {
        private string _tm;
        private string _wf;        
        private List<WeekForecastLocation> _location;

        public string Tm
        {
            get { return _tm; }
            set { _tm = value; }
        }

        public string Wf
        {
            get { return _wf; }
            set { _wf = value; }
        }

        public List<WeekForecastLocation> Location
        {
            get { return _location; }
            set { _location = value; }
        }


        /// <summary>
        /// Location starts as an empty list, so callers can Add to it at once. The setter can still
        /// replace it with null.
        /// </summary>
        public WeekForecast()
        {
                _location = new List<WeekForecastLocation>();
        }
    }

    /// <summary>
    /// One entry of the weekly forecast, kept as unparsed strings.
    /// </summary>
    public class WeekForecastData
    {
        private string _numEf;
        private string _tmEf;
        private string _wf;
        private string _tmn;
        private string _tmx;
        private string _reliability;

        public string NumEf
        {
            get { return _numEf; }
            set { _numEf = value; }
        }

        public string TmEf
        {
            get { return _tmEf; }
            set { _tmEf = value; }
        }

        public string Wf
        {
            get { return _wf; }
            set { _wf = value; }
        }

        public string Tmn
        {
            get { return _tmn; }
            set { _tmn = value; }
        }

        public string Tmx
        {
            get { return _tmx; }
            set { _tmx = value; }
        }

        public string Reliability
        {
            get { return _reliability; }
            set { _reliability = value; }
        }

    }
}
