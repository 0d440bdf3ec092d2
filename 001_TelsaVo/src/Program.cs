using System;
using System.Windows.Forms;

namespace TelsaVo
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [MTAThread]
        static void Main(string[] args)
        {
            // An optional first argument is parsed as an unsigned 32-bit number and passed as an
            // IntPtr. Without arguments the form gets IntPtr.Zero, and non-numeric text throws.
            Application.Run(new WeatherForm(args.Length == 0 ? IntPtr.Zero : (IntPtr)Convert.ToUInt32(args[0])));
        }
    }

}
