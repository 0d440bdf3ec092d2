using System.Collections.Generic;
using System.Text;
using DalsaLia.Utils;

namespace TelsaVo
{
    /// <summary>
    /// Dongs loaded from dong_list.txt (UTF-8), one a line with the ten tab-separated fields of
    /// DfsPoint's constructor in the same order.
    /// </summary>
    public class DfsPointList
    {
        private List<DfsPoint> points;

        public List<DfsPoint> Points
        {
            get { return points; }
            set { points = value; }
        }

        public DfsPointList()
        {
            points = new List<DfsPoint>();
        }

        public void Load(string path)
        {
            foreach (string line in FileUtils.ReadFileStringList(path, Encoding.UTF8))
            {
                string[] f = line.Split('\t');
                points.Add(new DfsPoint(f[0], f[1], f[2], f[3], f[4], f[5], f[6], f[7], f[8], f[9]));
            }
        }
    }
}
