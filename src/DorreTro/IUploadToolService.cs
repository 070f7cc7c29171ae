using System;
using System.Net;

namespace IxriTix.DorreTro
{
    /// <summary>
    /// The server's upload tool service, at one protocol level. Each call returns the result type
    /// that Connection's ThrowExceptions overload for it takes.
    /// </summary>
    public interface IUploadToolService : IDisposable
    {
        string Url { get; set; }
        IWebProxy Proxy { get; set; }
        CookieContainer CookieContainer { get; set; }
        ICredentials Credentials { get; set; }

        /// <summary>
        /// Gives a request of this service, or an upload beside it, the service's cookies,
        /// credentials and proxy, so it rides the same server session through the same proxy.
        /// </summary>
        void MangleWebRequest(HttpWebRequest request, bool keepAlive, CookieContainer cookies);

        SimpleActionResult CheckVersion(string strClientVersion, out VersionDetails versionDetails);
        LoginResult Login(string strUsername, string strPassword, out UserDetails userDetails, out UserPermissions userPermissions);
        SimpleActionResult LogoutWrapper();
        SimpleActionResult GetTopLevelAlbums(out AlbumSummary[] albums);
        GetAlbumsByParentAlbumIDResult GetAlbumsByParentAlbumID(long nParentAlbumID, out AlbumSummary[] albums);
        GetAssetsByAlbumIDResult GetAssetsByAlbumID(long nAlbumID, out AssetSummary[] assets);
        CreateNewTopLevelAlbumResult CreateNewTopLevelAlbum(string strName, string strDescription, out AlbumSummary album);
        CreateNewSubAlbumResult CreateNewSubAlbum(string strName, string strDescription, long nParentAlbumID, out AlbumSummary album);
        RenameAlbumResult RenameAlbum(long nAlbumID, string strNewName, out AlbumSummary album);
        DeleteAlbumResult DeleteAlbumWrapper(long nAlbumID, out long nBytesFreed);
        RenameAssetResult RenameAsset(long nAssetID, string strNewName, out AssetSummary asset);
        DeleteAssetResult DeleteAssetWrapper(long nAssetID, out long nBytesFreed);
        SimpleActionResult GetQuotaDetails(out QuotaDetails quotaDetails);
        SimpleActionResult GetMyPicturesButtonDetails(out MyPicturesButtonDetails details);
        SimpleActionResult GetPendingFilesButtonDetails(out PendingFilesButtonDetails details);
    }
}
