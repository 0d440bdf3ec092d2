// Stands in for the window messages of the device's forms library. There is no device window
// system here, so a sent message goes nowhere.
using System;

namespace Microsoft.WindowsCE.Forms
{
    public struct Message
    {
        private IntPtr hWnd;
        private int msg;
        private IntPtr wParam;
        private IntPtr lParam;

        public static Message Create(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            Message message = new Message();
            message.hWnd = hWnd;
            message.msg = msg;
            message.wParam = wParam;
            message.lParam = lParam;
            return message;
        }
    }

    public class MessageWindow
    {
        public static void SendMessage(ref Message m)
        {
        }
    }
}
