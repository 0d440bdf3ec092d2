/*
 * Checks the data rules of the program without opening a window. These cover the station list and
 * the grid point list loaded from files next to the tests, the prefix search of the neighbourhood
 * mapping, a load, save and load round trip of the system configuration, and the loading of cached
 * weather files. Types that are not public are created with Activator from the program's assembly
 * and driven through App.Get and App.Call. Test data comes from the output folder and from
 * data/telsavo under it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using DalsaLia.Weather.Forecast;
using DalsaLia.Weather.Observe;
using DalsaLia.Weather.Warn;
using TelsaVo;
using Xunit;

namespace Tests.TelsaVo
{
    /// <summary>
    /// The lists, the configuration and the cache the jobs of the program rest on.
    /// </summary>
    public class RulesTests
    {
        private static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;

        private static string Data(string name)
        {
            return Path.Combine(Bin, "data", "telsavo", name);
        }

        private static object Internal(string type, params object[] args)
        {
            // "TelsaVo." plus the type name is looked up in WeatherForm's assembly; an unknown
            // name makes GetType return null, and CreateInstance then throws. The args select the
            // constructor.
            return Activator.CreateInstance(typeof(WeatherForm).Assembly.GetType("TelsaVo." + type), args);
        }

        [Fact]
        public void StationList_FindsEveryStationOfTheCityTree()
        {
            StationList list = new StationList();
            list.Load(Path.Combine(Bin, "stn_list.txt"), Encoding.ASCII);
            XmlDocument tree = new XmlDocument();
            tree.Load(Path.Combine(Bin, "sfc_station_tree.xml"));
            // Every stnId attribute on a city element anywhere in the tree. The count check
            // therefore needs exactly one station for each such attribute.
            XmlNodeList cities = tree.SelectNodes("//city/@stnId");

            Assert.Equal(cities.Count, list.Stations.Count);
            foreach (XmlNode id in cities)
                Assert.Equal(id.Value, list.FindStation(id.Value).StnId);
            Assert.Equal("Jeju", list.FindStation("184").StnName);
            // An id the list lacks gives null rather than an exception.
            Assert.Null(list.FindStation("999"));
        }

        [Fact]
        public void DfsPointList_ReadsGridAndDegreesOfEveryLine()
        {
            DfsPointList list = new DfsPointList();
            list.Load(Path.Combine(Bin, "dong_list.txt"));
            // The file is read a second time, line by line, so the expected values do not come
            // from the parser under test.
            string[] lines = File.ReadAllLines(Path.Combine(Bin, "dong_list.txt"), Encoding.UTF8);

            Assert.Equal(lines.Length, list.Points.Count);
            for (int i = 0; i < lines.Length; i++)
            {
                // Columns 0 to 5 are code, sido, gugun, dong and grid x and y; columns 8 and 9
                // hold the decimal longitude and latitude. Columns 6 and 7 are not checked here.
                string[] f = lines[i].Split('\t');
                DfsPoint p = list.Points[i];
                Assert.Equal(new[] { f[0], f[1], f[2], f[3], f[4], f[5] },
                    new[] { p.Code, p.Sido, p.Gugun, p.Dong, p.X.ToString(), p.Y.ToString() });
                // The degrees, minutes and seconds columns agree with the decimal ones.
                Assert.InRange(p.Lon - double.Parse(f[8]), -1e-4, 1e-4);
                Assert.InRange(p.Lat - double.Parse(f[9]), -1e-4, 1e-4);
            }
        }

        /// <summary>
        /// Taken together, the cases show that mapping entries are tried in file order and the
        /// first prefix that the code starts with wins. So "1111053000" and "1174099999" both give
        /// seoul. The short "42111" matches nothing although "4211058000" gives chuncheon: the code
        /// must contain the whole prefix, not the other way round.
        /// </summary>
        [Theory]
        [InlineData("1150012345", "exact")]
        [InlineData("1111053000", "seoul")]
        [InlineData("1174099999", "seoul")]
        [InlineData("1175000000", "overlap")]
        [InlineData("1180100000", null)]
        [InlineData("4211058000", "chuncheon")]
        [InlineData("42111", null)]
        public void DongMappingList_SearchMapping_TakesFirstPrefixMatch(string code, string name)
        {
            object list = Internal("DongMappingList");
            // Call picks the method by name and argument count, so this relies on Load having one
            // parameter.
            App.Call(list, "Load", Data("dong_mapping.xml"));
            DongMapping mapping = (DongMapping)App.Call(list, "SearchMapping", code);

            Assert.Equal(name, mapping == null ? null : mapping.Name);
        }

        [Theory]
        [InlineData("<warning><notify>OFF</notify></warning>", NotifyFlag.OFF)]
        [InlineData("<warning><notify>yes</notify></warning>", NotifyFlag.ON)]
        [InlineData("", NotifyFlag.ON)]
        public void SystemConfig_LoadSaveLoad_KeepsFavouritesAndNotify(string warning, NotifyFlag notify)
        {
            // SaveConfig takes no path, so the second Load reads the same temp file that the first
            // Load read.
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "<system><favorite>"
                + "<area><x>60</x><y>127</y><code>1111053000</code><sido>서울특별시</sido><gugun>종로구</gugun><dong>사직동</dong>"
                + "<address>서울 종로구 사직동</address><stnId>108</stnId><stnName>서울</stnName><weekForecastCode>109/11B00000/11B10101</weekForecastCode></area>"
                + "<area><x>97</x><y>74</y><code>2611051000</code><sido>부산광역시</sido><gugun>중구</gugun><dong>중앙동</dong>"
                + "<address>부산 중구 중앙동</address><stnId>159</stnId><weekForecastCode>159/11H20000/11H20201</weekForecastCode></area>"
                + "</favorite>" + warning + "</system>");
            SystemConfig first = new SystemConfig();
            first.Load(path);
            // Empty and missing values are saved as empty elements, which load as empty text.
            first.FavoriteList[1].Address = "";
            first.FavoriteList[1].StnId = null;
            first.SaveConfig();
            SystemConfig config = new SystemConfig();
            config.Load(path);
            File.Delete(path);

            Assert.Equal(notify, config.WarningNotify);
            Assert.Equal(2, config.FavoriteList.Count);
            AreaCode a = config.FavoriteList[0];
            // Compared as an object array, so 60 and 127 match only if X and Y are boxed ints.
            Assert.Equal(new object[] { 60, 127, "1111053000", "서울특별시", "종로구", "사직동", "서울 종로구 사직동", "108", "109/11B00000/11B10101" },
                new object[] { a.X, a.Y, a.Code, a.Sido, a.Gugun, a.Dong, a.Address, a.StnId, a.WeekForecastCode });
            // StnId was set to null before saving, yet it comes back as empty text, just like
            // Address.
            Assert.Equal(new[] { "", "", "159/11H20000/11H20201" },
                new[] { config.FavoriteList[1].Address, config.FavoriteList[1].StnId, config.FavoriteList[1].WeekForecastCode });
        }

        [Fact]
        public void WeatherCache_LoadAll_SkipsFavouriteWithoutCacheFiles()
        {
            SystemConfig config = new SystemConfig();
            // Only the second favourite has cache files under data/telsavo/Repositary, so the
            // first must be skipped without an error.
            config.FavoriteList.Add(new AreaCode { X = 60, Y = 127, WeekForecastCode = "109/11B00000/11B20201" });
            config.FavoriteList.Add(new AreaCode { X = 59, Y = 125, WeekForecastCode = "109/11B00000/11B10101" });
            object cache = Internal("WeatherCache", false, config, Data("Repositary"));
            App.Call(cache, "LoadAll");

            Hashtable dfs = (Hashtable)App.Get(cache, "DigitalForecastCache");
            // Forecast keys are the grid as X_Y; for the second favourite, X 59 and Y 125 give
            // "59_125".
            Assert.Equal(new object[] { "59_125" }, new ArrayList(dfs.Keys).ToArray());
            DongnaeInfo info = (DongnaeInfo)dfs["59_125"];
            Assert.Equal(new[] { "21.5", "22.5", "23.5" },
                new[] { info.OdamData.Data[0].Temp, info.DfsData.Data[0].Temp, info.VsrtData.Data[0].Temp });
            Hashtable week = (Hashtable)App.Get(cache, "WeekForecastCache");
            // Week keys are the last part of WeekForecastCode: "109/11B00000/11B10101" gives
            // "11B10101". The first favourite's "11B20201" has no file and is absent.
            Assert.Equal(new object[] { "11B10101" }, new ArrayList(week.Keys).ToArray());
            Assert.Equal("서울", ((WeekForecast)week["11B10101"]).Location[0].CityName);
            // Warnings, notification and current weather load even though they belong to no
            // favourite.
            Assert.Equal("o 호우주의보 : 서울", ((CurrentWarn)App.Get(cache, "Warn")).MetStr);
            Assert.Equal("1", ((CurrentWarnNotify)App.Get(cache, "WarnNotify")).Now);
            StationWeather seoul = ((CurrentWeather)App.Get(cache, "Weather")).GetStation("108");
            Assert.Equal(new[] { "27.5", "55" }, new[] { seoul.Ta, seoul.Hm });
        }
    }
}
