/*
 * Holds a weekly forecast code split into station, wide-area and city-area parts, in the order
 * DongMapping.WeeklyStn reads them from an "a/b/c" string.
 */
namespace TelsaVo
{
    public class WeeklyForecastCode
    {
        private string stnId;
        private string wideAreaCode;
        private string cityAreaCode;

        public string StnId
        {
            get { return stnId; }
            set { stnId = value; }
        }

        public string WideAreaCode
        {
            get { return wideAreaCode; }
            set { wideAreaCode = value; }
        }

        public string CityAreaCode
        {
            get { return cityAreaCode; }
            set { cityAreaCode = value; }
        }

        /// <summary>
        /// Leaves all three parts null, and DongMapping then sets them one at a time.
        /// </summary>
        public WeeklyForecastCode()
        {
        }

        public WeeklyForecastCode(string stnId, string wideAreaCode, string cityAreaCode)
        {
            this.stnId = stnId;
            this.wideAreaCode = wideAreaCode;
            this.cityAreaCode = cityAreaCode;
        }
    }
}
