/*
 * Turns weather XML, given as text or as a file path, into model objects for current warnings,
 * warning notifications, station observations, grid forecasts and weekly forecasts. Each string
 * parser loads an XmlDocument with external resolution switched off, walks child elements by name
 * and copies their text or attributes into a new model object. Most file variants read the file,
 * hand its text to the matching string parser and then set Ts from the file's last-write time. The
 * weekly forecast lookups load the file themselves and pick location elements with XPath
 * predicates built through XPathLiteral. Every public method wraps any failure in
 * WeatherParseException, so file-based calls can surface one wrapped inside another.
 */
using System;
using System.Text;
using System.Xml;
using DalsaLia.Utils;
using DalsaLia.Weather.Forecast;
using DalsaLia.Weather.Observe;
using DalsaLia.Weather.Warn;
using System.IO;

namespace DalsaLia.Weather
{
    /// <summary>
    /// XMLString | XMLFile 로부터 각 종 날씨 객체를 생성해주는 유틸이다.
    /// </summary>
    public class WeatherParser
    {
        /// <summary>
        /// XML String 로부터 발효중인 특보 객체를 생성한다.
        /// </summary>
        /// <param name="xmlData">XML 파일 내용</param> 
        /// <returns>발효중인 특보 객체</returns>
        public CurrentWarn ParseCurrentWarnString(String xmlData)
        {
            // The object is filled field by field from known child elements, and element names
            // that match no case are ignored. A field whose element is absent keeps whatever value
            // a new CurrentWarn starts with, and a partly filled object is never returned because
            // any failure throws instead.
            CurrentWarn warn = new CurrentWarn();
            try
            {
                XmlDocument xml = new XmlDocument();
                // With no resolver, external resources the XML refers to, such as an external DTD,
                // are not fetched while loading. Every parser in this class makes the same setting
                // before loading.
                xml.XmlResolver = null;
                xml.LoadXml(xmlData);

                XmlElement rootNode = xml.DocumentElement;

                // Only direct children of the root are examined, and each group element feeds one
                // set of CurrentWarn fields. If a group element appears twice, the later
                // occurrence overwrites the values taken from the earlier one.
                foreach (XmlNode node in rootNode.ChildNodes)
                {
                    switch (node.Name)
                    {
                        case "wrn-now-tm":
                            foreach (XmlNode n in node.ChildNodes)
                            {
                                switch (n.Name)
                                {
                                    case "tm":
                                        // The value comes from the element's first child, normally
                                        // its text node. An empty element such as <tm/> has no
                                        // child and yields "" rather than null, while a first
                                        // child that is itself an element has a null Value.
                                        warn.Tm = n.FirstChild != null ? n.FirstChild.Value : "";
                                        break;
                                    case "stn_name":
                                        warn.Stn = n.FirstChild != null ? n.FirstChild.Value : "";
                                        break;
                                }
                            }
                            break;

                        case "wrn-now-ann":
                            foreach (XmlNode n in node.ChildNodes)
                            {
                                switch (n.Name)
                                {
                                    case "ann-tm_fc":
                                        warn.AnnTmFc = n.FirstChild != null ? n.FirstChild.Value : "";
                                        break;
                                    case "ann-str":
                                        warn.AnnStr = n.FirstChild != null ? n.FirstChild.Value : "";
                                        break;
                                }
                            }
                            break;

                        case "wrn-now-met1":
                            foreach (XmlNode n in node.ChildNodes)
                            {
                                switch (n.Name)
                                {
                                    case "met-tm_fc":
                                        warn.MetTmFc = n.FirstChild != null ? n.FirstChild.Value : "";
                                        break;
                                    case "met-tm_seq":
                                        warn.MetTmSeq = n.FirstChild != null ? n.FirstChild.Value : "";
                                        break;
                                    case "met-tm_ef":
                                        warn.MetTmEf = n.FirstChild != null ? n.FirstChild.Value : "";
                                        break;
                                    case "met-str":
                                        warn.MetStr = n.FirstChild != null ? n.FirstChild.Value : "";
                                        break;
                                    case "met-other":
                                        warn.MetOther = n.FirstChild != null ? n.FirstChild.Value : "";
                                        break;
                                    case "met-img":
                                        warn.MetImg = n.FirstChild != null ? n.FirstChild.Value : "";
                                        break;
                                }
                            }
                            break;

                        case "wrn-now-pwn":
                            foreach (XmlNode n in node.ChildNodes)
                            {
                                switch (n.Name)
                                {
                                    case "pwn-tm_fc":
                                        warn.PwnTmFc = n.FirstChild != null ? n.FirstChild.Value : "";
                                        break;
                                    case "pwn-str":
                                        warn.PwnStr = n.FirstChild != null ? n.FirstChild.Value : "";
                                        break;
                                    case "pwn-rem":
                                        warn.PwnRem = n.FirstChild != null ? n.FirstChild.Value : "";
                                        break;
                                    case "pwn-img":
                                        warn.PwnImg = n.FirstChild != null ? n.FirstChild.Value : "";
                                        break;


                                }
                            }
                            break;

                        case "wrn-now-inf":
                            foreach (XmlNode n in node.ChildNodes)
                            {
                                switch (n.Name)
                                {
                                    case "inf-tm_fc":
                                        warn.InfTmFc = n.FirstChild != null ? n.FirstChild.Value : "";
                                        break;
                                    case "inf-str":
                                        // Unlike the other fields, this text has every tab removed
                                        // and is then trimmed at both ends. For example, "\t\tA\tB
                                        // \n" becomes "AB \n" after the replace and "AB" after the
                                        // trim.
                                        warn.InfStr = n.FirstChild != null ? n.FirstChild.Value.Replace("\t", "").Trim() : "";
                                        break;
                                }
                            }
                            break;

                    }
                }
            }
            catch (Exception exception)
            {
                // Any failure, whether malformed XML or a missing root, is rethrown as
                // WeatherParseException with the original kept as the inner exception.
                throw new WeatherParseException("문자열로부터 발효중인특보 파싱이 실패하였습니다.", exception);
            }
            return warn;
        }

