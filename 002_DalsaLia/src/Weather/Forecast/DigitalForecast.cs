using System.Collections.Generic;

namespace DalsaLia.Weather.Forecast
{
    /// <summary>
    /// One parsed odam, vsdfs or dfs document: its info block and its entries in document order.
    /// </summary>
    public class DigitalForecast
    {
        private string _tm;
        private string _ts;
        private string _x;
        private string _y;
        private List<DigitalForecastData> _data;

        public string Tm
        {
            get { return _tm; }
            set { _tm = value; }
        }

        public string Ts
        {
            get { return _ts; }
            set { _ts = value; }
        }

        public string X
        {
            get { return _x; }
            set { _x = value; }
        }

        public string Y
        {
            get { return _y; }
            set { _y = value; }
        }

        public List<DigitalForecastData> Data
        {
            get { return _data; }
            set { _data = value; }
        }

        public DigitalForecast()
        {
            _data = new List<DigitalForecastData>();
        }

        /// <summary>
        /// The entries whose Day is day (0 today, 1 tomorrow, 2 the day after), in document order.
        /// Never null: a day with no entries gives an empty list.
        /// </summary>
        public List<DigitalForecastData> GetDayData(int day)
        {
            List<DigitalForecastData> list = new List<DigitalForecastData>();
            foreach (DigitalForecastData data in _data)
            {
                if (day.ToString().Equals(data.Day))
                {
                    list.Add(data);
                }
            }
            return list;
        }

        /// <summary>
        /// The first entry of that day, or null when the day has none.
        /// </summary>
        public DigitalForecastData GetDailyFirstData(int day)
        {
            List<DigitalForecastData> list = GetDayData(day);
            return list.Count > 0 ? list[0] : null;
        }
    }
}
