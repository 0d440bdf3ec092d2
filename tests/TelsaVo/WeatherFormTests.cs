/*
 * Drives the main window from start to finish. Each test starts an App from a config string,
 * switches tabs and clicks buttons through reflection. It then checks what was saved to
 * SystemConfig.xml, what appeared in the Repositary cache folder and what the panels keep in
 * private fields. Config and Area build the config XML, CacheForecast puts cached forecast files
 * in place or removes them before the window starts, and Saved and SavedCodes read back the file
 * the form writes. Most tests end by asserting that no message box appeared; the tests that expect
 * one look for its text in app.Messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using DalsaLia.Weather.Forecast;
using DalsaLia.Weather.Observe;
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
        /// <summary>
        /// Reads the file from disk each time, so the checks see what the form saved rather than
        /// what it holds in memory.
        /// </summary>
        private static XmlDocument Saved(App app)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(app.ConfigPath);
            return doc;
        }

        private static List<string> SavedCodes(App app)
        {
            List<string> codes = new List<string>();
            foreach (XmlNode node in Saved(app).SelectNodes("/system/favorite/area/code"))
                codes.Add(node.InnerText);
            return codes;
        }

        private static bool Visible(object control)
        {
            return ((Control)control).Visible;
        }

        /// <summary>
        /// Every area gets station 108 and the week code prefix "109/11B00000/". The week argument
        /// sets the last part, which the cache uses as the week forecast key.
        /// </summary>
        private static string Area(int x, int y, string code, string gugun, string dong, string week = "11B10101")
        {
            return "<area><x>" + x + "</x><y>" + y + "</y><code>" + code + "</code><sido>서울특별시</sido><gugun>" + gugun
                + "</gugun><dong>" + dong + "</dong><address>서울 " + gugun + " " + dong + "</address><stnId>108</stnId>"
                + "<weekForecastCode>109/11B00000/" + week + "</weekForecastCode></area>";
        }

        private static string Config(params string[] areas)
        {
            // Notification is always on, and the favourites appear in the order the areas are
            // passed.
            return "<system><favorite>" + string.Concat(areas) + "</favorite><warning><notify>on</notify></warning></system>";
        }

        /// <summary>The cached forecast files of grid point (x, y), all three holding file, or none.</summary>
        private static void CacheForecast(int x, int y, string file)
        {
            // Uses the base directory rather than app.AppPath, because it runs before any App
            // exists; it affects the window only when ApplicationPath is that same directory.
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Repositary", "Cache", "Forecast", "dfs");
            Directory.CreateDirectory(dir);
            foreach (string kind in new[] { "odam_", "dfs_", "vsdfs_" })
            {
                // For (2, 2) this gives odam_2_2.xml, dfs_2_2.xml and vsdfs_2_2.xml.
                string path = Path.Combine(dir, kind + x + "_" + y + ".xml");
                if (file == null)
                    File.Delete(path);
                else
                    File.Copy(file, path, true);
            }
        }

        private static List<int> Checked(object panel)
        {
            List<int> tabs = new List<int>();
            // Returns zero-based indexes, so [1] means the second area tab.
            TabImageButton[] buttons = (TabImageButton[])App.Get(panel, "tabButtons");
            for (int i = 0; i < buttons.Length; i++)
                if (buttons[i].ButtonStatus == ImageButtonStatus.CHECKED)
                    tabs.Add(i);
            return tabs;
        }

        [Fact]
        public void Start_ShowsWeatherTabWithDefaultFavouriteWeather()
        {
            // Minute precision, one minute back, so a fetch in the same minute as the test start
            // still counts; yyyyMMddHHmm strings sort the same way the times do, which allows the
            // ordinal comparison.
            string start = DateTime.Now.AddMinutes(-1).ToString("yyyyMMddHHmm");
            App.Run(App.EmptyConfig, delegate(App app)
            {
                // The empty favourite list is seeded with the default area and saved.
                Assert.Equal(new[] { "1159067000" }, SavedCodes(app));
                // With the empty config, the weather tab is the one open after start.
                Assert.Equal(ImageButtonStatus.CHECKED, ((ImageButton)app.Find("weatherButton")).ButtonStatus);
                object panel = App.Get(app.Form, "weatherPanel");
                Assert.True(Visible(panel));
                DongnaeInfo info = (DongnaeInfo)App.Get(panel, "selectedInfo");
                Assert.Equal("59", info.OdamData.X);
                Assert.Equal("125", info.OdamData.Y);
                // A cached odam file from an earlier run, which the window did not fetch again,
                // has an older Ts and fails here.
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
            // Two seconds of slack cover the coarse resolution of file times and clock reads.
            DateTime start = DateTime.Now.AddSeconds(-2);
            App.Run(App.EmptyConfig, delegate(App app)
            {
                app.Tab("warnButton");
                Assert.True(Visible(App.Get(app.Form, "warningPanel")));
                CurrentWarn warn = (CurrentWarn)App.Get(app.Cache, "Warn");
                // Ts holds ticks, so a value read from an older cached file fails this check.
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
                // The five entries come from the week forecast of the single city.
                Assert.Equal(5, week.Location[0].Data.Count);

                app.Tab("configButton");
                Assert.True(Visible(app.Find("viewPanel")));
                // The label shows the default area's address with a leading space.
                Assert.Equal(" 서울 동작구 신대방1동", app.Find("areaLabel1").Text);
                Assert.True(Visible(app.Find("removeButton1")));
                // Only one favourite exists, so only the first remove button is shown.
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
            // 신대방2동 shares grid 59_125 with the default area, so its dfs file must survive the
            // removal; 사직동 has its own grid 60_127, whose file goes away.
            App.Run(App.EmptyConfig, delegate(App app)
            {
                app.Form.GotoAddLocation();
                app.Pump();
                app.Find("searchTextBox").Text = dong;
                app.Click("searchButton");
                ((ListBox)app.Find("resultListBox")).SelectedIndex = 0;
                // The first search result is added after the default area, as the saved codes then
                // show.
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
                // true for the shared grid: the file is still used by the remaining favourite.
                Assert.Equal(shared, File.Exists(dfs));
                Assert.False(Visible(app.Find("removeButton2")));
                Assert.Empty(app.Messages);
            });
        }

        /// <summary>
        /// Removing the selected favourite selects the last one: its tab alone is checked and its
        /// forecast is shown.
        /// </summary>
        [Fact]
        public void RemoveSelectedArea_SelectsTheLastFavouriteInTheWeatherTab()
        {
            // Three favourites; the third is 여의동 at grid (59, 126).
            string three = Config(Area(59, 125, "1159067000", "동작구", "신대방1동"), Area(60, 127, "1111053000", "종로구", "사직동"),
                Area(59, 126, "1156054000", "영등포구", "여의동"));
            App.Run(three, delegate(App app)
            {
                app.Tab("configButton");
                app.Click("removeButton1");

                object panel = App.Get(app.Form, "weatherPanel");
                // After the first area is removed two remain, and the last of them is at tab index
                // 1.
                Assert.Equal(new[] { 1 }, Checked(panel));
                Assert.Equal("1156054000", ((AreaCode)App.Get(panel, "selectedArea")).Code);
                DongnaeInfo info = (DongnaeInfo)App.Get(panel, "selectedInfo");
                // The grid of 여의동, showing that its forecast and not a stale one is loaded.
                Assert.Equal(new[] { "59", "126" }, new[] { info.OdamData.X, info.OdamData.Y });
                Assert.Empty(app.Messages);
            });
        }

        /// <summary>
        /// A favourite whose neighbourhood forecast (an unknown grid point, nothing cached) or week
        /// forecast (an unknown city) can't be had: both tabs still open, draw and open again.
        /// </summary>
        [Theory]
        [InlineData(2, 2, "11B10101", "(2, 2) 좌표의 동네예보를 정상적으로 읽지 못하였습니다.")]
        [InlineData(59, 125, "11B99999", null)]
        public void WeatherAndForecastTabs_OpenWithoutTheForecastOfTheFavourite(int x, int y, string week, string message)
        {
            // Removes any cached forecast for the grid, so the window has nothing to fall back on;
            // with (59, 125) this also clears the default area's files.
            CacheForecast(x, y, null);
            App.Run(Config(Area(x, y, "1159067000", "동작구", "신대방1동", week)), delegate(App app)
            {
                // Refresh forces painting with the missing data; an exception during paint reaches
                // App.Errors and fails Run.
                app.Form.Refresh();
                app.Tab("forecastButton");
                app.Form.Refresh();
                // Leaving the tab and opening it again repeats the load and the drawing with the
                // same missing data.
                app.Tab("weatherButton");
                app.Tab("forecastButton");
                app.Form.Refresh();

                object forecast = App.Get(app.Form, "forecastPanel");
                Assert.True(Visible(forecast));
                // The second day button is shown only when the neighbourhood forecast was read;
                // the unknown week code leaves it readable.
                Assert.Equal(message == null, Visible(app.Find("dayButton2")));
                if (message != null)
                    Assert.Contains(message, app.Messages);
                else
                    Assert.Null(App.Get(forecast, "selectedWeek"));
            });
        }

        /// <summary>
        /// A forecast with one entry today, five tomorrow and none the day after: the day after
        /// has no button, and page 1 of tomorrow draws the rain and snow cells of its last column.
        /// </summary>
        [Fact]
        public void ForecastTab_ShowsOnlyTheDaysAndCellsTheForecastHas()
        {
            // The one prepared file serves as the odam, dfs and vsdfs cache of grid (1, 1).
            CacheForecast(1, 1, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "telsavo", "dfs_1_1.xml"));
            App.Run(Config(Area(1, 1, "1159067000", "동작구", "신대방1동")), delegate(App app)
            {
                app.Tab("forecastButton");
                app.Tab("weatherButton");
                app.Tab("forecastButton");
                Assert.True(Visible(app.Find("dayButton2")));
                // The forecast has no entry for the day after tomorrow, so its button stays
                // hidden.
                Assert.False(Visible(app.Find("dayButton3")));
                app.Click("dongnaeButton");
                // Switching to the neighbourhood view must not bring the missing day's button
                // back.
                Assert.False(Visible(app.Find("dayButton3")));

                app.Click("dayButton2");
                // Moves to page 1 of tomorrow's forecast, where the last of the five entries is
                // drawn.
                app.Click("rightArrowButton");
                Control panel = (Control)App.Get(app.Form, "forecastPanel");
                // The panel's off-screen buffer is read instead of the screen, so the check does
                // not depend on the window being on top.
                Bitmap shown = (Bitmap)App.Get(panel, "backgroundBuffer");
                // The layout of DrawDongnaeForecast: the last column, fd[4], and its rain and snow rows.
                int unit = (int)App.Get(panel, "RowUnit");
                Rectangle dfs = (Rectangle)App.Get(panel, "dfsBounds");
                // Integer layout as the panel computes it: if width were 450, gridWidth would be
                // 100 and cellWidth (450 - 100) / 3 = 116.
                int width = dfs.Width - unit * 2;
                int gridWidth = (int)(width / 4.5);
                int cellWidth = (width - gridWidth) / 3;
                // Three quarters of a row unit, truncated: a unit of 40 gives 30.
                int height = (int)(unit * .75);
                int left = unit + gridWidth + cellWidth;
                // The rain row starts below the temperature block, two small rows and one and a
                // half units; the snow row follows one height lower.
                int rainTop = dfs.Y + ((Rectangle)App.Get(panel, "tmxBounds")).Height + height * 2 + (int)(unit * 1.5);
                foreach (int top in new[] { rainTop, rainTop + height })
                {
                    bool drawn = false;
                    // Margins of 3 and 2 pixels skip the cell borders, so only drawn content
                    // counts.
                    for (int px = left + 3; px < left + cellWidth - 3; px++)
                        for (int py = top + 2; py < top + height - 2; py++)
                            drawn |= shown.GetPixel(px, py).ToArgb() != panel.BackColor.ToArgb();
                    Assert.True(drawn, "nothing drawn in the row at " + top);
                }
                Assert.Empty(app.Messages);
            });
        }

        [Fact]
        public void CityWeather_ShowsTheChosenStationUntilAnAreaTabIsChosen()
        {
            App.Run(App.EmptyConfig, delegate(App app)
            {
                object panel = App.Get(app.Form, "weatherPanel");
                app.Click("cityWeatherButton");
                Control cities = (Control)App.Get(panel, "cityWeatherPanel");
                // Region buttons have no name to Find, so the one with that text is found and
                // clicked through OnClick.
                foreach (Control button in cities.Controls)
                    if (button.Text == "강원")
                        App.Call(button, "OnClick", EventArgs.Empty);
                app.Pump();
                // The button name carries station id 105.
                app.Click("citySelectButton105");

                Assert.True(cities.Visible);
                // The link is hidden while the city weather view is shown.
                Assert.False(Visible(app.Find("SYROREL_LINK")));
                Assert.Equal("105", ((Station)App.Get(panel, "selectedStation")).StnId);
                StationWeather shown = ((CurrentWeather)App.Get(app.Cache, "Weather")).GetStation("105");
                XmlDocument map = new XmlDocument();
                map.Load(Path.Combine(app.AppPath, "Repositary/Cache/Weather/sfc_web_map.xml"));
                // The temperature shown must equal the ta attribute of station 105 in the cached
                // map file.
                Assert.Equal(map.SelectSingleNode("//stn[@stn_id='105']/@ta").Value, shown.Ta);
                Assert.Equal("강릉", shown.StnName);

                // Choosing an area tab hides the city view and selects the default area again.
                app.Click("areaTabButton1");
                Assert.False(cities.Visible);
                Assert.True(Visible(app.Find("SYROREL_LINK")));
                Assert.Equal("1159067000", ((AreaCode)App.Get(panel, "selectedArea")).Code);
                Assert.Empty(app.Messages);
            });
        }

        [Fact]
        public void LinkButtons_OpenTheirPagesInTheBrowser()
        {
            string log = Path.GetTempFileName();
            // The test expects one line per click, in click order, in the file this variable
            // names.
            Environment.SetEnvironmentVariable("BROWSER_LOG", log);
            string[] pages = { "http://m.syrorel.go.kr", "http://twitter.com/syrorel_Weather", "http://me2day.net/syrorel_weather" };
            App.Run(App.EmptyConfig, delegate(App app)
            {
                string[] buttons = { "SYROREL_LINK", "TWITTER_LINK", "ME2DAY_LINK" };
                for (int i = 0; i < buttons.Length; i++)
                {
                    app.Click(buttons[i]);
                    // The browser runs on its own; the next click waits for its line.
                    for (int wait = 0; wait < 100 && File.ReadAllLines(log).Length <= i; wait++)
                        Thread.Sleep(100);
                }
            });
            // Cleared after Run, so later tests do not write to the log.
            Environment.SetEnvironmentVariable("BROWSER_LOG", null);
            Assert.Equal(pages, File.ReadAllLines(log));
            File.Delete(log);
        }

        [Fact]
        public void Reload_FetchesAndLoadsEverythingAgain()
        {
            App.Run(App.EmptyConfig, delegate(App app)
            {
                string odam = Path.Combine(app.AppPath, "Repositary/Cache/Forecast/dfs/odam_59_125.xml");
                string warn = Path.Combine(app.AppPath, "Repositary/Cache/Warn/wrn_web_now.xml");
                DateTime past = DateTime.Now.AddDays(-1);
                // Setting the write times back a day means a new time after start can only come
                // from the reload.
                File.SetLastWriteTime(odam, past);
                File.SetLastWriteTime(warn, past);
                // The object before the reload, kept to check that a new one replaces it.
                object info = ((Hashtable)App.Get(app.Cache, "DigitalForecastCache"))["59_125"];
                DateTime start = DateTime.Now.AddSeconds(-2);
                // Snapshot of the temp files; the array comparison also assumes GetFiles returns
                // them in the same order.
                string[] temp = Directory.GetFiles(Path.GetTempPath(), "*.TMP");

                app.Click("reloadButton");
                // Each download goes through a temp file, which is deleted after it.
                Assert.Equal(temp, Directory.GetFiles(Path.GetTempPath(), "*.TMP"));
                Assert.True(File.GetLastWriteTime(odam) >= start);
                Assert.True(File.GetLastWriteTime(warn) >= start);
                Assert.True(new DateTime(((CurrentWarn)App.Get(app.Cache, "Warn")).Ts) >= start);
                object reloaded = ((Hashtable)App.Get(app.Cache, "DigitalForecastCache"))["59_125"];
                Assert.NotNull(reloaded);
                // The cache entry must be a new object, not the old one refilled.
                Assert.NotSame(info, reloaded);
                Assert.Empty(app.Messages);
            });
        }

        [Fact]
        public void NotifyButton_TogglesAndSavesTheWarningNotification()
        {
            // The file text after the first toggle, while notification is off, used to start the
            // second window.
            string saved = null;
            App.Run(App.EmptyConfig, delegate(App app)
            {
                app.Tab("configButton");
                app.Click("notifyButton");
                Assert.Equal("OFF", app.Find("notifyButton").Text);
                // The file stores lower-case on and off, while the button shows upper-case.
                Assert.Equal("off", Saved(app).SelectSingleNode("/system/warning/notify").InnerText);
                saved = File.ReadAllText(app.ConfigPath);

                app.Click("notifyButton");
                Assert.Equal("ON", app.Find("notifyButton").Text);
                Assert.Equal("on", Saved(app).SelectSingleNode("/system/warning/notify").InnerText);
            });
            // A new window started from the saved text shows that the off state is read back from
            // the file.
            App.Run(saved, delegate(App app)
            {
                app.Tab("configButton");
                Assert.Equal("OFF", app.Find("notifyButton").Text);
            });
        }

        [Fact]
        public void ConfigChecks_ShowTheirMessageAndSaveNothing()
        {
            // Already three favourites, the most allowed, so adding a fourth area must fail.
            string three = Config(Area(59, 125, "1159067000", "동작구", "신대방1동"), Area(59, 125, "1159068000", "동작구", "신대방2동"),
                Area(60, 127, "1111053000", "종로구", "사직동"));
            App.Run(three, delegate(App app)
            {
                string before = File.ReadAllText(app.ConfigPath);
                app.Form.GotoAddLocation();
                app.Pump();
                // The first search runs with the empty text box.
                app.Click("searchButton");
                app.Find("searchTextBox").Text = "없는동";
                app.Click("searchButton");
                app.Find("searchTextBox").Text = "명동";
                app.Click("searchButton");
                ((ListBox)app.Find("resultListBox")).SelectedIndex = 0;
                app.Click("addButton");

                // The three checks each show one message, in the order they were triggered.
                Assert.Equal(new[] { "검색어를 입력하세요.", "검색 결과가 없습니다.", "관심지역은 최대 3개까지 등록할 수 있습니다." }, app.Messages);
                // Compares the whole file text, so any save at all, even an unchanged one, would
                // be caught.
                Assert.Equal(before, File.ReadAllText(app.ConfigPath));
            });
        }
    }
}
