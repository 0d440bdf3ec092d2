/*
 * xUnit tests run WeatherParser over XML fixtures in data/dalsalia under the test binaries' folder
 * and check the parsed objects field by field. The warn, notify and current-weather results carry
 * Ts as the source file's last write time in ticks. Those tests therefore read the time back with
 * File.GetLastWriteTime at run time instead of using a constant, which keeps them valid after the
 * merge test rewrites the write times of sfc_map.xml and sfc_now.xml. The last theory feeds
 * bad.xml to each entry point and requires a WeatherParseException whose innermost cause is an
 * XmlException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using DalsaLia.Weather;
using DalsaLia.Weather.Forecast;
using DalsaLia.Weather.Observe;
using DalsaLia.Weather.Warn;
using Xunit;

namespace Tests.DalsaLia
{
    public class WeatherParserTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so each test gets its own
        /// parser.
        /// </summary>
        private readonly WeatherParser parser = new WeatherParser();

        private static string Data(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "dalsalia", name);
        }

        /// <summary>
        /// Turns an ordered sequence into one comma-joined string so order is checked in a single
        /// assertion: seq values 0, 1, 2 give "0,1,2".
        /// </summary>
        private static string Join(IEnumerable<string> items)
        {
            return string.Join(",", new List<string>(items).ToArray());
        }

        [Fact]
        public void ParseCurrentWarnFile_ReadsSectionsInAnyOrder()
        {
            CurrentWarn warn = parser.ParseCurrentWarnFile(Data("warn.xml"));
            Assert.Equal("201206201400", warn.Tm);
            Assert.Equal("기상청", warn.Stn);
            Assert.Equal("201206201000", warn.MetTmFc);
            Assert.Equal("201206201100", warn.MetTmEf);
            Assert.Equal("o 호우주의보 : 서울", warn.MetStr);
            // The other-warnings field comes back as an empty string here, not null.
            Assert.Equal("", warn.MetOther);
            Assert.Equal("pwn.png", warn.PwnImg);
            Assert.Equal("o 예비특보 없음", warn.InfStr);
            Assert.Equal(File.GetLastWriteTime(Data("warn.xml")).Ticks, warn.Ts);
        }

        [Fact]
        public void ParseCurrentWarnNotifyFile_BuildsTitleListFromStr()
        {
            CurrentWarnNotify notify = parser.ParseCurrentWarnNotifyFile(Data("notify.xml"));
            Assert.Equal("1", notify.Now);
            Assert.Equal("wrn.png", notify.Img);
            // Titles keep their surrounding spaces, so splitting the str text does not trim.
            Assert.Equal(new[] { " 호우주의보 ", " 강풍주의보 " }, notify.TitleList);
            Assert.Equal(File.GetLastWriteTime(Data("notify.xml")).Ticks, notify.Ts);
        }

        [Fact]
        public void ParseCurrentWeatherFile_SfcNowTakesNamesFromAttributes()
        {
            CurrentWeather current = parser.ParseCurrentWeatherFile(Data("sfc_now.xml"));
            Assert.Equal("2012062014", current.Tm);
            Assert.Equal(2, current.Stations.Count);
            // Here names come from attributes, and GetStation finds each of the two stations by
            // id.
            StationWeather sw = current.GetStation("108");
            Assert.Equal("서울", sw.StnName);
            Assert.Equal("NW", sw.Wd);
            Assert.Equal("55", sw.Hm);
            Assert.Equal("60", current.GetStation("119").Hm);
            Assert.Equal(File.GetLastWriteTime(Data("sfc_now.xml")).Ticks, current.Ts);
        }

        [Fact]
        public void ParseCurrentWeatherString_OtherRootTakesNameFromText()
        {
            // Under any other root the station element's text is its name, and its stn_ko
            // attribute is not used.
            CurrentWeather current = parser.ParseCurrentWeatherString(
                "<sfc_map><obs year='2012' month='06' day='20' hour='15'><stn stn_id='108' stn_ko='x' ta='27.5'>서울</stn></obs></sfc_map>");
            Assert.Equal("서울", current.GetStation("108").StnName);
            Assert.Equal("27.5", current.GetStation("108").Ta);
        }

        [Fact]
        public void ParseCurrentWeatherFile_MergeKeepsMapStationsAndCopiesNowFields()
        {
            // Fixed write times make the merged Ts predictable; it must equal the 16:00 given to
            // sfc_now.xml.
            File.SetLastWriteTime(Data("sfc_map.xml"), new DateTime(2012, 6, 20, 15, 0, 0));
            File.SetLastWriteTime(Data("sfc_now.xml"), new DateTime(2012, 6, 20, 16, 0, 0));
            CurrentWeather current = parser.ParseCurrentWeatherFile(Data("sfc_map.xml"), Data("sfc_now.xml"));
            Assert.Equal("2012062015", current.Tm);
            // Station 119, present in sfc_now.xml, is not added, and Tm is 2012062015 rather than
            // the 2012062014 read from sfc_now.xml alone.
            Assert.Null(current.GetStation("119"));
            StationWeather seoul = current.GetStation("108");
            Assert.Equal("03", seoul.Icon);
            Assert.Equal("27.5", seoul.Ta);
            Assert.Equal("서울", seoul.StnName);
            Assert.Equal("2.1", seoul.Ws);
            // Wh comes back as an empty string, not null.
            Assert.Equal("", seoul.Wh);
            // Station 112 is kept with its own name and wind direction.
            Assert.Equal("인천", current.GetStation("112").StnName);
            Assert.Equal("S", current.GetStation("112").Wd);
            Assert.Equal(new DateTime(2012, 6, 20, 16, 0, 0).Ticks, current.Ts);
        }

        [Fact]
        public void ParseDigitalForecastFile_ReadsInfoAndEntriesInOrder()
        {
            DigitalForecast forecast = parser.ParseDigitalForecastFile(Data("dfs.xml"));
            Assert.Equal("201206201400", forecast.Tm);
            Assert.Equal("3", forecast.Ts);
            Assert.Equal("60", forecast.X);
            Assert.Equal("127", forecast.Y);
            Assert.Equal("0,1,2", Join(forecast.Data.ConvertAll(d => d.Seq)));
            // The third entry belongs to day 1, so the day grouping in the next test puts it alone
            // under day 1.
            DigitalForecastData data = forecast.Data[2];
            Assert.Equal("3", data.Hour);
            Assert.Equal("1", data.Day);
            Assert.Equal("29.0", data.Tmx);
            Assert.Equal("1", data.Pty);
            Assert.Equal("비", data.WfKor);
            Assert.Equal("5.0", data.R12);
            // Wind direction and weather text come back already in Korean.
            Assert.Equal("서", data.WdKor);
        }

        [Fact]
        public void DigitalForecast_GroupsByDayAsForecastPanelReadsIt()
        {
            DigitalForecast forecast = parser.ParseDigitalForecastFile(Data("dfs.xml"));
            // GetDayData compares day.ToString() with each Day string, so day 0 gathers seq 0 and
            // 1. Day 2 has no entries, so it gives an empty list and GetDailyFirstData(2) gives
            // null.
            Assert.Equal("0,1", Join(forecast.GetDayData(0).ConvertAll(d => d.Seq)));
            Assert.Equal("2", Join(forecast.GetDayData(1).ConvertAll(d => d.Seq)));
            Assert.Empty(forecast.GetDayData(2));
            Assert.Equal("0", forecast.GetDailyFirstData(0).Seq);
            Assert.Equal("2", forecast.GetDailyFirstData(1).Seq);
            Assert.Null(forecast.GetDailyFirstData(2));
        }

        [Fact]
        public void FindWeekForecast_ReadsHeaderAndLocation()
        {
            // One listed city gives exactly one location, with its province code and name and two
            // dated entries.
            WeekForecast forecast = parser.FindWeekForecast(Data("week.xml"), new[] { "11B10101" });
            Assert.Equal("201206200600", forecast.Tm);
            Assert.Equal("구름많음", forecast.Wf);
            WeekForecastLocation location = Assert.Single(forecast.Location);
            Assert.Equal("11B10101", location.City);
            Assert.Equal("서울", location.CityName);
            Assert.Equal("11B00000", location.Province);
            Assert.Equal("서울ㆍ인천ㆍ경기도", location.ProvinceName);
            Assert.Equal(2, location.Data.Count);
            WeekForecastData data = location.Data[0];
            Assert.Equal("3", data.NumEf);
            Assert.Equal("2012-06-23", data.TmEf);
            Assert.Equal("구름많고 비", data.Wf);
            Assert.Equal("20", data.Tmn);
            Assert.Equal("28", data.Tmx);
            Assert.Equal("보통", data.Reliability);
        }

        [Theory]
        [InlineData(new string[] { }, "11B10101,11B20201,a'b,a'b\"c")]
        [InlineData(new[] { "11B20201", "11B10101" }, "11B10101,11B20201")]
        [InlineData(new[] { "a'b" }, "a'b")]
        [InlineData(new[] { "a'b\"c" }, "a'b\"c")]
        public void FindWeekForecast_SelectsListedCities(string[] cityList, string expected)
        {
            WeekForecast forecast = parser.FindWeekForecast(Data("week.xml"), cityList);
            Assert.Equal(expected, Join(forecast.Location.ConvertAll(l => l.City)));
        }

        [Theory]
        [InlineData("11B00000", "11B10101", "서울:2")]
        [InlineData("11D00000", "11B10101", "")]
        [InlineData("11D00000", "a'b\"c", "나:0")]
        public void FindWeekForecast_ByStationMatchesProvinceAndCity(string wide, string city, string expected)
        {
            WeekForecast forecast = parser.FindWeekForecast(Data("week.xml"), "108", wide, city);
            Assert.Equal(expected, Join(forecast.Location.ConvertAll(l => l.CityName + ":" + l.Data.Count)));
            foreach (WeekForecastLocation location in forecast.Location)
            {
                Assert.Equal(wide, location.Province);
                Assert.Equal(city, location.City);
            }
        }

        [Theory]
        [InlineData("warn")]
        [InlineData("warnFile")]
        [InlineData("notify")]
        [InlineData("notifyFile")]
        [InlineData("weather")]
        [InlineData("weatherFile")]
        [InlineData("weatherPair")]
        [InlineData("dfs")]
        [InlineData("dfsFile")]
        [InlineData("week")]
        [InlineData("weekStation")]
        public void MalformedXml_ThrowsWeatherParseExceptionWithCause(string entry)
        {
            string bad = File.ReadAllText(Data("bad.xml"));
            // Each row runs exactly one entry point, looked up by name, inside Assert.Throws.
            Dictionary<string, Action> calls = new Dictionary<string, Action>();
            calls["warn"] = () => parser.ParseCurrentWarnString(bad);
            calls["warnFile"] = () => parser.ParseCurrentWarnFile(Data("bad.xml"));
            calls["notify"] = () => parser.ParseCurrentWarnNotifyString(bad);
            calls["notifyFile"] = () => parser.ParseCurrentWarnNotifyFile(Data("bad.xml"));
            calls["weather"] = () => parser.ParseCurrentWeatherString(bad);
            calls["weatherFile"] = () => parser.ParseCurrentWeatherFile(Data("bad.xml"));
            // A valid map file paired with a bad current file must fail as well.
            calls["weatherPair"] = () => parser.ParseCurrentWeatherFile(Data("sfc_map.xml"), Data("bad.xml"));
            calls["dfs"] = () => parser.ParseDigitalForecastString(bad);
            calls["dfsFile"] = () => parser.ParseDigitalForecastFile(Data("bad.xml"));
            calls["week"] = () => parser.FindWeekForecast(Data("bad.xml"), new string[] { });
            calls["weekStation"] = () => parser.FindWeekForecast(Data("bad.xml"), "108", "11B00000", "11B10101");

            Exception e = Assert.Throws<WeatherParseException>(calls[entry]);
            Assert.NotNull(e.InnerException);
            // The cause may be wrapped more than once; only the innermost exception has to be an
            // XmlException.
            while (e.InnerException != null)
            {
                e = e.InnerException;
            }
            Assert.IsType<XmlException>(e);
        }
    }
}
