/*
 * Reads cached weather XML files under a repository folder through one WeatherParser and keeps the
 * results in memory. It holds current warnings, warning notices, city weather, a digital forecast
 * per grid point and a week forecast per city. Grid-point forecasts sit in a Hashtable keyed "X_Y"
 * holding DongnaeInfo, and week forecasts sit in a Hashtable keyed by city. LoadAll refreshes
 * everything from the configured favorite areas, while the other Load methods refresh one part or
 * one point. Two static helpers turn compass letters into Korean direction names and turn sky and
 * precipitation numbers into a forecast code.
 */
using System;
using System.Collections.Generic;
using TelsaVo.UI;
using DalsaLia.Utils;
using System.Collections;
using DalsaLia.Weather;
using DalsaLia.Weather.Forecast;
using DalsaLia.Weather.Observe;
using DalsaLia.Weather.Warn;
using Microsoft.WindowsMobile.Samples.Location;

namespace TelsaVo
{
    class WeatherCache
    {
        /// <summary>
        /// Root folder to which every load appends a backslash-separated \Cache\... path.
        /// </summary>
        private string repositaryPath;

        private DfsPoint currentDfsPoint;

        private SystemConfig config;

        /// <summary>
        /// Keyed by grid point as "X_Y", so X 60 and Y 127 give "60_127"; each value is a
        /// DongnaeInfo.
        /// </summary>
        private Hashtable digitalForecastCache;

        /// <summary>
        /// Keyed by the City of each WeekForecastLocation, and each value is a WeekForecast holding
        /// only that one location.
        /// </summary>
        private Hashtable weekForecastCache;

        private CurrentWarn warn;

        private CurrentWarnNotify warnNotify;

        private CurrentWeather weather;

        private WeatherParser parser = new WeatherParser();

        public DfsPoint CurrentDfsPoint
        {
            get { return currentDfsPoint; }
            set { currentDfsPoint = value; }
        }

        public Hashtable DigitalForecastCache
        {
            get { return digitalForecastCache; }
            set { digitalForecastCache = value; }
        }

        public Hashtable WeekForecastCache
        {
            get { return weekForecastCache; }
            set { weekForecastCache = value; }
        }


        public CurrentWarn Warn
        {
            get { return warn; }
            set { warn = value; }
        }

        public CurrentWarnNotify WarnNotify
        {
            get { return warnNotify; }
            set { warnNotify = value; }
        }

        public CurrentWeather Weather
        {
            get { return weather; }
            set { weather = value; }
        }

        /// <summary>
        /// Both tables are created before LoadAll runs, since it clears and refills them. With load
        /// false, Warn, WarnNotify and Weather stay null until their own Load method runs. With
        /// load true, config must be non-null, since LoadAll reads its FavoriteList.
        /// </summary>
        public WeatherCache(bool load, SystemConfig config, string repositaryPath)
        {
            this.repositaryPath = repositaryPath;
            this.config = config;
            this.digitalForecastCache = new Hashtable();
            this.WeekForecastCache = new Hashtable();

            if (load)
            {
                this.LoadAll();
            }
        }

        /// <summary>
        /// All three files are parsed before the cache is touched, so a parse exception escapes and
        /// leaves any earlier entry for this point in place. Remove comes before Add because
        /// Hashtable.Add throws on an existing key. A null area does nothing.
        /// </summary>
        public void LoadMyDfsWeather(AreaCode area)
        {
            if (area != null)
            {
                DongnaeInfo data = new DongnaeInfo();
                data.OdamData = parser.ParseDigitalForecastFile(String.Concat(repositaryPath, @"\Cache\Forecast\dfs\odam_", area.X, "_", area.Y, ".xml"));
                data.DfsData = parser.ParseDigitalForecastFile(String.Concat(repositaryPath, @"\Cache\Forecast\dfs\dfs_", area.X, "_", area.Y, ".xml"));
                data.VsrtData = parser.ParseDigitalForecastFile(String.Concat(repositaryPath, @"\Cache\Forecast\dfs\vsdfs_", area.X, "_", area.Y, ".xml"));

                if (digitalForecastCache.Contains(area.X + "_" + area.Y))
                {
                    digitalForecastCache.Remove(area.X + "_" + area.Y);
                }
                digitalForecastCache.Add(area.X + "_" + area.Y, data);
            }
        }

