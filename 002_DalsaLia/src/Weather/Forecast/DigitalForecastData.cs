/*
 * Holds one time slot of a digital forecast as raw strings and formats a few of them for display.
 * Temp, Ws, TmxEx and TmnEx parse the stored text on every read and return "-" when it is missing
 * or unusable. Every other property returns exactly what was set. Nothing is derived between
 * fields here, so WdKor and Rn1Kor are stored separately from Wd and Rn1.
 */
using System;
using DalsaLia.Utils;

namespace DalsaLia.Weather.Forecast
{
    public class DigitalForecastData
    {
        private string _seq;
        private string _hour;
        private string _day;
        private string _temp;
        private string _tmx;
        private string _tmn;
        private string _sky;
        private string _pty;
        private string _wfKor;
        private string _wfEn;
        private string _pop;
        private string _r12;
        private string _s12;
        private string _ws;
        private string _wd;
        private string _wdKor;
        private string _wdEn;
        private string _reh;
        private string _rn1;
        private string _rn1Kor;       

        public string Seq
        {
            get { return _seq; }
            set { _seq = value; }
        }

        public string Hour
        {
            get { return _hour; }
            set { _hour = value; }
        }

        public string Day
        {
            get { return _day; }
            set { _day = value; }
        }

        /// <summary>
        /// Reads back rounded to one decimal, e.g. "23.46" gives "23.5"; null, non-numeric text, or
        /// any value at or beyond ±100 gives "-". float.Parse follows the current culture's number
        /// format.
        /// </summary>
        public string Temp
        {
            get
            {
                try
                {
                    float temp = float.Parse(_temp);
                    if(temp <= -100 || temp >=100)
                        return "-" ;

                    return Math.Round( temp, 1).ToString();
                }
                catch (Exception)
                {
                    return "-";
                }

            }
            set { _temp = value; }
        }

        public string Tmx
        {
            get { return _tmx; }
            set { _tmx = value; }
        }

        /// <summary>
        /// -999 is the fallback passed to ParseDouble, so a stored value that really is -999 also
        /// shows "-". This is read-only; set Tmx to change it.
        /// </summary>
        public string TmxEx
        {
            get {
                double result = StringUtils.ParseDouble(_tmx, -999);
                return (result == -999) ? "-" : result.ToString();
            }
            
        }

        public string Tmn
        {
            get { return _tmn; }
            set { _tmn = value; }
        }

        /// <summary>
        /// Same rule as TmxEx, applied to the raw Tmn text.
        /// </summary>
        public string TmnEx
        {
            get
            {
                double result = StringUtils.ParseDouble(_tmn, -999);
                return (result == -999) ? "-" : result.ToString();
            }
        }

        public string Sky
        {
            get { return _sky; }
            set { _sky = value; }
        }

        public string Pty
        {
            get { return _pty; }
            set { _pty = value; }
        }

        public string WfKor
        {
            get { return _wfKor; }
            set { _wfKor = value; }
        }

        public string WfEn
        {
            get { return _wfEn; }
            set { _wfEn = value; }
        }

        public string Pop
        {
            get { return _pop; }
            set { _pop = value; }
        }

        public string R12
        {
            get { return _r12; }
            set { _r12 = value; }
        }

        public string S12
        {
            get { return _s12; }
            set { _s12 = value; }
        }

        /// <summary>
        /// Rounded to a whole number with Math.Round's default to-even rule, so "3.6" gives "4" and
        /// "2.5" gives "2"; null or unparsable text gives "-".
        /// </summary>
        public string Ws
        {
            get
            {
                string ws;
                try
                {
                    float f = float.Parse(_ws);
                    ws = Math.Round(f).ToString();
                }
                catch (Exception)
                {
                    ws = "-";
                }
                return ws;
            }
            set
            {
                _ws = value;
            }
        }

        public string Wd
        {
            get { return _wd; }
            set { _wd = value; }
        }

        public string WdKor
        {
            get { return _wdKor; }
            set { _wdKor = value; }
        }

        public string WdEn
        {
            get { return _wdEn; }
            set { _wdEn = value; }
        }

        public string Reh
        {
            get { return _reh; }
            set { _reh = value; }
        }

        public string Rn1
        {
            get { return _rn1; }
            set { _rn1 = value; }
        }

        public string Rn1Kor
        {
            get { return _rn1Kor; }
            set { _rn1Kor = value; }
        }
    }
}
