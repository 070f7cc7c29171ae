/*
 * Frees an icon handle, such as the hIcon that SHGetFileInfo fills in, and returns false on
 * failure.
 */
using System;
using System.Runtime.InteropServices;

namespace IxriTix.COM
{
    public class User32
    {
        [DllImport("user32.dll")]
        public static extern bool DestroyIcon(IntPtr hIcon);
    }
}
