using System;
using System.Drawing;
using TelsaVo.Native;
using System.Drawing.Imaging;
using DalsaLia.Utils;
using System.Collections;
using System.Reflection;

namespace TelsaVo
{
    public static class ImageFactory
    {
        private static Hashtable repositary = new Hashtable();

        /// <summary>
        /// Bitmaps are kept per width and name, and this class never removes or disposes them.
        /// Width 240 and "a.png" load TelsaVo.Resources.size240.a.png.
        /// </summary>
        public static Image GetImage(int scaleWidth, string name)
        {
            string key = scaleWidth.ToString() + "." + name;
            if (!repositary.Contains(key))
            {
                repositary[key] = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("TelsaVo.Resources.size" + scaleWidth + "." + name));
            }
            return (Image)repositary[key];
        }
    }
}
