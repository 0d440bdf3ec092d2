/*
 * Holds one location record: a code, three name strings, an integer X/Y pair and a
 * longitude/latitude in decimal degrees. The string constructor converts its text fields. Any
 * field that fails to convert keeps its zero default instead of stopping construction.
 */
using System;

namespace TelsaVo
{
    public class DfsPoint
    {
        private string code, sd, gg, dong;
        private int x, y;
        private double lon, lat;

        /// <summary>
        /// Empty record: the strings are empty rather than null, and all numbers are zero.
        /// </summary>
        public DfsPoint()
        {
            this.code = "";
            this.sd = "";
            this.gg = "";
            this.dong = "";
            this.x = 0;
            this.y = 0;
            this.lon = 0;
            this.lat = 0;
        }

        public DfsPoint(string code, string sido, string gugun, string dong,
            string x, string y, string lon360, string lat360, string lon, string lat)
        {
            this.code = code;
            this.sd = sido;
            this.gg = gugun;
            this.dong = dong;
            // A missing or non-numeric x or y leaves that field at 0.
            try { this.x = int.Parse(x); }
            catch (Exception e) { }
            try { this.y = int.Parse(y); }
            catch (Exception e) { }
            // Lon and Lat come from the lon360 and lat360 arguments, and text that cannot be read
            // yields 0.0.
            try { this.lon = parseDegree(lon360); }
            catch (Exception e) { }
            try { this.lat = parseDegree(lat360); }
            catch (Exception e) { }
        }
        /// <summary>
        /// Converts "deg,min,sec" text to decimal degrees as deg + (min + sec/60)/60; for example
        /// "127,30,36" gives 36/60 = 0.6, then (0.6 + 30)/60 = 0.51, then 127.51. Null input, a
        /// field count other than three, or any field that cannot be parsed returns 0.0.
        /// </summary>
        private double parseDegree(String deg)
        {
            if (deg == null) return 0.0;
            String[] dms = deg.Split(',');
            if (dms.Length != 3) return 0.0;
            try
            {
                double d = double.Parse(dms[2]) / 60;
                d = (d + double.Parse(dms[1])) / 60;
                d += double.Parse(dms[0]);
                return d;
            }
            catch (Exception e)
            {
                return 0.0;
            }
        }
        
        public string Code
        {
            get { return code; }
            set { code = value; }
        }

        public string Sido
        {
            get { return sd; }
            set { sd = value; }
        }

        public string Gugun
        {
            get { return gg; }
            set { gg = value; }
        }

        public string Dong
        {
            get { return dong; }
            set { dong = value; }
        }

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

        public double Lon
        {
            get { return lon; }
            set { lon = value; }
        }

        public double Lat
        {
            get { return lat; }
            set { lat = value; }
        }
    }
}
