/*
 * Parses numbers and forecast time strings without throwing: each method catches any exception and
 * returns 0, a caller default or default DateTime, so failures look like real zeros.
 */
using System;

namespace DalsaLia.Utils
{
    public static class StringUtils
    {
        public static int ParseInt(string num)
        {
            try {
                return int.Parse(num);
            } catch( Exception ) {
                return 0;
            }
        }

        public static double ParseDouble(string num)
        {
            try {
                return double.Parse(num);
            } catch (Exception) {
                return 0;
            }
        }

        public static double ParseDouble(string num, double defaultValue) {
            try {
                return double.Parse(num);
            } catch (Exception) {
                return defaultValue;
            }
        }

        /// <summary>
        /// 2012-06-20
        /// </summary>
        public static DateTime ParseWeekTmFc(string tmFc)
        {
            try {
                // Needs at least three dash-separated parts as year, month, day; fewer make
                // split[2] throw, which the catch turns into default DateTime.
                String[] split = tmFc.Split(new Char[] { '-' });
                DateTime dat = new DateTime(int.Parse(split[0]), int.Parse(split[1]), int.Parse(split[2]));
                return dat;
            } catch( Exception ) {
                return new DateTime();
            }
        }

        /// <summary>
        ///  상세 시간 예측 업데이트 시간을 파싱
        /// </summary>
        public static DateTime ParseTmfc(string tmFc) {
            // Accepts only 10 characters (year, month, day, hour) or 12 (plus minutes); any other
            // length or null returns default DateTime without parsing.
            if (tmFc == null || (tmFc.Length != 12 && tmFc.Length != 10)) {
                return new DateTime();
            }

            try {
                // Fixed offsets 0, 4, 6, 8 and 10 give a 4-2-2-2-2 split, and a 10-character value
                // gets minute 0.
                DateTime dat = new DateTime(int.Parse(tmFc.Substring(0, 4)), int.Parse(tmFc.Substring(4, 2)), int.Parse(tmFc.Substring(6, 2)), int.Parse(tmFc.Substring(8, 2)), tmFc.Length == 12 ? int.Parse(tmFc.Substring(10)) : 0, 0);
                return dat;
            } catch (Exception ) {
                return new DateTime();
            }
        }

    }
}
