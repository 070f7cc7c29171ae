// Stand-in for the IMS media server (not the real server): the HTTP side. SOAP calls come to
// /soap/soap_server_uploadtool.tlxr and are answered rpc/encoded; files are posted to
// /soapfileupload.tlxr?album=N as multipart form data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;

namespace ImsServer
{
    public class Server : IDisposable
    {
        public const string Namespace = "urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/";
        private const string Cookie = "IMSSESSION";

        public readonly Options Options;
        public readonly Store Store;
        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, DateTime> _sessions = new Dictionary<string, DateTime>();
        private readonly object _lock = new object();

        public Server(Options options)
        {
            Options = options;
            Store = new Store(options.Folder);
            // Both names of this machine's loopback address, so a client may use either.
            _listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", options.Port));
            _listener.Prefixes.Add(string.Format("http://localhost:{0}/", options.Port));
        }

        public int SessionCount
        {
            get { lock (_lock) return _sessions.Count; }
        }

        public void Start()
        {
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            try
            {
                string path = context.Request.Url.AbsolutePath;
                byte[] body;
                if (context.Request.HttpMethod == "POST" && path == "/soap/soap_server_uploadtool.tlxr")
                    body = Soap(context);
                else if (context.Request.HttpMethod == "POST" && path == "/soapfileupload.tlxr")
                    body = Upload(context);
                else
                {
                    context.Response.StatusCode = 404;
                    body = new byte[0];
                }
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                context.Response.StatusCode = 500;
            }
            finally
            {
                context.Response.Close();
            }
        }

        /// <summary>
        /// The generic code for a call: the one forced on the command line, else NO_LOGIN without a
        /// session and SESSION_TIMEOUT when the session is older than the timeout.
        /// </summary>
        private string SessionState(HttpListenerRequest request, bool needsSession)
        {
            if (Options.ApiResult != "OK" || !needsSession)
                return Options.ApiResult;

            System.Net.Cookie cookie = request.Cookies[Cookie];
            DateTime started;
            if (cookie == null || !_sessions.TryGetValue(cookie.Value, out started))
                return "NO_LOGIN";
            if (DateTime.UtcNow - started > TimeSpan.FromSeconds(Options.SessionTimeout))
            {
                _sessions.Remove(cookie.Value);
                return "SESSION_TIMEOUT";
            }
            return "OK";
        }

        private byte[] Soap(HttpListenerContext context)
        {
            var request = new XmlDocument();
            request.Load(context.Request.InputStream);
            var ns = new XmlNamespaceManager(request.NameTable);
            ns.AddNamespace("soap", Response.SoapNs);
            XmlElement call = request.SelectSingleNode("/soap:Envelope/soap:Body/*", ns) as XmlElement;
            var args = call.ChildNodes.OfType<XmlElement>().ToDictionary(e => e.LocalName, e => e.InnerText);

            var response = new Response(call.LocalName);
            lock (_lock)
            {
                bool open = call.LocalName == "CheckVersion" || call.LocalName == "Login";
                string state = SessionState(context.Request, !open);
                if (state != "OK")
                    response.Result(state, "OK");
                else
                    Call(call.LocalName, args, context, response);
            }
            return response.ToBytes();
        }

        private static Value AlbumValue(Album a, Store store)
        {
            return new Value("AlbumSummary")
                .Add("m_nAlbumID", a.Id).Add("m_strName", a.Name).Add("m_strDescription", a.Description)
                .Add("m_nParentID", a.ParentId).Add("m_bHasChildren", store.HasChildren(a))
                .Add("m_bCanDelete", true).Add("m_bCanRename", true).Add("m_bCanCreateUnder", true)
                .Add("m_bCanUploadHere", true).Add("m_bPending", false);
        }

        private static Value AssetValue(Asset a)
        {
            return new Value("AssetSummary")
                .Add("m_nAssetID", a.Id).Add("m_nAlbumID", a.AlbumId).Add("m_strFilename", a.FileName)
                .Add("m_nFilesize", a.Size).Add("m_bCanDelete", true).Add("m_bCanRename", true).Add("m_bPending", false);
        }

        private string BaseUrl(HttpListenerRequest request)
        {
            return "http://" + request.UserHostName + "/";
        }

