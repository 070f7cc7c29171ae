/*
 * Declares shell32's SHGetFileInfo, the SHFILEINFO struct it fills, and constants for its flag and
 * file attributes.
 */
using System;
using System.Runtime.InteropServices;

namespace IxriTix.COM
{
    public class Shell32
    {
        public const int MAX_PATH = 260;
        public const int NAMESIZE = 80;

        /// <summary>
        /// With this flag SHGetFileInfo uses the attributes passed in instead of reading the file,
        /// so the path need not exist.
        /// </summary>
        public const uint SHGFI_USEFILEATTRIBUTES = 0x000000010;
        public const uint FILE_ATTRIBUTE_DIRECTORY = 0x00000010;
        public const uint FILE_ATTRIBUTE_NORMAL = 0x00000080;

        [StructLayout(LayoutKind.Sequential)]
        public struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            /// <summary>
            /// Fixed inline buffers of MAX_PATH and NAMESIZE characters keep the struct's size
            /// matching the native layout.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = NAMESIZE)]
            public string szTypeName;
        };

        [DllImport("shell32.dll")]
        public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);
    }
}