        /// <summary>
        /// Follows the same steps as the AreaCode overload, taking its coordinates from a DfsPoint;
        /// a null point does nothing.
        /// </summary>
        public void LoadDfsWeather(DfsPoint currentPoint)
        {
            if (currentPoint != null)
            {
                DongnaeInfo data = new DongnaeInfo();
                data.OdamData = parser.ParseDigitalForecastFile(string.Concat(repositaryPath, @"\Cache\Forecast\dfs\odam_", currentPoint.X, "_", currentPoint.Y, ".xml"));
                data.DfsData = parser.ParseDigitalForecastFile(string.Concat(repositaryPath, @"\Cache\Forecast\dfs\dfs_", currentPoint.X, "_", currentPoint.Y, ".xml"));
                data.VsrtData = parser.ParseDigitalForecastFile(string.Concat(repositaryPath, @"\Cache\Forecast\dfs\vsdfs_", currentPoint.X, "_", currentPoint.Y, ".xml"));

                if (digitalForecastCache.Contains(currentPoint.X + "_" + currentPoint.Y))
                {
                    digitalForecastCache.Remove(currentPoint.X + "_" + currentPoint.Y);
                }
                digitalForecastCache.Add(currentPoint.X + "_" + currentPoint.Y, data);
            }

        }

        /// <summary>
        /// Follows the same steps for raw grid coordinates.
        /// </summary>
        public void LoadDfsWeather(int x, int y)
        {
            DongnaeInfo data = new DongnaeInfo();
            data.OdamData = parser.ParseDigitalForecastFile(string.Concat(repositaryPath, @"\Cache\Forecast\dfs\odam_", x, "_", y, ".xml"));
            data.DfsData = parser.ParseDigitalForecastFile(string.Concat(repositaryPath, @"\Cache\Forecast\dfs\dfs_", x, "_", y, ".xml"));
            data.VsrtData = parser.ParseDigitalForecastFile(string.Concat(repositaryPath, @"\Cache\Forecast\dfs\vsdfs_", x, "_", y, ".xml"));

            if (digitalForecastCache.Contains(x + "_" + y))
            {
                digitalForecastCache.Remove(x + "_" + y);
            }
            digitalForecastCache.Add(x + "_" + y, data);
        }

        /// <summary>
        /// Rebuilds the grid-point cache from scratch for all favorites, and favorites that share a
        /// grid point are parsed once. A WeatherParseException for one area is only written to the
        /// console, so that area gets no entry and the loop goes on. Any other exception stops the
        /// loop and leaves the cache partly filled.
        /// </summary>
        public void LoadMyDfsWeather()
        {
            digitalForecastCache.Clear();
            foreach (AreaCode code in config.FavoriteList)
            {
                try
                {
                    // A failed area adds no key, so a later favorite on the same point tries its
                    // files again.
                    if (digitalForecastCache.Contains(code.X + "_" + code.Y))
                    {
                        continue;
                    }

                    DongnaeInfo data = new DongnaeInfo();
                    
                    data.OdamData = parser.ParseDigitalForecastFile(String.Concat(repositaryPath, @"\Cache\Forecast\dfs\odam_", code.X, "_", code.Y, ".xml")); 
                    data.DfsData = parser.ParseDigitalForecastFile(String.Concat(repositaryPath, @"\Cache\Forecast\dfs\dfs_", code.X, "_", code.Y, ".xml")); 
                    data.VsrtData = parser.ParseDigitalForecastFile(String.Concat(repositaryPath, @"\Cache\Forecast\dfs\vsdfs_", code.X, "_", code.Y, ".xml"));
                    
                    digitalForecastCache.Add(code.X + "_" + code.Y, data);
                }
                catch (WeatherParseException e)
                {
                    Console.WriteLine(e.Message);
                }
            }
        }