        /// <summary>
        /// XML 파일로부터 발효중인 특보 객체를 생성한다.
        /// </summary>
        /// <param name="xmlPath">1284300-VAH43-10000.xml 파일 경로</param>
        /// <returns>발효중인 특보 객체</returns>
        public CurrentWarn ParseCurrentWarnFile(String xmlPath)
        {
            CurrentWarn warn = null;
            try
            {
                // Ts is set only by the file variants, because the string parser has no file to
                // take a time from.
                warn = ParseCurrentWarnString(FileUtils.ReadFileString(xmlPath, System.Text.Encoding.UTF8));
                // Ts holds the ticks of the file's local last-write time. It reflects when the
                // file changed, not any time written inside the XML.
                warn.Ts = File.GetLastWriteTime(xmlPath).Ticks;
            }
            catch (Exception exception)
            {
                // A failure inside ParseCurrentWarnString is already a WeatherParseException. It
                // is wrapped a second time here, so callers may find the root cause two
                // InnerException levels down.
                throw new WeatherParseException("파일로부터 발효중인특보 파싱이 실패하였습니다.", exception);
            }
            return warn;
        }

        /// <summary>
        /// XML String 로부터 현재특보알림 객체를 생성한다.
        /// </summary>
        /// <param name="xmlData">XML 파일 내용</param> 
        /// <returns>현재특보알림 객체</returns>
        public CurrentWarnNotify ParseCurrentWarnNotifyString(String xmlData)
        {
            CurrentWarnNotify notify = new CurrentWarnNotify();
            try
            {
                XmlDocument xml = new XmlDocument();
                xml.XmlResolver = null;
                xml.LoadXml(xmlData);

                XmlElement rootNode = xml.DocumentElement;

                // Only the three direct children now, str and img are read. Other root children
                // are skipped, and a repeated element overwrites the earlier value.
                foreach (XmlNode node in rootNode.ChildNodes)
                {
                    switch (node.Name)
                    {
                        case "now":
                            notify.Now = node.FirstChild != null ? node.FirstChild.Value : "";
                            break;
                        case "str":
                            notify.Str = node.FirstChild != null ? node.FirstChild.Value : "";
                            break;
                        case "img":
                            notify.Img = node.FirstChild != null ? node.FirstChild.Value : "";
                            break;
                    }
                }
            }
            catch (Exception exception)
            {
                throw new WeatherParseException("현재특보알림 데이터 파싱이 실패하였습니다.", exception);
            }

            return notify;
        }