        private void Call(string name, Dictionary<string, string> args, HttpListenerContext context, Response r)
        {
            Album album;
            Asset asset;
            switch (name)
            {
                case "CheckVersion":
                    r.Result("OK", "OK").Part("versionDetails", new Value("VersionDetails")
                        .Add("m_strLatestVersion", Options.LatestVersion)
                        .Add("m_strURLForLatestVersion", Options.LatestUrl)
                        .Add("m_bRunningLatestVersion", new Version(args["strClientVersion"]) >= new Version(Options.LatestVersion))
                        .Add("m_bVersionIsCompatible", Options.Compatible)
                        .Add("m_strServiceVersion", Options.ServiceVersion)
                        .Add("m_nMaxFileSize", Options.MaxFileSize));
                    break;

                case "Login":
                    if (args["strUsername"] != Options.User)
                        r.Result("OK", "USER_NOT_FOUND").Part("userDetails", null).Part("userPermissions", null);
                    else if (args["strPassword"] != Options.Password)
                        r.Result("OK", "ACCESS_DENIED").Part("userDetails", null).Part("userPermissions", null);
                    else
                    {
                        string session = Guid.NewGuid().ToString("N");
                        _sessions[session] = DateTime.UtcNow;
                        context.Response.AppendHeader("Set-Cookie", Cookie + "=" + session + "; path=/");
                        var permissions = new Value("UserPermissions");
                        foreach (string p in new[] { "CreateTopLevelAlbum", "CreateSubAlbum", "DeleteTopLevelAlbum", "DeleteSubAlbum", "DeleteAsset", "RenameTopLevelAlbum", "RenameSubAlbum", "RenameAsset", "SeeQuota", "Upload", "CanUseMyPicturesButton", "HavePendingFilesButton" })
                            permissions.Add("m_b" + p, true);
                        r.Result("OK", "OK")
                            .Part("userDetails", new Value("UserDetails").Add("m_nUserID", 1L).Add("m_strUsername", Options.User)
                                .Add("m_strEmail", Options.User + "@localhost").Add("m_strDescription", ""))
                            .Part("userPermissions", permissions);
                    }
                    break;

                case "Logout":
                    _sessions.Remove(context.Request.Cookies[Cookie].Value);
                    r.Result("OK", "OK");
                    break;

                case "GetTopLevelAlbums":
                    r.Result("OK", "OK").Part("albums", Value.Array("AlbumSummary", Store.ChildAlbums(0).Select(a => AlbumValue(a, Store))));
                    break;

                case "GetAlbumsByParentAlbumID":
                    if (FindAlbum(args["nParentAlbumID"], r, out album))
                        r.Part("albums", Value.Array("AlbumSummary", Store.ChildAlbums(album.Id).Select(a => AlbumValue(a, Store))));
                    break;

                case "GetAssetsByAlbumID":
                    if (FindAlbum(args["nAlbumID"], r, out album))
                        r.Part("assets", Value.Array("AssetSummary", Store.ChildAssets(album.Id).Select(AssetValue)));
                    break;

                case "CreateNewTopLevelAlbum":
                    if (!Store.NameFree(args["strName"], 0))
                        r.Result("OK", "BAD_ALBUMDETAILS").Part("album", null);
                    else
                        r.Result("OK", "OK").Part("album", AlbumValue(Store.CreateAlbum(0, args["strName"], args["strDescription"]), Store));
                    break;

                case "CreateNewSubAlbum":
                    if (!FindAlbum(args["nParentAlbumID"], r, out album))
                        break;
                    if (!Store.NameFree(args["strName"], album.Id))
                        r.Result("OK", "BAD_ALBUMDETAILS").Part("album", null);
                    else
                        r.Part("album", AlbumValue(Store.CreateAlbum(album.Id, args["strName"], args["strDescription"]), Store));
                    break;

                case "RenameAlbum":
                    if (!FindAlbum(args["nAlbumID"], r, out album, false))
                        break;
                    if (!Store.NameFree(args["strNewName"], album.ParentId))
                        r.Result("OK", "BAD_ALBUMNAME").Part("album", null);
                    else
                    {
                        Store.RenameAlbum(album, args["strNewName"]);
                        r.Part("album", AlbumValue(album, Store));
                    }
                    break;

                case "DeleteAlbum":
                    if (FindAlbum(args["nAlbumID"], r, out album, false))
                        r.Part("nBytesFreed", Store.DeleteAlbum(album));
                    break;

                case "RenameAsset":
                    if (!FindAsset(args["nAssetID"], r, out asset))
                        break;
                    if (!Store.NameFree(args["strNewName"], asset.AlbumId))
                        r.Result("OK", "BAD_FILENAME").Part("asset", null);
                    else
                    {
                        Store.RenameAsset(asset, args["strNewName"]);
                        r.Part("asset", AssetValue(asset));
                    }
                    break;

                case "DeleteAsset":
                    if (FindAsset(args["nAssetID"], r, out asset))
                        r.Part("nBytesFreed", Store.DeleteAsset(asset));
                    break;

                case "GetQuotaDetails":
                    r.Result("OK", "OK").Part("quotaDetails", new Value("QuotaDetails")
                        .Add("m_nTotal", Options.Quota).Add("m_nUsed", Store.Used).Add("m_nNumberOfFiles", (long)Store.Assets.Count));
                    break;

                case "GetMyPicturesButtonDetails":
                    r.Result("OK", "OK").Part("details", new Value("MyPicturesButtonDetails").Add("m_strURL", BaseUrl(context.Request) + "mypictures.tlxr"));
                    break;

                case "GetPendingFilesButtonDetails":
                    r.Result("OK", "OK").Part("details", new Value("PendingFilesButtonDetails").Add("m_strURL", BaseUrl(context.Request) + "pendingfiles.tlxr"));
                    break;

                default:
                    r.Result("INTERNAL_ERROR", "API_ERROR");
                    break;
            }
        }

