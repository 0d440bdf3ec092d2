/*
 * Models a weekly forecast. A WeekForecast carries an issue time and overall text plus a list of
 * WeekForecastLocation entries, each holding a list of WeekForecastData rows. Both lists are
 * created empty by the constructors, so a new object can be filled with Add without null checks,
 * though the setters accept any list, including null. All values stay as the strings they were set
 * to.
 */
using System.Collections.Generic;

namespace DalsaLia.Weather.Forecast
{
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

        /// <summary>
        /// Returns the live list, so adding to it changes this forecast directly.
        /// </summary>
        public List<WeekForecastLocation> Location
        {
            get { return _location; }
            set { _location = value; }
        }


        public WeekForecast()
        {
                _location = new List<WeekForecastLocation>();
        }
    }

    /// <summary>
    /// One forecast row for a location; every field is a plain string with no parsing or
    /// validation, so Tmn and Tmx are never checked against each other.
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

    /// <summary>
    /// One city of the weekly forecast with its entries in document order.
    /// </summary>
    public class WeekForecastLocation
    {
        private string _city;
        private string _cityName;
        private string _province;
        private string _provinceName;
        private List<WeekForecastData> _data;

        public string City
        {
            get { return _city; }
            set { _city = value; }
        }

        public string CityName
        {
            get { return _cityName; }
            set { _cityName = value; }
        }

        public string Province
        {
            get { return _province; }
            set { _province = value; }
        }

        public string ProvinceName
        {
            get { return _provinceName; }
            set { _provinceName = value; }
        }

        public List<WeekForecastData> Data
        {
            get { return _data; }
            set { _data = value; }
        }

        public WeekForecastLocation()
        {
            _data = new List<WeekForecastData>();
        }
    }
}