        /// <summary>
        /// XML 파일로부터 현재특보알림 객체를 생성한다.
        /// </summary>
        public CurrentWarnNotify ParseCurrentWarnNotifyFile(string xmlPath)
        {
            CurrentWarnNotify notify = null;
            try
            {
                notify = ParseCurrentWarnNotifyString(FileUtils.ReadFileString(xmlPath, System.Text.Encoding.UTF8));
                // Ts comes from the file's last-write time, as in the other file-based parsers.
                notify.Ts = File.GetLastWriteTime(xmlPath).Ticks;
            }
            catch (Exception exception)
            {
                throw new WeatherParseException("파일로부터 현재특보알림 데이터 파싱이 실패하였습니다.", exception);
            }
            return notify;
        }

        /// <summary>
        /// XML 파일로부터 최근 기상 객체를 생성한다.
        /// </summary>
        public CurrentWeather ParseCurrentWeatherFile(string xmlPath)
        {
            CurrentWeather current = null;

            try
            {
                // This single-file form takes whatever the file holds. The two-file overload below
                // merges two observation files instead.
                current = ParseCurrentWeatherString(FileUtils.ReadFileString(xmlPath, System.Text.Encoding.UTF8));
                current.Ts = File.GetLastWriteTime(xmlPath).Ticks;
            }
            catch (Exception exception)
            {
                throw new WeatherParseException("파일로부터 현재 날씨 데이터 파싱이 실패하였습니다.", exception);
            }

            return current;
        }

        /// <summary>
        /// XML 파일로부터 최근 기상 객체를 생성한다. 산림용 데이터 포함
        /// </summary>
        /// <param name="sfcMapXml">sfc_map_now.xml</param>
        /// <param name="sfcNowXml">sfc_now.xml</param>
        /// <returns>CurrentWeather 객체</returns>
        public CurrentWeather ParseCurrentWeatherFile(string sfcMapXml, string sfcNowXml)
        {
            CurrentWeather current = null;
            try
            {
                // Both files go through the same string parser. The root element name decides, per
                // file, whether station names come from attributes or from element text.
                CurrentWeather map = ParseCurrentWeatherString(FileUtils.ReadFileString(sfcMapXml, System.Text.Encoding.UTF8));
                CurrentWeather now = ParseCurrentWeatherString(FileUtils.ReadFileString(sfcNowXml, System.Text.Encoding.UTF8));
                // The map file's result becomes the returned object. The second file only supplies
                // values copied onto the map's stations.
                current = map;
                StationWeather sw;
                // Stations are matched by StnId. A station that appears only in the second file is
                // never added to the result.
                foreach (StationWeather item in current.Stations.Values)
                {
                    sw = now.GetStation(item.StnId);
                    // When no station in the second file matches, the map station keeps its own
                    // attribute values. Its Icon, Desc, Ta, RnHr1 and SdDay are never replaced in
                    // either case.
                    if (sw != null)
                    {
                        item.StnName = sw.StnName;
                        item.StnNameEn = sw.StnNameEn;
                        item.Ww = sw.Ww;
                        item.WwKo = sw.WwKo;
                        item.Vs = sw.Vs;
                        item.CaTot = sw.CaTot;
                        item.Wd = sw.Wd;
                        item.Ws = sw.Ws;
                        item.Hm = sw.Hm;
                        item.RnDay = sw.RnDay;
                        item.Ps = sw.Ps;
                        item.Wh = sw.Wh;
                    }
                }
                // Ts becomes the later of the two last-write times. For example, with tick values
                // 100 for the map file and 250 for the second file, Ts ends as 250.
                current.Ts = File.GetLastWriteTime(sfcMapXml).Ticks;
                if (File.GetLastWriteTime(sfcNowXml).Ticks > current.Ts)
                {
                    current.Ts = File.GetLastWriteTime(sfcNowXml).Ticks;
                }
            }
            catch (Exception exception)
            {
                // Both paths go into the message, so the failing pair can be identified even when
                // the inner exception does not name a file.
                throw new WeatherParseException("(" + sfcMapXml + ", " + sfcNowXml + ")파일로부터 현재 날씨 데이터 파싱이 실패하였습니다.", exception);
            }
            return current;
        }

