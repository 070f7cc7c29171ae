using System;
using System.Runtime.InteropServices;
using System.Drawing;

namespace IxriTix
{
    public class IconReader
    {
        private static Object _lock = new object();

        /// <summary>
        /// Falls back to the extension-based icon when the shell cannot read the file itself.
        /// </summary>
        public static Icon GetRealFileIcon(string name)
        {
            // Try to get the file's own icon; if that fails use the 'generic'
            // version.
            try
            {
                // Flags 0 ask the shell to inspect the real file, so the path must exist and be
                // readable.
                return _GetIcon(name, 0, COM.Shell32.FILE_ATTRIBUTE_NORMAL);
            }
            catch (Exception)
            {
                return GetGenericFileIcon(name);
            }
        }

        // Make an icon for a file based on its extension
        public static Icon GetGenericFileIcon(string name)
        {
            // With SHGFI_USEFILEATTRIBUTES the file need not exist; only the extension and the
            // given attribute decide the icon.
            return _GetIcon(name, COM.Shell32.SHGFI_USEFILEATTRIBUTES, COM.Shell32.FILE_ATTRIBUTE_NORMAL);
        }

        public static Icon GetFolderIcon()
        {
            // Any existing directory path works here; the directory attribute is what picks the
            // folder icon.
            return GetFolderIcon(@"C:\WINDOWS");
        }
        
        public static Icon GetFolderIcon(string name)
        {
            return _GetIcon(name, COM.Shell32.SHGFI_USEFILEATTRIBUTES, COM.Shell32.FILE_ATTRIBUTE_DIRECTORY);
        }

        public static Icon GetVolumeIcon(string name)
        {
            // Uses the same directory attribute as folders, so volumes get the folder icon.
            return _GetIcon(name, COM.Shell32.SHGFI_USEFILEATTRIBUTES, COM.Shell32.FILE_ATTRIBUTE_DIRECTORY);
        }

        public static Icon GetSymlinkIcon(string name)
        {
            // Symlinks also get the plain folder icon.
            return _GetIcon(name, COM.Shell32.SHGFI_USEFILEATTRIBUTES, COM.Shell32.FILE_ATTRIBUTE_DIRECTORY);
        }

        /// <summary>
        /// Fetches the icon for a file using the native Shell32 API
        /// </summary>
        /// <param name="name">The item to fetch the icon for.</param>
        /// <param name="flags">Flags for SHGetFileInfo.  SHGFI_ICON and SHGFI_SMALLICON are added.</param>
        /// <param name="attr">File attributes</param>
        private static Icon _GetIcon(string name, uint flags, uint attr)
        {
            COM.Shell32.SHFILEINFO shinfo = new COM.Shell32.SHFILEINFO();

            // Always ask for the small icon handle.
            flags |= 0x101; // SHGFI_ICON | SHGFI_SMALLICON

            Icon iconRetVal = null;

            // SHGetFileInfo is not thread safe, so we need to add a lock here.
            lock (_lock)
            {
                try
                {
                    // Passing Marshal.SizeOf(shinfo) is required so the native call knows the
                    // struct size it may fill.
                    COM.Shell32.SHGetFileInfo(name, attr, ref shinfo, (uint)Marshal.SizeOf(shinfo), flags);
                    // Clone copies the icon into managed ownership so the native handle can be
                    // destroyed on the next line.
                    iconRetVal = (Icon)Icon.FromHandle(shinfo.hIcon).Clone();
                    COM.User32.DestroyIcon(shinfo.hIcon);
                }
                catch
                {
                    // Retries with a null path; the attributes alone then decide the icon.
                    COM.Shell32.SHGetFileInfo(null, attr, ref shinfo, (uint)Marshal.SizeOf(shinfo), flags);
                    iconRetVal = (Icon)Icon.FromHandle(shinfo.hIcon).Clone();
                    COM.User32.DestroyIcon(shinfo.hIcon);
                }
            }

            return iconRetVal;
        }
    }
}
