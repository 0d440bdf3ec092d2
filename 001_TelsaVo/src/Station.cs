/*
 * A station's id and name. StationList fills both from one tab-separated line and finds stations
 * by comparing StnId.
 */
namespace TelsaVo
{
    /// <summary>
    /// One observing station of stn_list.txt.
    /// </summary>
    public class Station
    {
        private string stnId;
        private string stnName;

        public string StnId
        {
            get { return stnId; }
            set { stnId = value; }
        }

        public string StnName
        {
            get { return stnName; }
            set { stnName = value; }
        }
    }
}