        /// <summary>
        /// XML String 으로부터 최근 기상 객체를 생성한다.
        /// </summary>
        public CurrentWeather ParseCurrentWeatherString(String xmlData)
        {
            CurrentWeather current = new CurrentWeather();
            try
            {
                XmlDocument xml = new XmlDocument();
                xml.XmlResolver = null;
                xml.LoadXml(xmlData);
                XmlElement rootNode = xml.DocumentElement;
                // When the root is named sfc_now, station names are taken from the stn_ko
                // attribute. For any other root name they are taken from each station element's
                // text.
                bool hasName = (rootNode.Name.Equals(@"sfc_now"));

                // Only the root's first child is treated as the observation block, and any later
                // children are ignored. It must carry year, month, day and hour attributes, or the
                // attribute lookup throws and the whole parse fails.
                XmlNode observeNode = rootNode.ChildNodes.Item(0);
                // The four attribute values are joined without separators or padding. Values "a",
                // "b", "c" and "d" would give Tm "abcd", so any zero padding must already be
                // present in the XML.
                current.Tm = observeNode.Attributes["year"].Value +
                        observeNode.Attributes["month"].Value + observeNode.Attributes["day"].Value + observeNode.Attributes["hour"].Value;

                StationWeather station;
                // Each child of the observation block becomes one StationWeather, in document
                // order.
                foreach (XmlNode stations in observeNode.ChildNodes)
                {
                    station = new StationWeather();
                    // Every attribute is optional, and one that is absent leaves the property at
                    // the value a new StationWeather starts with.
                    if (stations.Attributes["stn_id"] != null) station.StnId = stations.Attributes["stn_id"].Value;
                    if (stations.Attributes["icon"] != null) station.Icon = stations.Attributes["icon"].Value;
                    if (stations.Attributes["desc"] != null) station.Desc = stations.Attributes["desc"].Value;
                    if (stations.Attributes["ta"] != null) station.Ta = stations.Attributes["ta"].Value;
                    if (stations.Attributes["rn_hr1"] != null) station.RnHr1 = stations.Attributes["rn_hr1"].Value;
                    if (stations.Attributes["sd_day"] != null) station.SdDay = stations.Attributes["sd_day"].Value;
                    if (stations.Attributes["stn_ko"] != null) station.StnName = stations.Attributes["stn_ko"].Value;
                    if (stations.Attributes["stn_en"] != null) station.StnNameEn = stations.Attributes["stn_en"].Value;
                    if (stations.Attributes["ww"] != null) station.Ww = stations.Attributes["ww"].Value;
                    if (stations.Attributes["ww_ko"] != null) station.WwKo = stations.Attributes["ww_ko"].Value;
                    if (stations.Attributes["vs"] != null) station.Vs = stations.Attributes["vs"].Value;
                    if (stations.Attributes["ca_tot"] != null) station.CaTot = stations.Attributes["ca_tot"].Value;
                    if (stations.Attributes["wd"] != null) station.Wd = stations.Attributes["wd"].Value;
                    if (stations.Attributes["ws"] != null) station.Ws = stations.Attributes["ws"].Value;
                    if (stations.Attributes["hm"] != null) station.Hm = stations.Attributes["hm"].Value;
                    if (stations.Attributes["rn_day"] != null) station.RnDay = stations.Attributes["rn_day"].Value;
                    if (stations.Attributes["ps"] != null) station.Ps = stations.Attributes["ps"].Value;
                    if (stations.Attributes["wh"] != null) station.Wh = stations.Attributes["wh"].Value;
                    // For roots other than sfc_now, the element's first child supplies the name
                    // and replaces any stn_ko value read above. A station element without content
                    // has no first child, so this line throws and the whole parse fails.
                    if (!hasName) station.StnName = stations.FirstChild.Value;
                    // AddStation stores each station under the result so it can later be looked up
                    // with GetStation, as the two-file merge does.
                    current.AddStation(station);
                }
            }
            catch (Exception exception)
            {
                throw new WeatherParseException("현재 날씨 데이터 파싱이 실패하였습니다.", exception);
            }
            return current;
        }

        /// <summary>
        /// XML 파일로부터 동네예보 객체를 생성한다.
        /// </summary>
        public DigitalForecast ParseDigitalForecastFile(string xmlPath)
        {
            DigitalForecast forecast = null;
            try
            {
                // Unlike the other file parsers, no file timestamp is applied here.
                // DigitalForecast.Ts is a string read from the XML itself.
                forecast = ParseDigitalForecastString(FileUtils.ReadFileString(xmlPath, System.Text.Encoding.UTF8));
            }
            catch (Exception exception)
            {
                // The path is put into the message so the failing file can be identified.
                throw new WeatherParseException(xmlPath + " 파일로부터 동네예보 데이터 파싱이 실패하였습니다.", exception);
            }
            return forecast;
        }

