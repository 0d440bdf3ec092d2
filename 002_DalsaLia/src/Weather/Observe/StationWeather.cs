/*
 * Holds one station's observed values as strings, exposed through plain get/set properties, with
 * no parsing or validation. The constructor sets every field to an empty string so a new instance
 * reports "" rather than null; only SdDay keeps that guarantee in its getter, while the other
 * properties return null if null is later assigned.
 */
namespace DalsaLia.Weather.Observe
{
    public class StationWeather
    {
        /// <summary>
        /// Used as the Hashtable key by CurrentWeather.AddStation and GetStation.
        /// </summary>
        private string  _stnId;
        private string  _stnName;
        private string  _stnNameEn;
        private string  _icon;
        private string  _desc;
        private string  _ta;
        private string  _rnHr1;
        private string  _sdDay;
        private string  _ww;
        private string  _wwKo;
        private string  _vs;
        private string  _caTot;
        private string  _wd;
        private string  _ws;
        private string _hm;
        private string _rnDay;
        private string _ps;
        private string _wh;

        /// <summary>
        /// Setting StnId after the station is added to a CurrentWeather does not rekey its
        /// Hashtable entry, so GetStation must still use the old id.
        /// </summary>
        public string StnId {
            get { return _stnId; }
            set { _stnId = value; }
        }

        public string StnName {
            get { return _stnName; }
            set { _stnName = value; }
        }

        public string StnNameEn {
            get { return _stnNameEn; }
            set { _stnNameEn = value; }
        }

        public string Icon {
            get { return _icon; }
            set { _icon = value; }
        }

        public string Desc {
            get { return _desc; }
            set { _desc = value; }
        }

        public string Ta {
            get { return _ta; }
            set { _ta = value; }
        }

        public string RnHr1 {
            get { return _rnHr1; }
            set { _rnHr1 = value; }
        }

        public string SdDay {
            get {
                if(_sdDay != null)
                    return _sdDay;
                else
                    return "";
            }
            // The setter stores null as given; only the getter substitutes "", so the field itself
            // may hold null.
            set { _sdDay = value; }
        }

        public string Ww {
            get { return _ww; }
            set { _ww = value; }
        }

        public string WwKo {
            get { return _wwKo; }
            set { _wwKo = value; }
        }

        public string Vs {
            get { return _vs; }
            set { _vs = value; }
        }

        public string CaTot {
            get { return _caTot; }
            set { _caTot = value; }
        }

        public string Wd {
            get { return _wd; }
            set { _wd = value; }
        }

        public string Ws {
            get { return _ws; }
            set { _ws = value; }
        }

        public string Hm {
            get { return _hm; }
            set { _hm = value; }
        }

        public string RnDay {
            get { return _rnDay; }
            set { _rnDay = value; }
        }

        public string Ps {
            get { return _ps; }
            set { _ps = value; }
        }

        public string Wh {
            get { return _wh; }
            set { _wh = value; }
        }

        /// <summary>
        /// Values stay as text here; a caller converting the default "" with
        /// StringUtils.ParseDouble gets 0, since double.Parse throws on an empty string.
        /// </summary>
        public StationWeather()
        {
            _stnId = "";
            _stnName = "";
            _stnNameEn = "";
            _icon = "";
            _desc = "";
            _ta = "";
            _rnHr1 = "";
            _sdDay = "";
            _ww = "";
            _wwKo = "";
            _vs = "";
            _caTot = "";
            _wd = "";
            _ws = "";
            _hm = "";
            _rnDay = "";
            _ps = "";
            _wh = "";
        }
    }
}
