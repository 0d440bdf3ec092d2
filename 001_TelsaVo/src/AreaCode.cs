/*
 * Holds one saved or looked-up location as plain get/set properties with no checks: grid X and Y,
 * region names, an address, a station id and a weekly forecast code. SystemConfig writes and reads
 * each property as an XML element, and WeatherSync uses X and Y as the gridx and gridy of its
 * forecast queries and cache file names.
 */
using DalsaLia.Utils;

namespace TelsaVo
{
    public class AreaCode
    {
        private int x;
        private int y;
        private string code;
        private string sido;
        private string gugun;
        private string dong;
        private string address;
        private string stnId;
        private string weekForecastCode;

        public int X
        {
            get { return x; }
            set { x = value; }
        }

        public int Y
        {
            get { return y; }
            set { y = value; }
        }

        
		public string Code
        {
            get { return code; }
            set { code = value; }
        }


		public string Sido
		{
			get { return sido; }
			set { sido = value; }
		}

		public string Gugun
		{
			get { return gugun; }
			set { gugun = value; }
		}

		public string Dong
		{
			get { return dong; }
			set { dong = value; }
		}

		public string Address
        {
            get { return address; }
            set { address = value; }
        }


        public string StnId
        {
            get { return stnId; }
            set { stnId = value; }
        }

        
        public string WeekForecastCode
        {
            get { return weekForecastCode; }
            set { weekForecastCode = value; }
        }
    }
}