        /// <summary>
        /// 주간예보 파일로부터 지역의 주간예보를 찾는다.
        /// </summary>
        /// <param name="xmlPath">주간예보 파일 경로</param>
        /// <param name="cityList">도시 코드 목록</param>
        public WeekForecast FindWeekForecast(string xmlPath, string[] cityList)
        {
            WeekForecast forecast = new WeekForecast();

            try
            {
                XmlDocument xml = new XmlDocument();
                xml.XmlResolver = null;
                // The file is loaded directly from its path rather than read as text first. Its
                // encoding is therefore taken from the XML itself and not fixed to UTF-8.
                xml.Load(xmlPath);

                // If //header/tm is missing, SelectSingleNode returns null and reading FirstChild
                // throws, so this method needs a header with both tm and wf.
                XmlNode tm = xml.SelectSingleNode("//header/tm");
                forecast.Tm = tm.FirstChild != null ? tm.FirstChild.Value : "";

                XmlNode wf = xml.SelectSingleNode("//header/wf");
                forecast.Wf = wf.FirstChild != null ? wf.FirstChild.Value : "";
                StringBuilder cities = new StringBuilder();
                // Each code adds " or @city = <literal>" to the predicate, with the value quoted
                // by XPathLiteral. For codes "A" and "B" the builder holds " or @city = 'A' or
                // @city = 'B'".
                foreach (string city in cityList)
                {
                    cities.Append(" or ").Append("@city = ").Append(XPathLiteral(city));
                }
                // Substring(4) removes the leading " or ", which gives "@city = 'A' or @city =
                // 'B'" for the example above. An empty list uses "1=1" instead, and that selects
                // every location. A null list throws in the loop above, and the error is wrapped
                // below.
                string expr = cityList.Length == 0 ? "1=1" : cities.ToString().Substring(4);
                // Matching is done on the location element's own city attribute. The City
                // property, by contrast, is filled from the child city element's code attribute
                // further down.
                XmlNodeList cityNodes = xml.SelectNodes("//body/location[" + expr + "]");
                foreach (XmlNode locationNode in cityNodes)
                {
                    WeekForecastLocation location = new WeekForecastLocation();
                    // Child elements are dispatched by name: data adds one forecast entry, while
                    // city and province set the code and display name.
                    foreach (XmlNode childNodes in locationNode.ChildNodes)
                    {
                        switch (childNodes.Name)
                        {
                            case "data":
                                {
                                    WeekForecastData data = new WeekForecastData();
                                    foreach (XmlNode subNodes in childNodes.ChildNodes)
                                    {
                                        switch (subNodes.Name)
                                        {
                                            case "numEf":
                                                data.NumEf = subNodes.FirstChild != null ? subNodes.FirstChild.Value : "";
                                                break;
                                            case "tmEf":
                                                data.TmEf = subNodes.FirstChild != null ? subNodes.FirstChild.Value : "";
                                                break;
                                            case "wf":
                                                data.Wf = subNodes.FirstChild != null ? subNodes.FirstChild.Value : "";
                                                break;
                                            case "tmn":
                                                data.Tmn = subNodes.FirstChild != null ? subNodes.FirstChild.Value : "";
                                                break;
                                            case "tmx":
                                                data.Tmx = subNodes.FirstChild != null ? subNodes.FirstChild.Value : "";
                                                break;
                                            case "reliability":
                                                data.Reliability = subNodes.FirstChild != null ? subNodes.FirstChild.Value : "";
                                                break;
                                        }
                                    }
                                    // Entries are appended in document order, so Data follows the
                                    // order of the data elements in the file.
                                    location.Data.Add(data);
                                    break;
                                }

                            case "city":
                                // The code attribute is required. If it is missing,
                                // Attributes["code"] is null and reading Value throws, which fails
                                // the whole call.
                                location.City = childNodes.Attributes["code"].Value;
                                location.CityName = childNodes.FirstChild != null ? childNodes.FirstChild.Value : "";
                                break;
                            case "province":
                                location.Province = childNodes.Attributes["code"].Value;
                                location.ProvinceName = childNodes.FirstChild != null ? childNodes.FirstChild.Value : "";
                                break;
                        }
                    }
                    // A location is added even if it has no data elements, so its Data list may be
                    // empty.
                    forecast.Location.Add(location);
                }
            }
            catch (Exception exception)
            {
                throw new WeatherParseException("주간예보 데이터 파싱이 실패하였습니다.", exception);
            }

            return forecast;
        }

