/*
 * Keeps icons in a WinForms ImageList shared with a TreeView and hands out the string keys that
 * nodes use to pick their images. Every add or remove is run on the tree's UI thread through
 * Control.Invoke, under a reader-writer lock whose read side serves key lookups. Subclasses choose
 * per-file keys in AddFileIcon. The folder, volume and symlink getters use fixed keys and fetch
 * the shell icon only on first request. GetBitmapImageForKey converts a stored image into a frozen
 * WPF BitmapImage and memoizes the result.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Windows.Media.Imaging;

namespace IxriTix
{
    public abstract class IconListManager
    {
        /// <summary>
        /// Static, so one lock guards the ImageLists of every manager instance, even instances
        /// wrapping different lists; the -1 passed to each acquire means wait without timeout.
        /// </summary>
        private static ReaderWriterLock _listLock = new ReaderWriterLock();
        private ImageList _list;
        private TreeView _tree;

        /// <summary>
        /// Type codes for GetIcon; SHORTCUT has no case there and gets the folder icon.
        /// </summary>
        public const short FOLDER = 1;
        public const short SYMLINK = 2;
        public const short VOLUME = 3;
        public const short SHORTCUT = 4;

        public abstract string AddFileIcon(string filePath);
        public abstract string AddFileIcon(string filePath, bool bFast);
        
        public IconListManager(TreeView tree, ImageList list)
        {
            _list = list;
            _tree = tree;
        }

        /// <summary>
        /// WPF conversions of ImageList entries under the same keys, guarded by the writer lock in
        /// GetBitmapImageForKey.
        /// </summary>
        private Dictionary<string, BitmapImage> _wpfImageList = new Dictionary<string, BitmapImage>();

        protected void DoAddIconImplementation(string strKey, Icon img)
        {
            _listLock.AcquireWriterLock(-1);
            try
            {
                _list.Images.Add(strKey, img);
            }
            finally
            {
                _listLock.ReleaseWriterLock();
            }
        }

        private delegate void DoAddIconCallBack(string strKey, Icon img);

        /// <summary>
        /// Control.Invoke blocks the caller until the add has run on the thread that owns the
        /// tree's handle, so the key is present by the time this returns normally.
        /// </summary>
        protected void DoAddIcon(string strKey, Icon img)
        {
            _tree.Invoke(new DoAddIconCallBack(DoAddIconImplementation), new object[] { strKey, img });
        }

        protected void DoAddIconImplementation(string strKey, System.Drawing.Image img)
        {
            _listLock.AcquireWriterLock(-1);
            try
            {
                _list.Images.Add(strKey, img);
            }
            finally
            {
                _listLock.ReleaseWriterLock();
            }
        }

        private delegate void DoAddImageCallBack(string strKey, System.Drawing.Image img);

        protected void DoAddIcon(string strKey, System.Drawing.Image img)
        {
            _tree.Invoke(new DoAddImageCallBack(DoAddIconImplementation), new object[] { strKey, img });
        }

        protected void DoRemoveByKeyImplementation(string strKey)
        {
            _listLock.AcquireWriterLock(-1);
            try
            {
                _list.Images.RemoveByKey(strKey);
            }
            finally
            {
                _listLock.ReleaseWriterLock();
            }
        }

        private delegate void DoRemoveByKeyCallBack(string strKey);

        /// <summary>
        /// Runs the removal on the tree's thread and waits for it, like DoAddIcon.
        /// </summary>
        protected void DoRemoveByKey(string strKey)
        {
            _tree.Invoke(new DoRemoveByKeyCallBack(DoRemoveByKeyImplementation), new object[] { strKey });
        }

        /// <summary>
        /// The read lock lets several threads check keys at once while keeping writers out.
        /// </summary>
        protected bool HaveIconForKey(string key)
        {
            _listLock.AcquireReaderLock(-1);
            try
            {
                return _list.Images.ContainsKey(key);
            }
            finally
            {
                _listLock.ReleaseReaderLock();
            }
        }

        public string GetFolderIcon()
        {
            return GetFolderIcon(@"C:\WINDOWS");
        }

        /// <summary>
        /// All folders share one fixed key, so the icon comes from whichever path is asked for
        /// first; later calls only return the key.
        /// </summary>
        public string GetFolderIcon(string strPath)
        {
            string key = "????Folder????";

            if (!HaveIconForKey(key))
            {
                DoAddIcon(key, IconReader.GetFolderIcon(strPath));
            }

            return key;
        }

        public string GetVolumeIcon(string strPath)
        {
            string key = "????VOLUME????";

            if (!HaveIconForKey(key))
            {
                DoAddIcon(key, IconReader.GetVolumeIcon(strPath));
            }

            return key;
        }

        public string GetSymlinkIcon(string strPath)
        {
            string key = "????SYMLINK????";

            if (!HaveIconForKey(key))
            {
                DoAddIcon(key, IconReader.GetSymlinkIcon(strPath));
            }

            return key;
        }

        /// <summary>
        /// Unknown codes, including SHORTCUT (4), fall back to the folder key; for example,
        /// GetIcon(p, 4) returns the same key as GetFolderIcon(p).
        /// </summary>
        public string GetIcon(string strPath, short nType)
        {
            switch (nType)
            {
                case FOLDER:
                    return GetFolderIcon(strPath);

                case VOLUME:
                    return GetVolumeIcon(strPath);

                case SYMLINK:
                    return GetSymlinkIcon(strPath);

                default:
                    return GetFolderIcon(strPath);
            }
        }

        public BitmapImage GetBitmapImageForKey(string key)
        {
            // Takes the writer side because a miss adds to _wpfImageList, which also serializes
            // the conversions.
            _listLock.AcquireWriterLock(-1);
            try
            {
                BitmapImage img;
                if (!_wpfImageList.TryGetValue(key, out img))
                {
                    Image i = _list.Images[key];
                    // A missing key gives null and is not memoized, so a later call retries once
                    // the icon has been added.
                    if (i == null)
                        return null;

                    img = new BitmapImage();
                    img.BeginInit();
                    System.IO.MemoryStream m = new System.IO.MemoryStream();
                    i.Save(m, System.Drawing.Imaging.ImageFormat.Tiff);
                    // Save leaves the stream at its end; rewinding lets the decoder read from the
                    // start.
                    m.Seek(0, System.IO.SeekOrigin.Begin);

                    img.StreamSource = m;
                    img.EndInit();
                    // Freezing makes the cached image read-only, so WPF code on any thread can
                    // share it.
                    img.Freeze();

                    _wpfImageList[key] = img;
                }

                return img;
            }
            finally
            {
                _listLock.ReleaseWriterLock();
            }
        }
    }
}
