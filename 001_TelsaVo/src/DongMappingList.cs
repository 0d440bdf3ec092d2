/*
 * Loads dong mappings from an XML file into an in-memory list and finds the mapping that covers a
 * given dong code. Load must run before SearchMapping can find anything. Each Load appends to the
 * same list rather than replacing it, so loading twice keeps both sets and SearchMapping returns
 * the earlier match.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TelsaVo.UI;
using DalsaLia.Utils;
using DalsaLia.Weather;
using DalsaLia.Weather.Forecast;
using DalsaLia.Weather.Observe;
using DalsaLia.Weather.Warn;
using System.Xml;

namespace TelsaVo
{
    class DongMappingList
    {
        /// <summary>
        /// Kept in file order, which decides which entry SearchMapping returns when several cover
        /// the same code.
        /// </summary>
        private List<DongMapping> mappingList;

        public List<DongMapping> MappingList
        {
            get { return mappingList; }
            set { mappingList = value; }
        }

        public DongMappingList()
        {
            mappingList = new List<DongMapping>();
        }

        /// <summary>
        /// Compares only the first five characters of dongCode, so it must be non-null and at least
        /// five long. A range entry matches when that prefix sorts between StartCode and EndCode
        /// inclusive, and for equal-length digit strings this follows numeric order. An entry with
        /// an empty EndCode needs an exact match. For example, "1111051500" gives "11110", which
        /// matches "11110-11140". The first match in list order wins, and no match returns null.
        /// </summary>
        public DongMapping SearchMapping(string dongCode)
        {
            DongMapping mapping = null;
            bool find = false;
            string code = dongCode.Substring(0, 5);
            foreach (DongMapping each in mappingList)
            {
                if (!each.EndCode.Equals(""))
                {
                    if (code.CompareTo(each.StartCode) >= 0 && code.CompareTo(each.EndCode) <= 0)
                    {
                        find = true;
                    }
                }
                else
                {
                    if (code.Equals(each.StartCode))
                    {
                        find = true;
                    }
                }
                if (find)
                {
                    mapping = each;
                    break;
                }
            }
            return mapping;
        }

        /// <summary>
        /// Each child of the root element becomes one DongMapping. Each recognised child element
        /// sets the property of the same name, an element with no first child sets an empty string,
        /// and unknown names are ignored. A repeated element name overwrites the earlier value.
        /// </summary>
        public void Load(string xmlPath)
        {
            try
            {
                XmlDocument sourceDom = new XmlDocument();
                sourceDom.LoadXml(FileUtils.ReadFileString(xmlPath, Encoding.UTF8));

                XmlElement sourceRootElement = sourceDom.DocumentElement;

                foreach (XmlNode node in sourceRootElement.ChildNodes)
                {
                    DongMapping mapping = new DongMapping();
                    foreach (XmlNode subNode in node.ChildNodes)
                    {
                        switch (subNode.Name)
                        {
                            case "code":
                                mapping.Code = (subNode.FirstChild != null) ? subNode.FirstChild.Value : "";
                                break;

                            case "name":
                                mapping.Name = (subNode.FirstChild != null) ? subNode.FirstChild.Value : "";
                                break;

                            case "address":
                                mapping.Address = (subNode.FirstChild != null) ? subNode.FirstChild.Value : "";
                                break;

                            case "sumStn":
                                mapping.SumStn = (subNode.FirstChild != null) ? subNode.FirstChild.Value : "";
                                break;

                            case "weeklyStn":
                                mapping.WeeklyStn = (subNode.FirstChild != null) ? subNode.FirstChild.Value : "";
                                break;

                            case "nowStn":
                                mapping.NowStn = (subNode.FirstChild != null) ? subNode.FirstChild.Value : "";
                                break;

                            case "recentStn":
                                mapping.RecentStn = (subNode.FirstChild != null) ? subNode.FirstChild.Value : "";
                                break;

                            case "weekendStn":
                                mapping.WeekendStn = (subNode.FirstChild != null) ? subNode.FirstChild.Value : "";
                                break;

                            case "subCode":
                                mapping.SubCode = (subNode.FirstChild != null) ? subNode.FirstChild.Value : "";
                                break;

                            case "excludes":
                                mapping.Excludes = (subNode.FirstChild != null) ? subNode.FirstChild.Value : "";
                                break;
                            default:
                                break;
                        }
                    }
                    // The mapping is added even when none of its elements were recognised.
                    mappingList.Add(mapping);
                }
            }
            catch (Exception e)
            {
                // Any failure in reading or parsing is rethrown as a new Exception with the
                // original as InnerException, and entries added before the failure stay in the
                // list.
                throw new Exception("매핑정보 파싱이 실패하였습니다.", e);
            }
        }


    }
}