        /// <summary>
        /// Finds locations whose province and city attributes both equal the given codes. Unlike
        /// the overload above, this one does not read the header, so forecast.Tm and forecast.Wf
        /// stay at their initial values.
        /// </summary>
        public WeekForecast FindWeekForecast(string xmlPath, String stationId, String wideForecastCode, String cityForecastCode)
        {
            WeekForecast forecast = new WeekForecast();

            try
            {
                XmlDocument xml = new XmlDocument();
                xml.XmlResolver = null;
                xml.Load(xmlPath);
                XmlNodeList cityNodes = xml
                        .SelectNodes(@"//body/location[@province=" + XPathLiteral(wideForecastCode) + " and @city=" + XPathLiteral(cityForecastCode) + "]");
                foreach (XmlNode locationNode in cityNodes)
                {
                    WeekForecastLocation location = new WeekForecastLocation();
                    // City and Province are taken from the arguments rather than the XML, because
                    // the predicate has already made them equal to the location's attributes.
                    location.City = cityForecastCode;
                    location.Province = wideForecastCode;
                    foreach (XmlNode childNodes in locationNode.ChildNodes)
                    {
                        switch (childNodes.Name)
                        {
                            case "data":
                                {
                                    WeekForecastData data = new WeekForecastData();
                                    foreach (XmlNode subNodes in childNodes.ChildNodes)
                                    {
                                        switch (subNodes.Name)
                                        {
                                            case "numEf":
                                                data.NumEf = subNodes.FirstChild != null ? subNodes.FirstChild.Value : "";
                                                break;
                                            case "tmEf":
                                                data.TmEf = subNodes.FirstChild != null ? subNodes.FirstChild.Value : "";
                                                break;
                                            case "wf":
                                                data.Wf = subNodes.FirstChild != null ? subNodes.FirstChild.Value : "";
                                                break;
                                            case "tmn":
                                                data.Tmn = subNodes.FirstChild != null ? subNodes.FirstChild.Value : "";
                                                break;
                                            case "tmx":
                                                data.Tmx = subNodes.FirstChild != null ? subNodes.FirstChild.Value : "";
                                                break;
                                            case "reliability":
                                                data.Reliability = subNodes.FirstChild != null ? subNodes.FirstChild.Value : "";
                                                break;
                                        }
                                    }
                                    location.Data.Add(data);
                                    break;
                                }

                            case "city":
                                // Only the display names come from the child city and province
                                // elements here, and their code attributes are not read.
                                location.CityName = childNodes.FirstChild != null ? childNodes.FirstChild.Value : "";
                                break;
                            case "province":
                                location.ProvinceName = childNodes.FirstChild != null ? childNodes.FirstChild.Value : "";
                                break;
                        }
                    }
                    forecast.Location.Add(location);
                }
            }
            catch (Exception exception)
            {
                throw new WeatherParseException("주간예보 데이터 파싱이 실패하였습니다.", exception);
            }

            return forecast;
        }

