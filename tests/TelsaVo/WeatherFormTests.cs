using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using DalsaLia.Weather.Forecast;
using DalsaLia.Weather.Warn;
using TelsaVo;
using TelsaVo.UI;
using Xunit;

namespace Tests.TelsaVo
{
    /// <summary>
    /// The jobs of the main window, driven on the UI thread against the weather server stand-in.
    /// </summary>
    public class WeatherFormTests
    {
        private static List<string> SavedCodes(App app)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(app.ConfigPath);
            List<string> codes = new List<string>();
            foreach (XmlNode node in doc.SelectNodes("/system/favorite/area/code"))
                codes.Add(node.InnerText);
            return codes;
        }

        private static bool Visible(object control)
        {
            return ((Control)control).Visible;
        }

        [Fact]
        public void Start_ShowsWeatherTabWithDefaultFavouriteWeather()
        {
            string start = DateTime.Now.AddMinutes(-1).ToString("yyyyMMddHHmm");
            App.Run(App.EmptyConfig, delegate(App app)
            {
                // The empty favourite list is seeded with the default area and saved.
                Assert.Equal(new[] { "1159067000" }, SavedCodes(app));
                Assert.Equal(ImageButtonStatus.CHECKED, ((ImageButton)app.Find("weatherButton")).ButtonStatus);
                object panel = App.Get(app.Form, "weatherPanel");
                Assert.True(Visible(panel));
                DongnaeInfo info = (DongnaeInfo)App.Get(panel, "selectedInfo");
                Assert.Equal("59", info.OdamData.X);
                Assert.Equal("125", info.OdamData.Y);
                Assert.True(string.CompareOrdinal(info.OdamData.Ts, start) >= 0, "odam_59_125.xml was not fetched");
                Assert.NotEmpty(info.DfsData.Data);
                Assert.NotEmpty(info.VsrtData.Data);
                Assert.NotNull(((CurrentWarnNotify)App.Get(app.Cache, "WarnNotify")).Now);
                Assert.Empty(app.Messages);
            });
        }

        [Fact]
        public void WarningForecastAndConfigTabs_OpenWithServerData()
        {
            DateTime start = DateTime.Now.AddSeconds(-2);
            App.Run(App.EmptyConfig, delegate(App app)
            {
                app.Tab("warnButton");
                Assert.True(Visible(App.Get(app.Form, "warningPanel")));
                CurrentWarn warn = (CurrentWarn)App.Get(app.Cache, "Warn");
                Assert.True(new DateTime(warn.Ts) >= start, "wrn_web_now.xml was not fetched");
                Assert.Equal("기상청", warn.Stn);
                Assert.StartsWith("WRN_", warn.MetImg);
                Assert.True(File.GetLastWriteTime(Path.Combine(app.AppPath, "Repositary/Cache/Warn/warn.png")) >= start);

                app.Tab("forecastButton");
                object forecast = App.Get(app.Form, "forecastPanel");
                Assert.True(Visible(forecast));
                Assert.NotEmpty(((DongnaeInfo)App.Get(forecast, "selectedInfo")).DfsData.Data);
                WeekForecast week = (WeekForecast)App.Get(forecast, "selectedWeek");
                Assert.Equal("서울", Assert.Single(week.Location).CityName);
                Assert.Equal(5, week.Location[0].Data.Count);

                app.Tab("configButton");
                Assert.True(Visible(app.Find("viewPanel")));
                Assert.Equal(" 서울 동작구 신대방1동", app.Find("areaLabel1").Text);
                Assert.True(Visible(app.Find("removeButton1")));
                Assert.False(Visible(app.Find("removeButton2")));
                Assert.Equal("ON", app.Find("notifyButton").Text);
                Assert.Empty(app.Messages);
            });
        }

        /// <summary>
        /// An area on the default favourite's grid point shares its cache files, which must stay;
        /// the removal is saved either way.
        /// </summary>
        [Theory]
        [InlineData("신대방2동", "1159068000", "59_125", true)]
        [InlineData("사직동", "1111053000", "60_127", false)]
        public void AddAndRemoveArea_ChangesSystemConfig(string dong, string code, string grid, bool shared)
        {
            App.Run(App.EmptyConfig, delegate(App app)
            {
                app.Form.GotoAddLocation();
                app.Pump();
                app.Find("searchTextBox").Text = dong;
                app.Click("searchButton");
                ((ListBox)app.Find("resultListBox")).SelectedIndex = 0;
                app.Click("addButton");

                Assert.Equal(new[] { "1159067000", code }, SavedCodes(app));
                AreaCode area = app.Form.Config.FavoriteList[1];
                Assert.Equal("108", area.StnId);
                Assert.Equal("109/11B00000/11B10101", area.WeekForecastCode);
                Assert.True(Visible(app.Find("removeButton2")));
                // The files the weather tab fetches when the new area's tab is chosen.
                app.Form.FetchAndLoadMyDfsWeather(area.X, area.Y);
                string dfs = Path.Combine(app.AppPath, "Repositary/Cache/Forecast/dfs/dfs_" + grid + ".xml");
                Assert.True(File.Exists(dfs));

                app.Click("removeButton2");
                Assert.Equal(new[] { "1159067000" }, SavedCodes(app));
                Assert.Equal(shared, File.Exists(dfs));
                Assert.False(Visible(app.Find("removeButton2")));
                Assert.Empty(app.Messages);
            });
        }
    }
}
