/*
 * Groups the three DigitalForecast results parsed for one forecast grid point. WeatherCache fills
 * OdamData, DfsData and VsrtData from the odam_, dfs_ and vsdfs_ files and caches the group under
 * its "X_Y" key.
 */
using DalsaLia.Utils;
using DalsaLia.Weather;
using DalsaLia.Weather.Forecast;

namespace TelsaVo
{
    public class DongnaeInfo
    {
        private DigitalForecast odamData;
        private DigitalForecast vsrtData;
        private DigitalForecast dfsData;

        public DigitalForecast OdamData
        {
            get { return odamData; }
            set { odamData = value; }
        }

        public DigitalForecast VsrtData
        {
            get { return vsrtData; }
            set { vsrtData = value; }
        }
        public DigitalForecast DfsData
        {
            get { return dfsData; }
            set { dfsData = value; }
        }

    }
}
