using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

namespace IxriTix
{
    /// <summary>
    /// Remote entries are never on disk, so icons are always chosen by extension alone.
    /// </summary>
    public class RemoteIconListManager : IconListManager
    {
        private Dictionary<string, bool> _cache = new Dictionary<string, bool>();

        public RemoteIconListManager(TreeView tree, ImageList list) : base(tree, list)
        {
        }

        public override string AddFileIcon(string filePath, bool bFast)
        {
            return AddFileIcon(filePath);
        }

        public override string AddFileIcon(string filePath)
        {
            // Sometimes we're asked about invalid names; if that happens,
            // just use the blank icon.
            string strExt = "";
            try
            { 
                // Path.GetExtension throws for names with invalid path characters; the empty
                // extension is used instead.
                strExt = Path.GetExtension(filePath);
            }
            catch (Exception)
            {
            }

            string strFilename = "a." + strExt;

            // Cache by file extension and only build a new icon if we
            // haven't seen this extension yet.
            if (!_cache.ContainsKey(strExt))
            {
                // Checks the file path key but adds under the extension key.
                if (!HaveIconForKey(filePath))
                {
                    // The remote server doesn't give us extensions, so we need to use file names ("a.blah").
                    DoAddIcon(strExt, IconReader.GetGenericFileIcon(strFilename));
                }
                _cache[strExt] = true;
            }

            // Returns the key the icon was stored under.
            return strExt;
        }
    }
}