        /// <summary>
        /// 동네예보 XML 문자열로부터 동네예보 객체를 생성한다.
        /// </summary>
        public DigitalForecast ParseDigitalForecastString(String xmlData)
        {
            DigitalForecast forecast = new DigitalForecast();
            try
            {
                XmlDocument xml = new XmlDocument();
                xml.XmlResolver = null;
                xml.LoadXml(xmlData);
                XmlElement rootNode = xml.DocumentElement;
                // The layout is read by position: the root's first child is the header block and
                // its second child is the list of forecast entries. If the root has fewer than two
                // children, Item returns null and the loops below throw.
                XmlNode info = rootNode.ChildNodes.Item(0);
                XmlNode dataList = rootNode.ChildNodes.Item(1);

                foreach (XmlNode child in info.ChildNodes)
                {
                    switch (child.Name)
                    {
                        case "tm":
                            forecast.Tm = child.FirstChild != null ? child.FirstChild.Value : "";
                            break;
                        case "ts":
                            // Ts is copied from the XML as a string. It is unrelated to the
                            // numeric file-time Ts used by the warning and observation objects.
                            forecast.Ts = child.FirstChild != null ? child.FirstChild.Value : "";
                            break;
                        case "x":
                            forecast.X = child.FirstChild != null ? child.FirstChild.Value : "";
                            break;
                        case "y":
                            forecast.Y = child.FirstChild != null ? child.FirstChild.Value : "";
                            break;
                    }
                }
                // Each child of the list becomes one DigitalForecastData, kept in document order.
                foreach (XmlNode d in dataList.ChildNodes)
                {
                    DigitalForecastData data = new DigitalForecastData();
                    // Every entry must carry a seq attribute. Without it the attribute lookup
                    // returns null, reading Value throws and the whole parse fails.
                    data.Seq = d.Attributes["seq"].Value;
                    foreach (XmlNode c in d.ChildNodes)
                    {
                        switch (c.Name)
                        {
                            case "hour":
                                data.Hour = c.FirstChild != null ? c.FirstChild.Value : "";
                                break;
                            case "day":
                                data.Day = c.FirstChild != null ? c.FirstChild.Value : "";
                                break;
                            case "temp":
                                data.Temp = c.FirstChild != null ? c.FirstChild.Value : "";
                                break;
                            case "tmx":
                                data.Tmx = c.FirstChild != null ? c.FirstChild.Value : "";
                                break;
                            case "tmn":
                                data.Tmn = c.FirstChild != null ? c.FirstChild.Value : "";
                                break;
                            case "sky":
                                data.Sky = c.FirstChild != null ? c.FirstChild.Value : "";
                                break;
                            case "pty":
                                data.Pty = c.FirstChild != null ? c.FirstChild.Value : "";
                                break;
                            case "wfKor":
                                data.WfKor = c.FirstChild != null ? c.FirstChild.Value : "";
                                break;
                            case "wfEn":
                                data.WfEn = c.FirstChild != null ? c.FirstChild.Value : "";
                                break;
                            case "pop":
                                data.Pop = c.FirstChild != null ? c.FirstChild.Value : "";
                                break;
                            case "r12":
                                data.R12 = c.FirstChild != null ? c.FirstChild.Value : "";
                                break;
                            case "s12":
                                data.S12 = c.FirstChild != null ? c.FirstChild.Value : "";
                                break;
                            case "ws":
                                data.Ws = c.FirstChild != null ? c.FirstChild.Value : "";
                                break;
                            case "wd":
                                data.Wd = c.FirstChild != null ? c.FirstChild.Value : "";
                                break;
                            case "wdKor":
                                data.WdKor = c.FirstChild != null ? c.FirstChild.Value : "";
                                break;
                            case "wdEn":
                                data.WdEn = c.FirstChild != null ? c.FirstChild.Value : "";
                                break;
                            case "reh":
                                data.Reh = c.FirstChild != null ? c.FirstChild.Value : "";
                                break;
                            case "rn1":
                                data.Rn1 = c.FirstChild != null ? c.FirstChild.Value : "";
                                break;
                            case "rn1Kor":
                                data.Rn1Kor = c.FirstChild != null ? c.FirstChild.Value : "";
                                break;
                        }
                    }
                    // Child elements whose names match no case are ignored, so extra fields in the
                    // XML do not affect the entry.
                    forecast.Data.Add(data);
                }
            }
            catch (Exception exception)
            {
                throw new WeatherParseException("동네예보 데이터 파싱이 실패하였습니다.", exception);
            }

            return forecast;
        }

        /// <summary>
        /// 값을 XPath 문자열 리터럴로 만든다.
        /// </summary>
        private static string XPathLiteral(string value)
        {
            // XPath string literals cannot escape quotes, so the quote style is chosen from the
            // content. A null value is treated as empty and becomes ''.
            if (value == null) value = "";
            // With no apostrophe, single quotes are used, so A becomes 'A'.
            if (value.IndexOf('\'') < 0) return "'" + value + "'";
            // With an apostrophe but no double quote, double quotes are used, so it's becomes
            // "it's".
            if (value.IndexOf('"') < 0) return "\"" + value + "\"";
            // When both kinds of quote occur, each apostrophe is split out as its own "'" argument
            // to concat. For example, a'b"c becomes concat('a',"'",'b"c'), which evaluates back to
            // the original value.
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }
    }
}
