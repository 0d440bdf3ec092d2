/*
 * Downloads weather data files into a local cache under the repository path. FetchAll runs city
 * weather, warning notices, the current warning with its image, three grid forecast files for
 * every favorite area, and the weekly forecast in that order, either on a thread the constructor
 * starts or when called directly. Every download goes through FetchUrl, which logs and swallows
 * errors, so one failed file does not stop the rest and leaves that file's previous cached copy in
 * place.
 */
using System;
using System.IO;
using System.Threading;
using System.Net;
using System.Runtime.InteropServices;
using DalsaLia.Utils;
using TelsaVo.Native;

namespace TelsaVo
{
    public class WeatherSync
    {
        private SystemConfig config;
        /// <summary>
        /// 날씨정보를 가져오는 쓰레드
        /// </summary>
		private Thread syncThread;
        private string repositaryPath;

        public Thread SyncThread
        {
            get { return syncThread; }
            set { syncThread = value; }
        }

        public SystemConfig Config
        {
            get { return config; }
            set { config = value; }
        }
        private String syrorelUrl = "http://www.syrorel.go.kr";

        public WeatherSync(bool sync, SystemConfig config, String repositaryPath)
        {
            this.config = config;
            this.repositaryPath = repositaryPath;
            // With sync true the full fetch starts immediately on SyncThread, reading
            // config.FavoriteList from that thread; callers can Join SyncThread to wait for it.
            if (sync)
            {
                syncThread = new Thread(new ThreadStart(FetchAll));
                syncThread.Start();
            }
        }
        public String RepositaryPath
        {
            get { return repositaryPath; }
            set { repositaryPath = value; }
        }

        /// <summary>
        /// 현재 나의 지역 격자 날씨 파일을 다운로드 한다.
        /// </summary>
        public void FetchMyDfsWeather(AreaCode area)
        {
            // A null area is ignored. The three grid forecasts are fetched one after another on
            // the calling thread, each blocking until its download ends.
            if (area != null)
            {
                FetchVSDFS(area.X, area.Y);
                FetchODAM(area.X, area.Y);
                FetchDFS(area.X, area.Y);
            }
        }
        public void FetchDfsWeather(DfsPoint currentPoint)
        {
            if (currentPoint != null)
            {
                FetchVSDFS(currentPoint.X, currentPoint.Y);
                FetchODAM(currentPoint.X, currentPoint.Y);
                FetchDFS(currentPoint.X, currentPoint.Y);
            }
        }
        public void FetchDfsWeather(int x, int y)
        {
            FetchVSDFS(x, y);
            FetchODAM(x, y);
            FetchDFS(x, y);
        }
        public void FetchMyDfsWeather()
        {
            foreach (AreaCode areaCode in config.FavoriteList)
            {
                FetchVSDFS(areaCode.X, areaCode.Y);
                FetchODAM(areaCode.X, areaCode.Y);
                FetchDFS(areaCode.X, areaCode.Y);                
            }
        }
        public void FetchAll()
        {
            FetchCityWeather();
            FetchWarnNotify();
            FetchWarn();
            foreach (AreaCode areaCode in config.FavoriteList)
            {
                FetchVSDFS(areaCode.X, areaCode.Y);
                FetchODAM(areaCode.X, areaCode.Y);
                FetchDFS(areaCode.X, areaCode.Y);
            }
            FetchWeekForecast();
        }
        public void FetchCityWeather()
        {
			FetchUrl(this.repositaryPath + "\\Cache\\Weather\\sfc_web_map.xml", syrorelUrl + "/repositary/xml/weather/sfc_web_map.xml");
			FetchUrl(this.repositaryPath + "\\Cache\\Weather\\sfc_web_now.xml", syrorelUrl + "/repositary/xml/weather/sfc_web_now.xml");
        }
        public void FetchWarnNotify()
        {
			FetchUrl(this.repositaryPath + "\\Cache\\Warn\\wrn_web_str.xml", syrorelUrl + "/repositary/xml/wrn/wrn_web_str.xml");
        }
        public void FetchWarn()
        {
			FetchUrl(this.repositaryPath + "\\Cache\\Warn\\wrn_web_now.xml", syrorelUrl + "/repositary/xml/wrn/wrn_web_now.xml");
            try
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
				// Reads the warning file just downloaded, so the order matters; if the download
				// failed, an older cached copy, if any, is read instead.
				doc.Load(this.repositaryPath + "\\Cache\\Warn\\wrn_web_now.xml");

                System.Xml.XmlElement root = doc.DocumentElement;
                System.Xml.XmlNode warnImageNode = root.SelectSingleNode("//wrn-now-met1/met-img");
                // The image file name comes from the text of the first met-img element; a missing
                // node or empty element throws and is logged, and no image is fetched.
                FetchUrl(this.repositaryPath + "\\Cache\\Warn\\warn.png", syrorelUrl + "/repositary/image/wrn/img/" + warnImageNode.FirstChild.Value);


            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
            }
        }

