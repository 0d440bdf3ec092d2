/*
 * Turns raw forecast fields into display strings. Compass letters become Korean, numeric sky and
 * precipitation codes or Korean forecast phrases become DB-prefixed icon codes, and 12-hour rain
 * or snow amounts become Korean range labels. All methods are static, and the only shared state is
 * expectString, which MakeIconCode reads by index. GetDFSWfCode and MakeIconCode share codes, so
 * DB08, DB11 and DB12 can come from either the numeric path or the text path.
 */
using System;
using DalsaLia.Weather.Forecast;

namespace DalsaLia.Utils
{
    public static class WeatherUtils
    {
        /// <summary>
        /// MakeIconCode refers to entries by position (0 천둥번개 to 15 박무), so reordering or inserting
        /// entries changes which icon each branch picks.
        /// </summary>
        public static string[] expectString = { "천둥번개", "소나기", "비", "눈", "구름", "맑음", "흐림", "흐려짐", "갬", "많음", "조금", "차차", "후", "안개", "황사", "박무" };

        /// <summary>
        /// Replaces each N, E, S and W with its Korean character, e.g. "NNE" becomes "북북동"; null,
        /// empty or over-three-character input gives "-".
        /// </summary>
        public static string GetWdEnToKor(string wd) {
            if(wd == null)
                return "-";

            if(wd.Length >=1 && wd.Length <=3) {
                wd = wd.Replace("N", "북");
                wd = wd.Replace("E", "동");
                wd = wd.Replace("S", "남");
                return wd.Replace("W", "서");
            }

            return "-";
        }

        public static string GetDFSWfCode(string strSky, string strPty)
        {
            int sky, pty;
            string wfCode;

            // A null or non-numeric argument throws inside the try and yields DB00.
            try
            {
                sky = int.Parse(strSky);
                pty = int.Parse(strPty);

                // With no precipitation, sky "3" gives "DB03", and any sky outside 1–4 gives DB00.
                if (pty == 0)
                {
                    if (sky >= 1 && sky <= 4)
                    {
                        wfCode = "DB0" + sky;
                    }
                    else
                    {
                        wfCode = "DB00";
                    }
                }
                else
                {
                    // Any non-zero precipitation type ignores the sky value completely.
                    switch (pty)
                    {
                        case 1:
                            wfCode = "DB08";
                            break;
                        case 2:
                            wfCode = "DB12";
                            break;
                        case 3:
                            wfCode = "DB11";
                            break;
                        default:
                            wfCode = "DB00";
                            break;
                    }
                }
            }
            catch (Exception)
            {
                wfCode = "DB00";
            }

            return wfCode;
        }

        /// <summary>
        /// Records where each keyword first occurs (-1 if absent) and walks a fixed priority chain,
        /// so the first matching branch wins; null or keyword-free text falls through to DB01.
        /// </summary>
        public static string MakeIconCode(string wf)
        {
            if (wf == null)
                wf = "";

            string im = "";
            int[] ie = new int[expectString.Length];

            for (int i = 0; i < expectString.Length; i++)
            {
                ie[i] = wf.IndexOf(expectString[i]);
            }

            if (ie[0] > -1)
            {
                im = "DB14";
            }
            else if (ie[1] > -1)
            {
                im = "DB07";
            }
            else if (ie[2] > -1)
            {
                if (ie[3] > -1)
                {
                    // With both rain and snow present, their order decides: in "눈 후 비" rain is at
                    // 4 and snow at 0, so 4 > 0 gives DB13, while "비 후 눈" gives DB12.
                    if (ie[2] > ie[3])
                        im = "DB13";
                    else
                        im = "DB12";
                }
                else if (ie[8] > -1)
                {
                    im = "DB10";
                }
                else if (ie[11] > -1)
                {
                    im = "DB09";
                }
                else
                {
                    im = "DB08";
                }
            }
            else if (ie[3] > -1)
            {
                if (ie[8] > -1)
                {
                    im = "DB19";
                }
                else if (ie[11] > -1)
                {
                    im = "DB18";
                }
                else
                {
                    im = "DB11";
                }

            }
            else if (((ie[11] > -1) || (ie[12] > -1)) && ((ie[4] > -1 || (ie[6] > -1) || (ie[7] > -1))))
            {
                // Needs 차차 or 후 together with 구름, 흐림 or 흐려짐; the next branch pairs the same words
                // with 맑음 or 갬.
                im = "DB06";
            }
            else if (((ie[11] > -1) || (ie[12] > -1)) && ((ie[5] > -1 || (ie[8] > -1))))
            {
                im = "DB05";
            }
            else if (ie[6] > -1)
            {
                im = "DB04";
            }
            else if (ie[4] > -1 && ie[9] > -1)
            {
                im = "DB03";
            }
            else if (ie[4] > -1 && ie[10] > -1)
            {
                im = "DB02";
            }
            else if (ie[13] > -1)
            {
                // The last three keywords are tested only after every earlier branch fails, so "구름
                // 안개" (no 많음 or 조금) gives DB15.
                im = "DB15";
            }
            else if (ie[14] > -1)
            {
                im = "DB16";
            }
            else if (ie[15] > -1)
            {
                im = "DB17";
            }
            else
            {
                im = "DB01";
            }

            return im;
        }

        public static string MakeR12Kor(string r12)
        {
            // Bands are half-open, so "4.9" lands in "1~4mm" and anything below 0.1, including 0,
            // shows "-".
            float pop = (float)StringUtils.ParseDouble(r12);

            if (pop < 0.1)
                return "-";
            else if (pop >= 0.1 && pop < 1)
                return "1mm미만";
            else if (pop >= 1 && pop < 5)
                return "1~4mm";
            else if (pop >= 5 && pop < 10)
                return "5~9mm";
            else if (pop >= 10 && pop < 25)
                return "10~24mm";
            else if (pop >= 25 && pop < 50)
                return "25~49mm";
            else
                return "50mm이상";
        }

        /// <summary>
        /// Same banding as MakeR12Kor in centimetres, with 20 or more as the top band.
        /// </summary>
        public static string MakeS12Kor(string s12)
        {
            float pop = (float)StringUtils.ParseDouble(s12);

            if (pop < 0.1)
                return "-";
            else if (pop >= 0.1 && pop < 1)
                return "1cm미만";
            else if (pop >= 1 && pop < 5)
                return "1~4cm";
            else if (pop >= 5 && pop < 10)
                return "5~9cm";
            else if (pop >= 10 && pop < 20)
                return "10~19cm";
            else
                return "20cm이상";
        }
    }
}
