/*
 * Keeps the user's favorite areas and the warning-notification setting, and moves them to and from
 * an XML file. Load must be called first: it records the path that SaveConfig later writes back
 * to, and it appends each area element under system/favorite as an AreaCode, so a second Load adds
 * duplicates to the existing list. SaveConfig rebuilds the whole document from memory and
 * overwrites the file, writing the elements Load reads.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using DalsaLia.Utils;
using System.Xml.Serialization;

namespace TelsaVo
{
    public class SystemConfig
    {
        private string configXmlPath;
        private List<AreaCode> favoriteList;

        private NotifyFlag warningNotify;
        
        public List<AreaCode> FavoriteList
        {
            get { return favoriteList; }
            set { favoriteList = value; }
        }

		public NotifyFlag WarningNotify
		{
			get { return warningNotify; }
			set { warningNotify = value; }
		}
        public SystemConfig()
        {
            favoriteList = new List<AreaCode>();
			// Default for a fresh object; Load replaces it and falls back to ON, not OFF, when the
			// file has no usable notify value.
			warningNotify = NotifyFlag.OFF;
        }
        public void SaveConfig()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement system = doc.CreateElement("system");

            XmlElement favorite = doc.CreateElement("favorite");
            // Each area becomes one area element with nine child elements in fixed order; a null
            // string property produces an empty element, which Load reads back as an empty string.
            for(int i = 0; i < favoriteList.Count; i++)
            {
                XmlElement areaElem = doc.CreateElement("area");
                XmlElement elem = null; 

                    elem = doc.CreateElement("x");
                    elem.InnerText = favoriteList[i].X.ToString();
                areaElem.AppendChild(elem);

                    elem = doc.CreateElement("y");
                    elem.InnerText = favoriteList[i].Y.ToString();
                areaElem.AppendChild(elem);

                    elem = doc.CreateElement("code");
                    elem.InnerText = favoriteList[i].Code;
                areaElem.AppendChild(elem);

                    elem = doc.CreateElement("sido");
                    elem.InnerText = favoriteList[i].Sido;
                areaElem.AppendChild(elem);

                    elem = doc.CreateElement("gugun");
                    elem.InnerText = favoriteList[i].Gugun;
                areaElem.AppendChild(elem);

                    elem = doc.CreateElement("dong");
                    elem.InnerText = favoriteList[i].Dong;
                areaElem.AppendChild(elem);

                    elem = doc.CreateElement("address");
                    elem.InnerText = favoriteList[i].Address;
                areaElem.AppendChild(elem);

                    elem = doc.CreateElement("stnId");
                    elem.InnerText = favoriteList[i].StnId;
                areaElem.AppendChild(elem);

                    elem = doc.CreateElement("weekForecastCode");
                    elem.InnerText = favoriteList[i].WeekForecastCode;
                areaElem.AppendChild(elem);

                favorite.AppendChild(areaElem);
            }
            system.AppendChild(favorite);

			XmlElement warning = doc.CreateElement("warning");
			XmlElement notify = doc.CreateElement("notify");
			// Written lower-case, e.g. "off"; Load parses case-insensitively, so the value
			// round-trips.
			notify.InnerText = warningNotify.ToString().ToLower();

			warning.AppendChild(notify);

			system.AppendChild(warning);

            doc.AppendChild(system);

            // configXmlPath is only set by Load; without a prior Load the save has no target path.
            doc.Save(configXmlPath);
        }

        public void Load(String xmlPath)
        {
            try
            {
                configXmlPath = xmlPath;
                XmlDocument doc = new XmlDocument();
				String xml = FileUtils.ReadFileString(xmlPath, Encoding.UTF8);
				doc.LoadXml(xml);

                XmlElement root = doc.DocumentElement;
                // The leading // matches area elements under any system/favorite path in the
                // document, not only at the root.
                XmlNodeList favoriteNodes = root.SelectNodes("//system/favorite/area");
                foreach (XmlNode node in favoriteNodes)
                {
                    AreaCode area = new AreaCode();

					foreach (XmlNode childNode in node.ChildNodes)
					{
                        // Unknown element names are ignored. An empty text element, as SaveConfig
                        // writes for an empty or null value, gives an empty string. A missing or
                        // non-numeric x or y makes the whole load fail.
                        switch (childNode.Name)
                        {
                            case "x":
                                area.X = int.Parse(childNode.FirstChild.Value);
                                continue;
                            case "y":
                                area.Y = int.Parse(childNode.FirstChild.Value);
                                continue;
                            case "code":
                                area.Code = childNode.InnerText;
                                continue;
                            case "sido":
                                area.Sido = childNode.InnerText;
                                continue;
                            case "gugun":
                                area.Gugun = childNode.InnerText;
                                continue;
                            case "dong":
                                area.Dong = childNode.InnerText;
                                continue;
                            case "address":
                                area.Address = childNode.InnerText;
                                continue;
                            case "stnId":
                                area.StnId = childNode.InnerText;
                                continue;
                            case "stnName":
                                continue;
                            case "weekForecastCode":
                                area.WeekForecastCode = childNode.InnerText;
                                continue;
                        };
					}
                    // Areas are added even if some elements are missing; absent properties keep
                    // their defaults, 0 for X and Y and null for strings.
                    favoriteList.Add(area);
                }
				XmlNodeList warnNotifyNodes = root.SelectNodes("//system/warning/notify");
				// A missing notify node, an empty one (FirstChild is null) or a name that is not a
				// NotifyFlag member all give ON; this inner failure does not abort the load.
				if( warnNotifyNodes.Count > 0 )
				{
					try
					{
						warningNotify = (NotifyFlag)Enum.Parse(typeof(NotifyFlag), warnNotifyNodes.Item(0).FirstChild.Value, true);
					}
					catch (Exception)
					{
						warningNotify = NotifyFlag.ON;
					}
				}
				else
				{
					warningNotify = NotifyFlag.ON;
				}
            }
            catch (Exception e)
            {
                // Any other failure, such as an unreadable file, malformed XML or a bad x or y, is
                // rethrown wrapped with the original as inner exception; areas parsed before the
                // failure stay in FavoriteList.
                throw new Exception("시스템 설정 파싱이 실패하였습니다.", e); 
            }
        }
    }
}