        public void FetchVSDFS(int x, int y)
        {
			// The cache name encodes the grid point, e.g. x 60, y 127 gives vsdfs_60_127.xml, so
			// each area keeps its own file and repeated fetches overwrite it.
			String saveAs = this.repositaryPath + "\\Cache\\Forecast\\dfs\\vsdfs_" + x + "_" + y + ".xml";
            FetchUrl(saveAs, syrorelUrl + "/wid/queryVSDFS.jsp?gridx=" + x + "&gridy=" + y);
        }
        public void FetchODAM(int x, int y)
        {
			String saveAs = this.repositaryPath + "\\Cache\\Forecast\\dfs\\odam_" + x + "_" + y + ".xml";
            FetchUrl(saveAs, syrorelUrl + "/wid/queryODAM.jsp?gridx=" + x + "&gridy=" + y);
        }
        public void FetchDFS(int x, int y)
        {
			String saveAs = this.repositaryPath + "\\Cache\\Forecast\\dfs\\dfs_" + x + "_" + y + ".xml";
            FetchUrl(saveAs, syrorelUrl + "/wid/queryNewDFS.jsp?gridx=" + x + "&gridy=" + y);
        }
        public void FetchWeekForecast()
        {
			// The weekly forecast always uses the fixed stnId 108, independent of any area's StnId
			// or WeekForecastCode.
			FetchUrl(this.repositaryPath + "\\Cache\\Forecast\\week\\weekall.xml", syrorelUrl + "/weather/forecast/mid-term-xml.jsp?stnId=108");
        }

        private void FetchUrl(String saveAsPath, String xmlUrl)
        {
            try
            {
                // Creates the target's directory only when the file is not cached yet;
                // CreateDirectory does nothing if it already exists.
                if (File.Exists(saveAsPath) == false)
                {
                    string directoryPath = Path.GetDirectoryName(saveAsPath);
					Directory.CreateDirectory(directoryPath);
                }
                byte[] buff = new byte[8192];  
                WebRequest request = WebRequest.Create(new Uri(xmlUrl));
                // GetResponse blocks until the server answers; an HTTP error status throws, which
                // the catch below logs, leaving the cached file untouched.
                WebResponse response = request.GetResponse();

                using (Stream webStream = response.GetResponseStream())
                {
                    int readCount = 0;

                    // The body goes to a unique temp file first, so an interrupted download never
                    // overwrites the cached copy. The target is replaced only after the whole body
                    // has been read, and the temp file is deleted whether or not that succeeds.
                    String tempPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".TMP");

                    try
                    {
                        using (FileStream localStream = new FileStream(tempPath, FileMode.Create, FileAccess.Write))
                        {
                            do
                            {
                                // Copies in 8 KB chunks until Read returns 0; the last pass writes
                                // zero bytes.
                                readCount = webStream.Read(buff, 0, buff.Length);
                                localStream.Write(buff, 0, readCount);
                            }
                            while (readCount > 0);
                        }
                       File.Copy(tempPath, saveAsPath, true);
                    }
                    finally
                    {
                        File.Delete(tempPath);
                    }
                }
                response.Close();
            }
            catch (Exception e)
            {
                // Errors are written to standard error only; callers get no signal that a download
                // failed.
                Console.Error.WriteLine(e.Message);
            }
        }
    }
}