        public void LoadWarning()
        {
             warn = parser.ParseCurrentWarnFile(repositaryPath + @"\Cache\Warn\wrn_web_now.xml");
        }

        public void LoadWarningNotify()
        {
            warnNotify = parser.ParseCurrentWarnNotifyFile(repositaryPath + @"\Cache\Warn\wrn_web_str.xml");
        }

        /// <summary>
        /// Takes the third '/' part of each favorite's WeekForecastCode as a city, so "A/B/C" gives
        /// "C"; a code with fewer than three parts throws IndexOutOfRangeException. The cache is
        /// cleared before the city list is built and parsed, so any failure leaves it empty.
        /// </summary>
        public void LoadWeekForecast()
        {
            string[] cityList = new string[config.FavoriteList.Count];
            int i = 0;
            weekForecastCache.Clear();
            foreach (AreaCode code in config.FavoriteList)
            {
                cityList[i++] = code.WeekForecastCode.Split('/')[2];
            }

            WeekForecast weekForecast = GetWeekForecast(cityList);

            // Splits the combined result into one WeekForecast per location, each copying the
            // shared Tm and Wf so it can be shown on its own.
            foreach (WeekForecastLocation loc in weekForecast.Location)
            {
                WeekForecast each = new WeekForecast();
                each.Tm = weekForecast.Tm;
                each.Wf = weekForecast.Wf;
                each.Location.Add(loc);
                // If the result lists a city twice, the first location is kept.
                if (!weekForecastCache.Contains(loc.City))
                {
                    weekForecastCache.Add(loc.City, each); // 캐쉬에 저장
                }
            }
        }

        public void LoadCityWeather()
        {
            // City weather needs both the map file and the now file in a single parse.
            weather = parser.ParseCurrentWeatherFile( repositaryPath + @"\Cache\Weather\sfc_web_map.xml", repositaryPath + @"\Cache\Weather\sfc_web_now.xml");
        }

        /// <summary>
        /// Warnings, notices and city weather are parsed first, so an exception there escapes
        /// before either cache is cleared and both keep their earlier contents. After that, both
        /// caches are cleared and rebuilt as in LoadMyDfsWeather, while the same loop also gathers
        /// the cities for the week forecast.
        /// </summary>
        public void LoadAll()
        {
            // 특보 파일 파싱
            this.warn = parser.ParseCurrentWarnFile(repositaryPath + @"\Cache\Warn\wrn_web_now.xml");

            // 특보파일 파싱
            this.warnNotify = parser.ParseCurrentWarnNotifyFile(repositaryPath + @"\Cache\Warn\wrn_web_str.xml");

            // 도시별 날씨 파일 파싱
            this.weather = parser.ParseCurrentWeatherFile(repositaryPath + @"\Cache\Weather\sfc_web_map.xml", repositaryPath + @"\Cache\Weather\sfc_web_now.xml");

            // Only areas whose grid point was read get a city, so when one fails, the trailing
            // slots stay null.
            string[] cityList = new string[config.FavoriteList.Count];
            int i = 0;
            this.digitalForecastCache.Clear();
            this.weekForecastCache.Clear();
            foreach (AreaCode code in this.config.FavoriteList)
            {
                try
                {
                    // An area on a grid point already read still gets its own week-forecast city.
                    if (digitalForecastCache.Contains(code.X + "_" + code.Y))
                    {
                        cityList[i++] = code.WeekForecastCode.Split('/')[2];
                        continue;
                    }

                    DongnaeInfo data = new DongnaeInfo();
                    // All three parses finish before Add, so a WeatherParseException in any of
                    // them skips both the cache entry and the city slot.
                    data.OdamData = parser.ParseDigitalForecastFile(repositaryPath + @"\Cache\Forecast\dfs\odam_" + code.X + "_" + code.Y + ".xml"); // ODAM 파일읽어서 파싱하기
                    data.DfsData = parser.ParseDigitalForecastFile(repositaryPath + @"\Cache\Forecast\dfs\dfs_" + code.X + "_" + code.Y + ".xml"); // dfs 파일읽어서 파싱하기
                    data.VsrtData = parser.ParseDigitalForecastFile(repositaryPath + @"\Cache\Forecast\dfs\vsdfs_" + code.X + "_" + code.Y + ".xml"); // vsdfs 파일읽어서 파싱하기
                    digitalForecastCache.Add(code.X + "_" + code.Y, data); // 캐쉬에 저장

                    cityList[i++] = code.WeekForecastCode.Split('/')[2];
                }
                catch (WeatherParseException e)
                {
                    Console.WriteLine(e.Message);
                }
            }

            // Other exceptions in the loop, such as a WeekForecastCode with fewer than three
            // parts, escape before this call and leave the week cache empty.
            WeekForecast weekForecast = GetWeekForecast(cityList);

            foreach (WeekForecastLocation loc in weekForecast.Location)
            {
                WeekForecast each = new WeekForecast();
                each.Tm = weekForecast.Tm;
                each.Wf = weekForecast.Wf;
                each.Location.Add(loc);
                if (!weekForecastCache.Contains(loc.City))
                {
                    weekForecastCache.Add(loc.City, each); // 캐쉬에 저장
                }
            }
        }

