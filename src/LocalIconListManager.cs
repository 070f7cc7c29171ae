/*
 * Supplies ImageList keys for local files in two modes. The fast mode shares one generic icon per
 * extension. The other mode stores each file's own icon under its full path and rebuilds it once
 * the file has been written after the recorded time.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

namespace IxriTix
{
    public class LocalIconListManager : IconListManager
    {
        private Dictionary<string, DateTime> _writeTime = new Dictionary<string, DateTime>();
        /// <summary>
        /// Extensions already handled in fast mode, so repeats skip even the locked ImageList
        /// check.
        /// </summary>
        private Dictionary<string, bool> _cache = new Dictionary<string, bool>();

        public LocalIconListManager(TreeView tree, ImageList list) : base(tree, list)
        {
        }

        public override string AddFileIcon(string filePath)
        {
            return AddFileIcon(filePath, true);
        }

        public override string AddFileIcon(string filePath, bool bFast)
        {
            if (bFast)
            {
                // If we're doing a 'fast' local scan, cache by file extension
                // and only build a new icon if we haven't seen this extension yet.
                string strExt = Path.GetExtension(filePath);
                // GetExtension keeps the dot, so "C:\docs\report.pdf" gives the key ".pdf" and the
                // name "a..pdf".
                string strFilename = "a." + strExt;
                if (!_cache.ContainsKey(strExt))
                {
                    if (!HaveIconForKey(strExt))
                    {
                        DoAddIcon(strExt, IconReader.GetGenericFileIcon(strFilename));
                    }
                    _cache[strExt] = true;
                }

                return strExt;
            }
            else
            {
                FileInfo i = new FileInfo(filePath);

                if (HaveIconForKey(filePath))
                {
                    DateTime writeTime;
                    // The stored icon is reused only if the file still exists, its write time was
                    // recorded and it has not been written since; any other case rebuilds the
                    // icon.
                    if (i.Exists && _writeTime.TryGetValue(filePath, out writeTime) && i.LastWriteTimeUtc <= writeTime)
                        return filePath;

                    // Remove the old entry
                    DoRemoveByKey(filePath);
                }

                using (System.Drawing.Icon icon = IconReader.GetRealFileIcon(filePath))
                {
                    DoAddIcon(filePath, icon.ToBitmap());
                }
                // Missing files get no recorded write time, so each later call rebuilds their
                // icon.
                if (i.Exists)
                    _writeTime[filePath] = i.LastWriteTimeUtc;
                return filePath;
            }
        }
    }
}
