/*
 * Holds one row of the dong mapping table: a code or code range, names, several station strings
 * and a parsed weekly forecast code. Two setters do more than store. Code derives StartCode and
 * EndCode, and WeeklyStn derives WeeklyForecastCode, so those derived values follow whichever
 * setter ran last. DongMappingList fills instances from XML and matches them by StartCode and
 * EndCode.
 */
using System;

namespace TelsaVo
{
    public class DongMapping
    {
        private string code;
        private string startCode;
        private string endCode;
        private string subCode;
        private string excludes;
        private string name;
        private string address;
        private string sumStn;
        private string weeklyStn;
        /// <summary>
        /// Stays null until WeeklyStn receives a value with exactly three slash-separated parts or
        /// the property is set directly; the constructor does not set it.
        /// </summary>
        private WeeklyForecastCode weeklyForecastCode;
        private string nowStn;
        private string recentStn;
        private string weekendStn;

        /// <summary>
        /// Every string field starts empty rather than null, so checks such as EndCode.Equals("")
        /// in DongMappingList.SearchMapping work even when the XML lacked that element.
        /// </summary>
        public DongMapping()
        {
            this.code = "";
            this.startCode = "";
            this.endCode = "";
            this.subCode = "";
            this.excludes = "";
            this.name = "";
            this.address = "";
            this.sumStn = "";
            this.weeklyStn = "";
            this.weekendStn = "";
            this.nowStn = "";
            this.recentStn = "";
        }

        public string Code
        {
            get { return code; }
            // Splits on '-'. "11110-11140" gives StartCode "11110" and EndCode "11140", while
            // "11110" gives StartCode "11110" and an empty EndCode, which marks a single code.
            // Three or more parts also take the first as StartCode and clear EndCode. The value
            // must not be null, since Split is called on it.
            set
            {
                code = value;
                string[] codes = code.Split('-');
                if (codes.Length < 1)
                {
                    return;
                }
                if (codes.Length == 2)
                {
                    startCode = codes[0];
                    endCode = codes[1];
                }
                else
                {
                    startCode = codes[0];
                    endCode = "";
                }
            }
        }

        /// <summary>
        /// Setting StartCode or EndCode directly leaves Code unchanged, so the two can disagree.
        /// </summary>
        public string StartCode
        {
            get { return startCode; }
            set { startCode = value; }
        }

        public string EndCode
        {
            get { return endCode; }
            set { endCode = value; }
        }

        public string SubCode
        {
            get { return subCode; }
            set { subCode = value; }
        }

        public string Excludes
        {
            get { return excludes; }
            set { excludes = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Address
        {
            get { return address; }
            set { address = value; }
        }

        public string SumStn
        {
            get { return sumStn; }
            set { sumStn = value; }
        }

        public string WeeklyStn
        {
            get { return weeklyStn; }
            // Only a value with exactly three '/' parts replaces WeeklyForecastCode, filled as
            // StnId, WideAreaCode and CityAreaCode in that order, so "A/B/C" gives CityAreaCode
            // "C". Any other shape, including an empty string, keeps the previous
            // WeeklyForecastCode.
            set {
                weeklyStn = value;
             
                string[] wcode = this.weeklyStn.Split('/');
                if (wcode.Length == 3)
                {
                    WeeklyForecastCode code = new WeeklyForecastCode();
                    code.StnId = wcode[0];
                    code.WideAreaCode = wcode[1];
                    code.CityAreaCode = wcode[2];
                    weeklyForecastCode = code;
                }
            }
        }

        public WeeklyForecastCode WeeklyForecastCode
        {
            get { return weeklyForecastCode; }
            set { weeklyForecastCode = value; }
        }


        public string NowStn
        {
            get { return nowStn; }
            set { nowStn = value; }
        }

        public string RecentStn
        {
            get { return recentStn; }
            set { recentStn = value; }
        }

        public string WeekendStn
        {
            get { return weekendStn; }
            set { weekendStn = value; }
        }
    }
}