        /// <summary>
        /// Reads and filters weekall.xml on every call, and nothing is kept between calls.
        /// </summary>
        private WeekForecast GetWeekForecast(string[] cityList)
        {
            WeekForecast forecast = parser.FindWeekForecast(repositaryPath + @"\Cache\Forecast\week\weekall.xml", cityList);

            return forecast;
        }
        /// <summary>
        /// Null, or any length outside 1 to 3, gives "-". Otherwise each N, E, S and W is replaced
        /// by its Korean direction syllable one letter at a time, so "NE" gives "북동" and "SSW"
        /// gives "남남서"; any other character passes through unchanged.
        /// </summary>
        public static string GetWdEnToKor(string wd)
        {
            if (wd == null)
            {
                return "-";
            }

            if (wd.Length >= 1 && wd.Length <= 3)
            {
                wd = wd.Replace("N", "북");
                wd = wd.Replace("E", "동");
                wd = wd.Replace("S", "남");
                wd = wd.Replace("W", "서");

                return wd;
            }
            else
            {
                return "-";
            }
        }

        /// <summary>
        /// Both strings are parsed as integers, and a null or non-numeric input is caught and gives
        /// "DB00". With pty 0, a sky of 1 to 4 gives "DB0" plus the sky value, so sky 3 gives
        /// "DB03", and any other sky gives "DB00". Pty 1, 2 and 3 map to "DB08", "DB12" and "DB11",
        /// and any other pty gives "DB00".
        /// </summary>
        public static String GetDFSWfCode(String strSky, String strPty)
        {

            int sky, pty;

            string dfsWfCode;
            try
            {

                sky = Int32.Parse(strSky);
                pty = Int32.Parse(strPty);

                if (pty == 0) // 비,눈 없음
                {
                    if (sky >= 1 && sky <= 4)
                    {
                        dfsWfCode = "DB0" + sky.ToString();
                    }
                    else
                    {
                        dfsWfCode = "DB00";
                    }
                }
                else if (pty == 1)
                {
                    dfsWfCode = "DB08";
                }
                else if (pty == 2)
                {
                    dfsWfCode = "DB12";
                }
                else if (pty == 3)
                {
                    dfsWfCode = "DB11";
                }
                else
                {
                    dfsWfCode = "DB00";
                }
            }
            catch (Exception)
            {
                dfsWfCode = "DB00";
            }
            return dfsWfCode;
        }

    }
}