        /// <summary>
        /// Sets the result: OK when the album exists, ALBUM_NO_ID or ALBUM_NOT_FOUND otherwise.
        /// Album 0 is the top level, which can be listed and added to but not renamed or deleted.
        /// </summary>
        private bool FindAlbum(string id, Response r, out Album album, bool topLevel = true)
        {
            album = null;
            long n;
            if (!long.TryParse(id, out n) || n < 0)
                r.Result("OK", "ALBUM_NO_ID");
            else if (n == 0 && topLevel)
                album = new Album { Id = 0 };
            else if (!Store.Albums.TryGetValue(n, out album))
                r.Result("OK", "ALBUM_NOT_FOUND");
            if (album != null)
                r.Result("OK", "OK");
            return album != null;
        }

        private bool FindAsset(string id, Response r, out Asset asset)
        {
            asset = null;
            long n;
            if (!long.TryParse(id, out n))
                r.Result("OK", "ASSET_NO_ID");
            else if (!Store.Assets.TryGetValue(n, out asset))
                r.Result("OK", "ASSET_NOT_FOUND");
            else
                r.Result("OK", "OK");
            return asset != null;
        }

        /// <summary>
        /// Stores the one file of a multipart post in album N, within the quota and the largest
        /// file size.
        /// </summary>
        private byte[] Upload(HttpListenerContext context)
        {
            var request = context.Request;
            byte[] body;
            using (var buffer = new MemoryStream())
            {
                request.InputStream.CopyTo(buffer);
                body = buffer.ToArray();
            }

            string fileName;
            byte[] data = Multipart.FirstFile(request.ContentType, body, out fileName);

            string api, action = "OK";
            Album album = null;
            Asset asset = null;
            lock (_lock)
            {
                api = SessionState(request, true);
                long id;
                if (api != "OK")
                    action = "OK";
                else if (!long.TryParse(request.QueryString["album"], out id))
                    action = "ALBUM_NO_ID";
                else if (!Store.Albums.TryGetValue(id, out album))
                    action = "ALBUM_NOT_FOUND";
                else if (data == null)
                    action = "UPLOAD_FAILED";
                else if (!Store.ValidName(fileName) || Store.ChildAlbums(id).Any(a => a.Name == fileName))
                    action = "BAD_FILENAME";
                else if (data.Length > Options.MaxFileSize)
                    action = "UPLOAD_FAILED";
                else if (Store.Used + data.Length - Store.ChildAssets(id).Where(a => a.FileName == fileName).Sum(a => a.Size) > Options.Quota)
                    action = "OVER_QUOTA";
                else
                    asset = Store.StoreFile(album, fileName, data);
            }

            var xml = new StringBuilder("<dorretro><upload-result");
            Action<string, object> attribute = (n, v) => xml.AppendFormat(" {0}=\"{1}\"", n, System.Security.SecurityElement.Escape(Convert.ToString(v)));
            attribute("apiresult", api);
            attribute("actionresult", action);
            attribute("albumid", asset == null ? 0 : asset.AlbumId);
            attribute("assetid", asset == null ? 0 : asset.Id);
            attribute("filesize", asset == null ? 0 : asset.Size);
            attribute("filename", asset == null ? fileName : asset.FileName);
            attribute("pending", "false");
            xml.Append("/></dorretro>");
            return Encoding.UTF8.GetBytes(xml.ToString());
        }
    }
}
