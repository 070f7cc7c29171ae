// Stand-in for the IMS media server (not the real server): albums and files, each album a folder
// under Root and each file a file in its album's folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ImsServer
{
    public class Album
    {
        public long Id;
        public long ParentId;
        public string Name;
        public string Description = "";
    }

    public class Asset
    {
        public long Id;
        public long AlbumId;
        public string FileName;
        public long Size;
    }

    /// <summary>
    /// Not thread safe: the server holds its lock around every call. Album 0 is the top level.
    /// </summary>
    public class Store
    {
        public readonly string Root;
        public readonly Dictionary<long, Album> Albums = new Dictionary<long, Album>();
        public readonly Dictionary<long, Asset> Assets = new Dictionary<long, Asset>();
        private long _nextId = 1;

        /// <summary>
        /// What is already in the folder is loaded, so a restarted server keeps its albums.
        /// </summary>
        public Store(string root)
        {
            Root = Path.GetFullPath(root);
            Directory.CreateDirectory(Root);
            Load(0, Root);
        }

        private void Load(long parent, string dir)
        {
            foreach (string sub in Directory.GetDirectories(dir).OrderBy(d => d))
                Load(Add(new Album { ParentId = parent, Name = Path.GetFileName(sub) }).Id, sub);
            if (parent != 0)
                foreach (string file in Directory.GetFiles(dir).OrderBy(f => f))
                    Add(new Asset { AlbumId = parent, FileName = Path.GetFileName(file), Size = new FileInfo(file).Length });
        }

        private Album Add(Album album)
        {
            album.Id = _nextId++;
            Albums[album.Id] = album;
            return album;
        }

        private Asset Add(Asset asset)
        {
            asset.Id = _nextId++;
            Assets[asset.Id] = asset;
            return asset;
        }

        public string PathOf(Album album)
        {
            return album.ParentId == 0 ? Path.Combine(Root, album.Name) : Path.Combine(PathOf(Albums[album.ParentId]), album.Name);
        }

        public string PathOf(Asset asset)
        {
            return Path.Combine(PathOf(Albums[asset.AlbumId]), asset.FileName);
        }

        public IEnumerable<Album> ChildAlbums(long parent)
        {
            return Albums.Values.Where(a => a.ParentId == parent).OrderBy(a => a.Id);
        }

        public IEnumerable<Asset> ChildAssets(long album)
        {
            return Assets.Values.Where(a => a.AlbumId == album).OrderBy(a => a.Id);
        }

        public bool HasChildren(Album album)
        {
            return ChildAlbums(album.Id).Any() || ChildAssets(album.Id).Any();
        }

        public long Used
        {
            get { return Assets.Values.Sum(a => a.Size); }
        }

        /// <summary>
        /// A name must be one entry of a folder: not empty, not "." or "..", no path separator.
        /// </summary>
        public static bool ValidName(string name)
        {
            return !string.IsNullOrWhiteSpace(name) && name != "." && name != ".." && name.IndexOfAny(new[] { '/', '\\', '\0' }) < 0;
        }

        /// <summary>
        /// A valid name that no album or file in the same album has yet.
        /// </summary>
        public bool NameFree(string name, long album)
        {
            if (!ValidName(name))
                return false;
            return !ChildAlbums(album).Any(a => a.Name == name) && !ChildAssets(album).Any(a => a.FileName == name);
        }

        public Album CreateAlbum(long parent, string name, string description)
        {
            var album = new Album { ParentId = parent, Name = name, Description = description ?? "" };
            Directory.CreateDirectory(PathOf(album));
            return Add(album);
        }

        public void RenameAlbum(Album album, string name)
        {
            string old = PathOf(album);
            album.Name = name;
            Directory.Move(old, PathOf(album));
        }

        /// <summary>
        /// Removes the album with all below it and returns the bytes freed.
        /// </summary>
        public long DeleteAlbum(Album album)
        {
            long freed = 0;
            foreach (Album child in ChildAlbums(album.Id).ToList())
                freed += DeleteAlbum(child);
            foreach (Asset asset in ChildAssets(album.Id).ToList())
            {
                freed += asset.Size;
                Assets.Remove(asset.Id);
            }
            if (Directory.Exists(PathOf(album)))
                Directory.Delete(PathOf(album), true);
            Albums.Remove(album.Id);
            return freed;
        }

        /// <summary>
        /// A file of the same name in the album is replaced.
        /// </summary>
        public Asset StoreFile(Album album, string fileName, byte[] data)
        {
            Asset asset = ChildAssets(album.Id).FirstOrDefault(a => a.FileName == fileName) ?? Add(new Asset { AlbumId = album.Id, FileName = fileName });
            asset.Size = data.Length;
            File.WriteAllBytes(PathOf(asset), data);
            return asset;
        }

        public void RenameAsset(Asset asset, string name)
        {
            string old = PathOf(asset);
            asset.FileName = name;
            File.Move(old, PathOf(asset));
        }

        public long DeleteAsset(Asset asset)
        {
            File.Delete(PathOf(asset));
            Assets.Remove(asset.Id);
            return asset.Size;
        }
    }
}
