/*
 * Wraps a SOAP upload-tool service session. It connects and logs in, checks the client version and
 * compatibility level, caches the album and asset tree, and runs uploads and album or asset edits
 * as queued background jobs. Every service call goes through HandleGenericErrors, which retries
 * network timeouts, logs in again after a session timeout, and turns result codes into typed
 * exceptions through the ThrowExceptions overloads. The nested JobManagerImp keeps a linked list
 * of jobs, and Churn starts ready jobs up to a concurrency limit. Prerequisites make a folder's
 * album exist before its contents start, and each finished job calls Churn again. The cache
 * dictionaries share one lock with the soap handlers, which update them after each successful
 * server change, and Dispose logs out on a background thread once registered workers finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.IO;
using System.Threading;
using System.Xml;

using IxriTix.DorreTro;
using IxriTix.JobManager;
using IxriTix.Tasks;
using System.Windows.Forms;
using System.Web.Services.Protocols;
using System.ComponentModel;
using System.Security.Cryptography;

namespace IxriTix
{
    /// <summary>
    /// Construction does the whole handshake, so a constructed instance is already logged in.
    /// Failures to reach the server surface as ConnectionErrorException with a message meant for
    /// the user.
    /// </summary>
    public class Connection : IDisposable
    {
        /// <summary>
        /// Bounds both the service call attempts in HandleGenericErrors and the logout attempts in
        /// DisposeNow. With 5, a service call is invoked at most five times.
        /// </summary>
        private const int NUM_RETRIES = 5;
        /// <summary>
        /// Sent to the server by CheckVersion, whose reply says whether this is the latest client
        /// and whether it is still compatible.
        /// </summary>
        private const string THISDLLVERSION = "6.1.2.2";

        #region Error Handling
        /// <summary>
        /// Wraps one service call so HandleGenericErrors can invoke it again on retry. The lambdas
        /// capture out variables, so each attempt overwrites the values the caller reads
        /// afterwards.
        /// </summary>
        protected delegate resultType APICall<resultType>();
        /// <summary>
        /// Called between attempts when the server reports a session timeout. Callers pass
        /// Reconnect, which logs in again with the stored credentials.
        /// </summary>
        protected delegate void ReconnectCallBack();

        /// <summary>
        /// Each ThrowExceptions overload runs the call through HandleGenericErrors, which has
        /// already thrown for any API-level code other than OK. It then maps the action-specific
        /// code of that result type to an exception. OK returns normally, and any code not listed
        /// throws UnknownErrorException.
        /// </summary>
        protected static void ThrowExceptions(APICall<SimpleActionResult> func, ReconnectCallBack reconnectCallBack)
        {
            SimpleActionResult result = HandleGenericErrors(func, reconnectCallBack);

            switch (result.ActionResponse)
            {
                case SimpleActionResultCodes.API_ERROR:
                    throw new ApiErrorException();
                case SimpleActionResultCodes.OK:
                    break;
                default:
                    throw new UnknownErrorException();

            }
        }
        /// <summary>
        /// The login overload passes no reconnect callback. A session timeout during Reconnect's
        /// own login therefore ends the retry loop at once, and HandleGenericErrors throws
        /// SessionTimeOutException instead of calling Reconnect again.
        /// </summary>
        protected static void ThrowExceptions(APICall<LoginResult> func)
        {
            LoginResult result = HandleGenericErrors(func, null);

            switch (result.ActionResponse)
            {
                case LoginResultCodes.API_ERROR:
                    throw new ApiErrorException();
                case LoginResultCodes.USER_NOT_FOUND:
                    throw new UserNotFoundException();
                case LoginResultCodes.ACCESS_DENIED:
                    throw new AccessDeniedException();
                case LoginResultCodes.OK:
                    break;
                default:
                    throw new UnknownErrorException();
            }
        }
        /// <summary>
        /// Takes a result already built from the upload reply XML, so there is no call to retry and
        /// no reconnect. It only checks the API code and then the upload code.
        /// </summary>
        protected static void ThrowExceptions(UploadFileResult result)
        {
            HandleGenericErrors(result);


            switch (result.ActionResponse)
            {
                case UploadFileResultCodes.API_ERROR:
                    throw new ApiErrorException();
                case UploadFileResultCodes.ALBUM_NO_ID:
                    throw new AlbumNoIdException();
                case UploadFileResultCodes.ALBUM_NOT_FOUND:
                    throw new AlbumNotFoundException();
                case UploadFileResultCodes.BAD_FILENAME:
                    throw new BadFileNameException();
                case UploadFileResultCodes.UPLOAD_FAILED:
                    throw new UploadFailedException();
                case UploadFileResultCodes.FILETYPE_NOT_ALLOWED:
                    throw new FileTypeNotAllowedException();
                case UploadFileResultCodes.OVER_QUOTA:
                    throw new OverQuotaException();
                case UploadFileResultCodes.OK:
                    break;
                default:
                    throw new UnknownErrorException();
            }
        }
        protected static void ThrowExceptions(APICall<DeleteAlbumResult> func, ReconnectCallBack reconnectCallBack)
        {
            DeleteAlbumResult result = HandleGenericErrors(func, reconnectCallBack);

            switch (result.ActionResponse)
            {
                case DeleteAlbumResultCodes.API_ERROR:
                    throw new ApiErrorException();
                case DeleteAlbumResultCodes.ALBUM_NO_ID:
                    throw new AlbumNoIdException();
                case DeleteAlbumResultCodes.ALBUM_NOT_FOUND:
                    throw new AlbumNotFoundException();
                case DeleteAlbumResultCodes.UPLOADS_IN_PROGRESS:
                    throw new UploadsInProgressException();
                case DeleteAlbumResultCodes.ALBUM_HAS_BLOCKED_IMAGES:
                    throw new AlbumHasBlockedImagesException();
                case DeleteAlbumResultCodes.OK:
                    break;
                default:
                    throw new UnknownErrorException();
            }
        }
        protected static void ThrowExceptions(APICall<RenameAlbumResult> func, ReconnectCallBack reconnectCallBack)
        {
            RenameAlbumResult result = HandleGenericErrors(func, reconnectCallBack);

            switch (result.ActionResponse)
            {
                case RenameAlbumResultCodes.API_ERROR:
                    throw new ApiErrorException();
                case RenameAlbumResultCodes.ALBUM_NO_ID:
                    throw new AlbumNoIdException();
                case RenameAlbumResultCodes.ALBUM_NOT_FOUND:
                    throw new AlbumNotFoundException();
                case RenameAlbumResultCodes.BAD_ALBUMNAME:
                    throw new BadAlbumNameException();
                case RenameAlbumResultCodes.UPLOADS_IN_PROGRESS:
                    throw new UploadsInProgressException();
                case RenameAlbumResultCodes.OK:
                    break;
                default:
                    throw new UnknownErrorException();
            }
        }
        protected static void ThrowExceptions(APICall<CreateNewSubAlbumResult> func, ReconnectCallBack reconnectCallBack)
        {
            CreateNewSubAlbumResult result = HandleGenericErrors(func, reconnectCallBack);

            switch (result.ActionResponse)
            {
                case CreateNewSubAlbumResultCodes.API_ERROR:
                    throw new ApiErrorException();
                case CreateNewSubAlbumResultCodes.ALBUM_NO_ID:
                    throw new AlbumNoIdException();
                case CreateNewSubAlbumResultCodes.ALBUM_NOT_FOUND:
                    throw new AlbumNotFoundException();
                case CreateNewSubAlbumResultCodes.BAD_ALBUMDETAILS:
                    throw new BadAlbumDetailsException();
                case CreateNewSubAlbumResultCodes.OK:
                    break;
                default:
                    throw new UnknownErrorException();
            }
        }
        protected static void ThrowExceptions(APICall<CreateNewTopLevelAlbumResult> func, ReconnectCallBack reconnectCallBack)
        {
            CreateNewTopLevelAlbumResult result = HandleGenericErrors(func, reconnectCallBack);

            switch (result.ActionResponse)
            {
                case CreateNewTopLevelAlbumResultCodes.API_ERROR:
                    throw new ApiErrorException();
                case CreateNewTopLevelAlbumResultCodes.BAD_ALBUMDETAILS:
                    throw new BadAlbumDetailsException();
                case CreateNewTopLevelAlbumResultCodes.OK:
                    break;
                default:
                    throw new UnknownErrorException();
            }
        }
        protected static void ThrowExceptions(APICall<GetAssetsByAlbumIDResult> func, ReconnectCallBack reconnectCallBack)
        {
            GetAssetsByAlbumIDResult result = HandleGenericErrors(func, reconnectCallBack);

            switch (result.ActionResponse)
            {
                case GetAssetsByAlbumIDResultCodes.API_ERROR:
                    throw new ApiErrorException();
                case GetAssetsByAlbumIDResultCodes.ALBUM_NO_ID:
                    throw new AlbumNoIdException();
                case GetAssetsByAlbumIDResultCodes.ALBUM_NOT_FOUND:
                    throw new AlbumNotFoundException();
                case GetAssetsByAlbumIDResultCodes.OK:
                    break;
                default:
                    throw new UnknownErrorException();
            }
        }
        protected static void ThrowExceptions(APICall<GetAlbumsByParentAlbumIDResult> func, ReconnectCallBack reconnectCallBack)
        {
            GetAlbumsByParentAlbumIDResult result = HandleGenericErrors(func, reconnectCallBack);

            switch (result.ActionResponse)
            {
                case GetAlbumsByParentAlbumIDResultCodes.API_ERROR:
                    throw new ApiErrorException();
                case GetAlbumsByParentAlbumIDResultCodes.ALBUM_NO_ID:
                    throw new AlbumNoIdException();
                case GetAlbumsByParentAlbumIDResultCodes.ALBUM_NOT_FOUND:
                    throw new AlbumNotFoundException();
                case GetAlbumsByParentAlbumIDResultCodes.OK:
                    break;
                default:
                    throw new UnknownErrorException();
            }
        }
        protected static void ThrowExceptions(APICall<DeleteAssetResult> func, ReconnectCallBack reconnectCallBack)
        {
            DeleteAssetResult result = HandleGenericErrors(func, reconnectCallBack);

            switch (result.ActionResponse)
            {
                case DeleteAssetResultCodes.API_ERROR:
                    throw new ApiErrorException();
                case DeleteAssetResultCodes.ASSET_NO_ID:
                    throw new AssetNoIdException();
                case DeleteAssetResultCodes.ASSET_NOT_FOUND:
                    throw new AssetNotFoundException();
                case DeleteAssetResultCodes.UPLOADS_IN_PROGRESS:
                    throw new UploadsInProgressException();
                case DeleteAssetResultCodes.IMAGE_IS_BLOCKED:
                    throw new ImageIsBlockedException();
                case DeleteAssetResultCodes.OK:
                    break;
                default:
                    throw new UnknownErrorException();
            }
        }
        protected static void ThrowExceptions(APICall<RenameAssetResult> func, ReconnectCallBack reconnectCallBack)
        {
            RenameAssetResult result = HandleGenericErrors(func, reconnectCallBack);

            switch (result.ActionResponse)
            {
                case RenameAssetResultCodes.API_ERROR:
                    throw new ApiErrorException();
                case RenameAssetResultCodes.ASSET_NO_ID:
                    throw new AssetNoIdException();
                case RenameAssetResultCodes.ASSET_NOT_FOUND:
                    throw new AssetNotFoundException();
                case RenameAssetResultCodes.BAD_FILENAME:
                    throw new BadFileNameException();
                case RenameAssetResultCodes.OK:
                    break;
                default:
                    throw new UnknownErrorException();
            }
        }

        /// <summary>
        /// Invokes func up to NUM_RETRIES times. A SESSION_TIMEOUT reply triggers reconnectCallBack
        /// and another attempt, and any other reply ends the loop. A WebException with Timeout or
        /// KeepAliveFailure status is swallowed while attempts remain; it is rethrown on the last
        /// attempt, as is any other status. Example with 5 tries: four timeouts then a good reply
        /// return that reply. Five SESSION_TIMEOUT replies leave the last one in result, and the
        /// check at the end throws SessionTimeOutException.
        /// </summary>
        static ResultType HandleGenericErrors<ResultType>(APICall<ResultType> func, ReconnectCallBack reconnectCallBack) where ResultType : APIResult
        {
            // Stays default only until the first invocation returns. Every way of leaving the loop
            // without a reply rethrows, so result is set by the time it is checked below.
            ResultType result = default(ResultType);
            
            int tries = NUM_RETRIES;
            do
            {
                try
                {
                    result = func.Invoke();
                    if (result.APIResponse == APIResultCodes.SESSION_TIMEOUT && reconnectCallBack != null)
                        reconnectCallBack.Invoke();
                    else
                        break;

                }
                catch (WebException e)
                {
                    // The tries > 1 test keeps the final attempt from being swallowed. When tries
                    // is 1 the exception is rethrown, so the loop never ends after a failure with
                    // no reply.
                    if ((tries > 1) && (e.Status == WebExceptionStatus.Timeout || e.Status == WebExceptionStatus.KeepAliveFailure))
                    {
                        //continue
                    }
                    else
                        throw;
                }
            }
            while (--tries > 0);

            // Runs the API-level check on the last reply. Any code other than OK throws here, so
            // callers only reach their action-code switch when the API code is OK.
            HandleGenericErrors(result);

            return result;
        }

        /// <summary>
        /// Maps the API-wide response code, shared by every result type, to an exception. OK is the
        /// only code that returns.
        /// </summary>
        static void HandleGenericErrors(APIResult result)
        {
            switch (result.APIResponse)
            {
                case APIResultCodes.NO_IMS_SITE:
                    throw (new NoIMSSiteException());
                case APIResultCodes.INITIALISATION_ERROR:
                    throw (new InitialisationErrorException());
                case APIResultCodes.TRIAL_EXPIRED:
                    throw (new TrialExpiredException());
                case APIResultCodes.SOAP_DISABLED:
                    throw (new SOAPDisabledException());
                case APIResultCodes.UPLOAD_TOOL_DISABLED:
                    throw (new UploadToolDisabledException());
                case APIResultCodes.NO_LOGIN:
                    throw (new NoLoginException());
                case APIResultCodes.SESSION_TIMEOUT:
                    throw (new SessionTimeOutException());
                case APIResultCodes.ACTION_NOT_PERMITTED:
                    throw (new ActionNotPermittedException());
                case APIResultCodes.INTERNAL_ERROR:
                    throw (new InternalErrorException());
                case APIResultCodes.OK:
                    break;
                default:
                    throw (new UnknownErrorException());
            }
        }
        #endregion

        #region Static Connection properties

        /// <summary>
        /// Static, so this count and the event below are shared by every Connection in the process,
        /// not kept per instance. AddActiveWorker and RemoveActiveWorker keep the two in step.
        /// </summary>
        private static int _activeWorkersCount = 0;
        /// <summary>
        /// Starts signalled, so Dispose proceeds at once when no worker was ever registered. It is
        /// reset while workers are registered and set again when the count drops to zero.
        /// </summary>
        private static ManualResetEvent _workersFinishedEvent = new ManualResetEvent(true);

        #endregion

        /// <summary>
        /// connection is null before CreateConnection has run and again after DisposeNow. Every
        /// getter guarded by this call throws NotConnectedException in those windows.
        /// </summary>
        private void CheckConnected()
        {
            if (connection == null)
                throw new NotConnectedException();
        }

        #region properties
        /// <summary>
        /// The user fields come from the Login out parameters in Reconnect. They are replaced on
        /// each reconnect after a session timeout.
        /// </summary>
        public Int64 UserID
        {
            get
            {
                CheckConnected();
                return (userDetails.m_nUserID);
            }
        }

        public String UserName
        {
            get
            {
                CheckConnected();
                return (userDetails.m_strUsername);
            }
        }

        public String UserEmail
        {
            get
            {
                CheckConnected();
                return (userDetails.m_strEmail);
            }
        }

        public String UserDescription
        {
            get
            {
                CheckConnected();
                return (userDetails.m_strDescription);
            }
        }

        /// <summary>
        /// The permission getters read the permissions object returned by the same login. They
        /// reflect the server's answer at the last login, not a fresh query.
        /// </summary>
        public Boolean CanCreateRootAlbum
        {
            get
            {
                CheckConnected();
                return (permissions.m_bCreateTopLevelAlbum);
            }
        }

        public Boolean CanCreateSubAlbum
        {
            get
            {
                CheckConnected();
                return (permissions.m_bCreateSubAlbum);
            }
        }

        public Boolean CanDeleteRootAlbum
        {
            get
            {
                CheckConnected();
                return (permissions.m_bDeleteTopLevelAlbum);
            }
        }

        public Boolean CanDeleteSubAlbum
        {
            get
            {
                CheckConnected();
                return (permissions.m_bDeleteSubAlbum);
            }
        }

        public Boolean CanDeleteAsset
        {
            get
            {
                CheckConnected();
                return (permissions.m_bDeleteAsset);
            }
        }

        public Boolean CanRenameRootAlbum
        {
            get
            {
                CheckConnected();
                return (permissions.m_bRenameTopLevelAlbum);
            }
        }

        public Boolean CanRenameSubAlbum
        {
            get
            {
                CheckConnected();
                return (permissions.m_bRenameSubAlbum);
            }
        }

        public Boolean CanRenameAsset
        {
            get
            {
                CheckConnected();
                return (permissions.m_bRenameAsset);
            }
        }

        public Boolean CanSeeQuota
        {
            get
            {
                CheckConnected();
                return (permissions.m_bSeeQuota);
            }
        }

        public Boolean CanUpload
        {
            get
            {
                CheckConnected();
                return (permissions.m_bUpload);
            }
        }
        public Boolean CanUseMyPictures
        {
            get
            {
                CheckConnected();
                return (permissions.m_bCanUseMyPicturesButton);
            }
        }

        public Boolean HavePendingFiles
        {
            get
            {
                CheckConnected();
                return (permissions.m_bHavePendingFilesButton);
            }
        }

        /// <summary>
        /// maxFileSize comes from the CheckVersion reply, and UploadFile compares each file length
        /// against it before starting an upload.
        /// </summary>
        public Int64 MaximumFileSize
        {
            get
            {
                CheckConnected();
                return (maxFileSize);
            }
        }

        public string Server
        {
            get
            {
                return (server);
            }
        }

        public int Port
        {
            get
            {
                return (port);
            }
        }

        public bool UseSSL
        {
            get
            {
                return (useSSL);
            }
        }

        /// <summary>
        /// Quota is a QuotaDetailsImp when the login granted quota access, otherwise a
        /// NoQuotaDetails whose members all throw. This getter does not check the connection.
        /// </summary>
        public QuotaDetails Quota
        {
            get
            {
                return (quotaDetails);
            }
        }

        /// <summary>
        /// Assigned by the constructor only after a successful connect and version check.
        /// </summary>
        public IJobManager UploadMgr
        {
            get
            {
                return (uploadManager);
            }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Logs in with the stored userID and password, and the lambda writes userDetails and
        /// permissions directly. It is also the ReconnectCallBack passed to most service calls, so
        /// a session timeout during any of them causes a fresh login before the retry.
        /// </summary>
        private void Reconnect()
        {
            ThrowExceptions(() => connection.Login(userID, password, out userDetails, out permissions));
        }

        /// <summary>
        /// Derives the compatibility level from the server's version string: empty or below 1.2
        /// gives "1.0", and 1.2 or above gives "1.2". For example, "1.5" gives "1.2", which matches
        /// the initial level, so the method returns true and nothing changes. When the level
        /// differs, it rebuilds the proxy and repeats the version check without the compat test. It
        /// then returns false so the caller skips its own mismatch handling. For "1.0",
        /// CreateConnection throws its very-old-version ConnectionErrorException.
        /// </summary>
        private bool CheckCompatLevel(string strVersion)
        {
            string newCompatLevel;

            if (String.IsNullOrEmpty(strVersion))
                newCompatLevel = "1.0";
            else
            {
                // Version's constructor throws on a string it cannot parse, such as one with a
                // single component. That exception is not caught in this class.
                Version currentServerVersion = new Version(strVersion);
                Version firstVersionWith12Support = new Version("1.2");

                if (currentServerVersion >= firstVersionWith12Support)
                    newCompatLevel = "1.2";
                else
                    newCompatLevel = "1.0";
            }

            if (newCompatLevel != strCompatLevel)
            {
                strCompatLevel = newCompatLevel;
                CreateConnection();
                // Passing false keeps this nested check from calling CheckCompatLevel again, so
                // the level changes at most once per check.
                CheckVersion(false);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Falls back from "1.2" to "1.0". At "1.0" there is nothing lower, so
        /// NoMoreCompatLevelException tells the constructor to give up. Once the level is set to
        /// "1.0", CreateConnection throws ConnectionErrorException, so the steps after it run only
        /// if CreateConnection accepts the level.
        /// </summary>
        private void ReconnectAtLowerCompatLevel()
        {
            if (strCompatLevel == "1.0")
                throw new NoMoreCompatLevelException();

            strCompatLevel = "1.0";
            CreateConnection();
            CheckVersion(); //bomb out if the server is still too old
            Reconnect();
        }

        /// <summary>
        /// Stores the credentials before logging in, because Reconnect reads them from the fields.
        /// </summary>
        private void Connect(string userID, string password)
        {
            this.userID = userID;
            this.password = password;
            Reconnect();
        }

        /// <summary>
        /// True only when connected, a proxy is set, and that proxy does not bypass the service
        /// URL. The constructor passes this result with every ConnectionErrorException it raises.
        /// </summary>
        public bool UsingProxy()
        {
            return (connection != null) && (connection.Proxy != null) && !connection.Proxy.IsBypassed(new Uri(connection.Url));
        }

        #endregion

        #region Members
        /// <summary>
        /// Guards the three cache dictionaries below. The cache readers and the soap handlers all
        /// take it before touching them.
        /// </summary>
        private object _lock = new object();
        /// <summary>
        /// The SOAP proxy. It is replaced whenever CreateConnection runs and set to null by
        /// DisposeNow, which is the state CheckConnected tests.
        /// </summary>
        private IxriTix.DorreTro.IUploadToolService connection;
        private UserDetails userDetails;
        private UserPermissions permissions;
        private VersionMismatchCallBack VersionMismatchCallback;
        private object _callbackData;
        /// <summary>
        /// Either "1.2" or "1.0". It picks the proxy in CreateConnection and is sent as the client
        /// query value in both the service URL and the upload URL.
        /// </summary>
        private string strCompatLevel;
        private QuotaDetails quotaDetails;
        private string server;
        private int port;
        private bool useSSL;
        private long maxFileSize;
        private string userID;
        private string password;

        /// <summary>
        /// Child album lists keyed by parent album ID, with key 0 holding the top-level albums. A
        /// present key means that level was fetched or is known to be empty. A missing key makes
        /// the next read ask the server.
        /// </summary>
        private Dictionary<long, List<AlbumSummary>> _albumCache = new Dictionary<long, List<AlbumSummary>>();
        /// <summary>
        /// Every album seen so far, by its own ID, so AddAsset can flag the album that received an
        /// upload.
        /// </summary>
        private Dictionary<long, AlbumSummary> _albums = new Dictionary<long, AlbumSummary>();
        /// <summary>
        /// Asset lists keyed by album ID. GetChildAssets fills them, and albums flagged with no
        /// children get an empty list up front.
        /// </summary>
        private Dictionary<long, List<AssetSummary>> _assetCache = new Dictionary<long, List<AssetSummary>>();
        #endregion

        #region Construction

        /// <summary>
        /// Builds the proxy, checks the version and logs in. A WebException becomes a
        /// ConnectionErrorException with a message chosen by its status. An
        /// InvalidOperationException, raised for a reply that cannot be read, leads to the fallback
        /// loop below. Only after that are the job manager and quota objects created.
        /// </summary>
        public Connection(string server, string userID, string Password, int port, bool ssl, VersionMismatchCallBack versionCallBack, object callbackData)
        {
            // The connection is first tried at the higher level, and CheckCompatLevel or
            // ReconnectAtLowerCompatLevel may lower it.
            strCompatLevel = "1.2";

            //check for protocol on server address
            string strHttpPrefix = "http://";
            string strHttpsPrefix = "https://";
            bool bCorrectServerURL = false;

            if (server.StartsWith(strHttpPrefix))
            {
                bCorrectServerURL = true;
                server = server.Replace(strHttpPrefix, "");
                ssl = false;
                port = 80;
            }
            else if (server.StartsWith(strHttpsPrefix))
            {
                bCorrectServerURL = true;
                server = server.Replace(strHttpsPrefix, "");
                ssl = true;
                port = 443;
            }

            if (bCorrectServerURL)
            {
                IxriTix.Properties.RegistrySettings.Default.Server = server;
                IxriTix.Properties.RegistrySettings.Default.useSSL = ssl;
                IxriTix.Properties.RegistrySettings.Default.Port = port;
            }



            this.server = server;
            this.port = port;
            this.useSSL = ssl;
            this.userID = userID;
            password = Password;
            VersionMismatchCallback = versionCallBack;
            _callbackData = callbackData;
            // CreateConnection must run before CheckVersion, since the version call goes through
            // the proxy it builds. Reconnect then logs in on that same proxy.
            CreateConnection();
            try
            {
                CheckVersion();
                Reconnect();
            }
            catch (System.Net.WebException exception)
            {
                // Each listed network failure status gets its own user-facing message, and
                // statuses not listed share the generic one.
                switch (exception.Status)
                {
                    case System.Net.WebExceptionStatus.ConnectFailure:
                        throw new ConnectionErrorException("The server could not be contacted. Please ensure you have entered the server address correctly.", UsingProxy());

                    case System.Net.WebExceptionStatus.NameResolutionFailure:
                        throw new ConnectionErrorException("The server could not be found. Please ensure you have entered the server address correctly.", UsingProxy());

                    case System.Net.WebExceptionStatus.ProtocolError:
                        throw new ConnectionErrorException("The server refused to accept the request. Please ensure that the server address is correct, and that the 'Use SSL' option is set correctly.", UsingProxy());

                    case System.Net.WebExceptionStatus.ServerProtocolViolation:
                        throw new ConnectionErrorException("The server did not respond in the expected fashion. Please ensure that the server address is correct, and that the 'Use SSL' option is set correctly.", UsingProxy());

                    case System.Net.WebExceptionStatus.TrustFailure:
                        throw new ConnectionErrorException("The server's certificate could not be validated. Please check the server address and whether your site is configured for use with SSL.", UsingProxy());

                    case System.Net.WebExceptionStatus.ProxyNameResolutionFailure:
                        throw new ConnectionErrorException("The server could not be contacted owing to a problem with the proxy server in use. Please contact your IT Team for assistance.", UsingProxy());

                    case System.Net.WebExceptionStatus.RequestProhibitedByCachePolicy:
                        throw new ConnectionErrorException("The server could not be contacted owing to a problem with the proxy server in use. Please contact your IT Team for assistance.", UsingProxy());

                    case System.Net.WebExceptionStatus.RequestProhibitedByProxy:
                        throw new ConnectionErrorException("The server could not be contacted owing to a problem with the proxy server in use. Please contact your IT Team for assistance.", UsingProxy());

                    default:
                        throw new ConnectionErrorException("The error could not be identified. Please check that the server address is correct", UsingProxy());
                }
            }
            catch (InvalidOperationException exception)
            {
                // An error whose message matches this pattern ends the attempt straight away with
                // the not-understood error. Any other InvalidOperationException leads to a retry
                // at a lower compatibility level.
                const string errorPattern = @"There is an error in XML document \(2, 37\)";
                // Repeats while the lower-level attempt keeps failing with new
                // InvalidOperationExceptions, testing each new message against the pattern. It
                // ends on success (break), on a pattern match, or with NoMoreCompatLevelException
                // once the level is already "1.0". A ConnectionErrorException from
                // CreateConnection is not caught here and leaves the constructor.
                while (true)
                {
                    if (System.Text.RegularExpressions.Regex.IsMatch(exception.Message, errorPattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                        throw new ConnectionErrorException("The server response could not be understood. Please ensure that the server address is correct.", UsingProxy());

                    try
                    {
                        ReconnectAtLowerCompatLevel();
                        break;
                    }
                    catch (NoMoreCompatLevelException)
                    {
                        throw new ConnectionErrorException("The server response could not be understood. Please ensure that the server address is correct.", UsingProxy());
                    }
                    catch (InvalidOperationException newError)
                    {
                        exception = newError;
                    }
                }
            }
            //now we've connected, let's initialise our upload manager
            uploadManager = new JobManagerImp(this);

            //if the user can see the quota, keep a p/c of it locally
            if (CanSeeQuota)
                quotaDetails = new QuotaDetailsImp(this);
            else
                quotaDetails = new NoQuotaDetails();
        }

        /// <summary>
        /// Levels "1.0" and "1.1" are refused outright, and any other level gets the 1.2 proxy.
        /// Each new proxy gets the system proxy settings, a URL carrying the level as the client
        /// value, credentials for that URL and a fresh cookie container. Cookies held by a previous
        /// proxy are therefore not carried over.
        /// </summary>
        private void CreateConnection()
        {
            switch (strCompatLevel)
            {
                case "1.0":
                case "1.1":
                    throw new ConnectionErrorException("The server appears to be running a very old version of IMS, which is not compatibile with this uploader", false);
                default:
                    connection = new IMSUploadToolService12();
                    break;
            }

            connection.Proxy = WebRequest.GetSystemWebProxy();
            connection.Url = ResolvePath("soap/soap_server_uploadtool.tlxr?client=" + strCompatLevel);
            connection.CookieContainer = new System.Net.CookieContainer();
            connection.Credentials = new CredentialsProvider(new System.Uri(connection.Url));
        }

        public string ResolvePath(string path)
        {
            return String.Format("{0}://{1}:{2}/{3}", (useSSL ? "https" : "http"), server, port, path);
        }

        private void CheckVersion()
        {
            CheckVersion(true);
        }
        
        /// <summary>
        /// Sends THISDLLVERSION to the server and records the maximum file size before anything
        /// else can fail. If the compat check changes the level, the nested check has already
        /// handled any mismatch, so this one returns early. When the server says this is not the
        /// latest version, the callback may set Ignore. Without it, or when the version is not
        /// compatible, VersionMismatchException ends the connect.
        /// </summary>
        private void CheckVersion(bool bCheckCompatLevel)     //this function throws an exception if the connection is not valid
        {
            VersionDetails versionDetails = null;

            ThrowExceptions(() => connection.CheckVersion(THISDLLVERSION, out versionDetails), null);
            maxFileSize = versionDetails.m_nMaxFileSize;
            if (bCheckCompatLevel && !CheckCompatLevel(versionDetails.m_strServiceVersion))
                return;

            if (!versionDetails.m_bRunningLatestVersion)
            {
                bool ignoreAllowed = versionDetails.m_bVersionIsCompatible;
                VersionMismatchArgs args = new VersionMismatchArgs(versionDetails.m_strLatestVersion, ignoreAllowed, versionDetails.m_strURLForLatestVersion);
                if (VersionMismatchCallback != null)
                {
                    VersionMismatchCallback(this, args, _callbackData);
                }

                if (!args.Ignore)
                {
                    throw new VersionMismatchException();
                }
            }
        }

        /// <summary>
        /// Handed to the VersionMismatchCallBack. Ignore starts false, and its setter has no effect
        /// unless the server said the version is still compatible, so a callback cannot accept an
        /// incompatible version.
        /// </summary>
        public class VersionMismatchArgs
        {
            private bool ignore;
            public readonly bool CanIgnore;

            private string newVersion;
            private string newVersionURL;

            public VersionMismatchArgs(string latestVersion, bool canIgnore, string url)
            {
                ignore = false;
                this.CanIgnore = canIgnore;
                newVersion = latestVersion;
                newVersionURL = url;
            }

            public bool Ignore
            {
                get { return ignore; }
                set { if (CanIgnore) ignore = value; }
            }

            public string NewVersion
            {
                get { return newVersion; }
                set { newVersion = value; }
            }

            public string NewVersionURL
            {
                get { return newVersionURL; }
                set { newVersionURL = value; }
            }
        }

        /// <summary>
        /// Receives the connection being built, the mismatch details and the callbackData object
        /// given to the constructor.
        /// </summary>
        public delegate void VersionMismatchCallBack(Connection sender, VersionMismatchArgs args, object data);

        #endregion

        #region Local Cache

        /// <summary>
        /// Returns a copy of the cached root list, fetching it from the server on first use, so
        /// callers may change the returned list without touching the cache. If the server returns
        /// no array, an empty list is returned but nothing is stored under key 0, so the next read
        /// asks again.
        /// </summary>
        public IEnumerable<AlbumSummary> RootAlbums
        {
            get
            {
                lock (_lock)
                {
                    List<AlbumSummary> alblist;

                    if (!_albumCache.TryGetValue(0, out alblist))
                    {
                        CheckConnected();
                        AlbumSummary[] albums = null;
                        ThrowExceptions(() => connection.GetTopLevelAlbums(out albums), Reconnect);
                        alblist = new List<AlbumSummary>();
                        if (albums != null)
                        {
                            alblist.AddRange(albums);
                            _AddAlbumsHelper(0, alblist);
                        }
                    }

                    return new List<AlbumSummary>(alblist);
                }
            }
        }

        /// <summary>
        /// Stores the list under its parent and indexes each album by ID. For an album flagged with
        /// no children it also stores empty album and asset lists, so later reads of that album
        /// answer from the cache with no server call.
        /// </summary>
        private void _AddAlbumsHelper(long parent, List<AlbumSummary> albums)
        {
            _albumCache[parent] = albums;
            foreach (AlbumSummary album in albums)
            {
                _albums[album.m_nAlbumID] = album;

                if (!album.m_bHasChildren)
                {
                    _albumCache[album.m_nAlbumID] = new List<AlbumSummary>();
                    _assetCache[album.m_nAlbumID] = new List<AssetSummary>();
                }
            }
        }
        /// <summary>
        /// Same fetch-once pattern as RootAlbums, for any parent ID. For example, a first call for
        /// album 12 asks the server and caches the result, and later calls copy the cached list
        /// until ClearCache empties it.
        /// </summary>
        public IEnumerable<AlbumSummary> GetChildAlbums(Int64 parent)
        {
            lock (_lock)
            {
                List<AlbumSummary> alblist;

                if (!_albumCache.TryGetValue(parent, out alblist))
                {
                    CheckConnected();
                    AlbumSummary[] albums = null;
                    ThrowExceptions(() => connection.GetAlbumsByParentAlbumID(parent, out albums), Reconnect);
                    alblist = new List<AlbumSummary>();
                    if (albums != null)
                    {
                        alblist.AddRange(albums);
                        _AddAlbumsHelper(parent, alblist);
                    }
                }

                return new List<AlbumSummary>(alblist);
            }

        }

        /// <summary>
        /// Unlike the album readers, this stores the list even when the server sends no array, so
        /// an album found empty is not asked about again.
        /// </summary>
        public IEnumerable<AssetSummary> GetChildAssets(Int64 parent)
        {
            lock (_lock)
            {
                List<AssetSummary> astlist;

                if (!_assetCache.TryGetValue(parent, out astlist))
                {
                    CheckConnected();
                    AssetSummary[] assets = null;
                    ThrowExceptions(() => connection.GetAssetsByAlbumID(parent, out assets), Reconnect);
                    astlist = new List<AssetSummary>();
                    if (assets != null)
                        astlist.AddRange(assets);
                    _assetCache[parent] = astlist;
                }

                return new List<AssetSummary>(astlist);
            }
        }

        /// <summary>
        /// Called after a finished upload. The asset is appended only when that album's asset list
        /// is already cached, so an album not yet fetched still loads its full list from the server
        /// later. The album entry is flagged as having children either way.
        /// </summary>
        public void AddAsset(AssetSummary asset)
        {
            lock (_lock)
            {
                if (_assetCache.ContainsKey(asset.m_nAlbumID))
                    _assetCache[asset.m_nAlbumID].Add(asset);
                _albums[asset.m_nAlbumID].m_bHasChildren = true;
            }
        }

        #endregion

        #region Job Manager

        #region JobManager Private Types

        /// <summary>
        /// Manages the jobs queued against one Connection. Jobs enter _queued from their own
        /// constructors, start when Churn finds them ready, and report back through OnCompleted.
        /// OnCompleted raises the success or error event and calls Churn again. Threaded jobs run
        /// on _taskQueue, while uploads run through the web client's own async calls.
        /// </summary>
        internal class JobManagerImp : IJobManager
        {
            private Connection _connection;

            public TaskQueue TaskQueue
            {
                get { return _taskQueue; }
            }

            /// <summary>
            /// True while the job is still linked into _queued. A job stays there from construction
            /// until Remove, a Churn cleanup, or CancelAll takes it out.
            /// </summary>
            public bool IsQueued(IJob job)
            {
                return _queued.Contains(job);
            }

            //never shadow events!
            private JobSuccessEventHandler _JobSuccess;

            /// <summary>
            /// Raised from OnCompleted on whichever thread finished the job, which need not be the
            /// UI thread.
            /// </summary>
            protected virtual void OnJobSuccess(IJobManager sender, JobSuccessEventArgs e)
            {
                if (_JobSuccess != null)
                    _JobSuccess(sender, e);
            }

            public event IxriTix.JobManager.JobSuccessEventHandler JobSuccess
            {
                add { _JobSuccess = (JobSuccessEventHandler)Delegate.Combine(_JobSuccess, value); }
                remove { _JobSuccess = (JobSuccessEventHandler)Delegate.Remove(_JobSuccess, value); }
            }

            //never shadow events!
            private JobErrorEventHandler _JobError;

            protected virtual void OnJobError(IJobManager sender, JobErrorEventArgs e)
            {
                if (_JobError != null)
                    _JobError(sender, e);
            }

            public event IxriTix.JobManager.JobErrorEventHandler JobError
            {
                add { _JobError = (JobErrorEventHandler)Delegate.Combine(_JobError, value); }
                remove { _JobError = (JobErrorEventHandler)Delegate.Remove(_JobError, value); }
            }

            //never shadow events!
            private JobStartedEventHandler _JobStarted;

            /// <summary>
            /// Raised by Start and by UploadFile's retry path, so an upload that retries reports a
            /// start for each attempt.
            /// </summary>
            protected virtual void OnJobStarted(IJobManager sender, JobStartedEventArgs e)
            {
                if (_JobStarted != null)
                    _JobStarted(sender, e);
            }

            public event IxriTix.JobManager.JobStartedEventHandler JobStarted
            {
                add { _JobStarted = (JobStartedEventHandler)Delegate.Combine(_JobStarted, value); }
                remove { _JobStarted = (JobStartedEventHandler)Delegate.Remove(_JobStarted, value); }
            }

            protected delegate void OnJobsQueuedEventHandler(IJobManager sender, JobsQueuedEventArgs e);
            /// <summary>
            /// Raises JobsQueued while holding _lock, with _noChurn set so that completions on
            /// other threads return from Churn at once instead of waiting on the lock. Jobs begin
            /// NotReady and only become startable when their Tag is set. A job is therefore started
            /// by the Churn that follows only if something, such as a JobsQueued handler, has set
            /// its Tag.
            /// </summary>
            protected virtual void OnJobsQueued(IJobManager sender, JobsQueuedEventArgs e)
            {
                _noChurn = true;
                lock (_lock)
                {
                    if (_JobsQueued != null)
                        _JobsQueued(sender, e);
                    _noChurn = false;
                }
                Churn();
            }

            //never shadow events!
            private JobsQueuedEventHandler _JobsQueued;

            public event IxriTix.JobManager.JobsQueuedEventHandler JobsQueued
            {
                add { _JobsQueued = (JobsQueuedEventHandler)Delegate.Combine(_JobsQueued, value); }
                remove { _JobsQueued = (JobsQueuedEventHandler)Delegate.Remove(_JobsQueued, value); }
            }

            //never shadow events!
            private QueueChangeEventHandler _QueueChange;

            public event IxriTix.JobManager.QueueChangeEventHandler QueueChange
            {
                add { _QueueChange = (QueueChangeEventHandler)Delegate.Combine(_QueueChange, value); }
                remove { _QueueChange = (QueueChangeEventHandler)Delegate.Remove(_QueueChange, value); }
            }

            private QueueClearEventHandler _QueueClear;

            public event IxriTix.JobManager.QueueClearEventHandler QueueClear
            {
                add { _QueueClear = (QueueClearEventHandler)Delegate.Combine(_QueueClear, value); }
                remove { _QueueClear = (QueueClearEventHandler)Delegate.Remove(_QueueClear, value); }
            }

            private mainForm.AddWaitCursorEventHandler _WaitCursorAdd;

            public event mainForm.AddWaitCursorEventHandler AddWaitCursor
            {
                add { _WaitCursorAdd = (mainForm.AddWaitCursorEventHandler)Delegate.Combine(_WaitCursorAdd, value); }
                remove { _WaitCursorAdd = (mainForm.AddWaitCursorEventHandler)Delegate.Remove(_WaitCursorAdd, value); }
            }
            private mainForm.RemoveWaitCursorEventHandler _WaitCursorRemove;
            public event mainForm.RemoveWaitCursorEventHandler RemoveWaitCursor
            {
                add { _WaitCursorRemove = (mainForm.RemoveWaitCursorEventHandler)Delegate.Combine(_WaitCursorRemove, value); }
                remove { _WaitCursorRemove = (mainForm.RemoveWaitCursorEventHandler)Delegate.Remove(_WaitCursorRemove, value); }
            }

            #region private members
            /// <summary>
            /// Holds every job from construction until it is removed, in construction order. Churn
            /// walks it front to back, so earlier jobs start first.
            /// </summary>
            LinkedList<IJob> _queued = new LinkedList<IJob>();
            /// <summary>
            /// Jobs between Start and OnCompleted. CancelAll cancels these before the queued ones.
            /// </summary>
            LinkedList<IJob> _inprogress = new LinkedList<IJob>();
            TaskQueue _taskQueue = new TaskQueue();
            /// <summary>
            /// Churn stops scanning once this many jobs are Running or were started in the same
            /// pass. The task queue is separately set to a concurrency of 2 in the constructor.
            /// </summary>
            int _concurrency = 4;
            object _lock = new object();
            bool _isCancelling;
            #endregion

            /// <summary>
            /// Hooks TaskDequeued so that each finished task is mapped back to its job and followed
            /// by a Churn.
            /// </summary>
            public JobManagerImp(Connection connection)
            {
                _connection = connection;
                _taskQueue.Concurrency = 2;
                _taskQueue.TaskDequeued += new TaskQueueEventHandler(taskQueue_TaskDequeued);
            }

            /// <summary>
            /// Checks the upload permission on the caller's thread. It then builds the job list on
            /// a thread-pool thread through the delegate's BeginInvoke, so the call returns before
            /// any file is examined. Errors found later are shown in message boxes, not thrown to
            /// this caller.
            /// </summary>
            public void UploadFiles(IEnumerable<FileSystemInfo> files, AlbumSummary destination, bool destinationIsRoot)
            {
                _WaitCursorAdd();
                try
                {


                    if (!_connection.CanUpload)
                        throw new NotAllowedToUploadException();

                    MakeUploadJobListCallback callback = DoMakeUploadJobList;
                    callback.BeginInvoke(files, destination, destinationIsRoot, null, callback);
                }
                finally
                {
                     _WaitCursorRemove();
                     
                }
            }



            delegate void MakeUploadJobListCallback(IEnumerable<FileSystemInfo> files, AlbumSummary destination, bool destinationIsRoot);

            /// <summary>
            /// Validates the destination, then walks the file tree into jobList under _lock. Root
            /// targets need root-album permission, and other targets need a destination that allows
            /// either sub-albums or uploads. Jobs are announced through OnJobsQueued only when at
            /// least one was made. Any exception is shown in a message box because this runs with
            /// no caller to catch it.
            /// </summary>
            private void DoMakeUploadJobList(IEnumerable<FileSystemInfo> files, AlbumSummary destination, bool destinationIsRoot)
            {
                List<IJob> jobList = new List<IJob>();
                try
                {
                    if (destinationIsRoot)
                    {
                        if (!_connection.CanCreateRootAlbum)
                            throw (new NotAllowedToCreateAlbumException());
                    }
                    else
                    {
                        if (destination == null)
                            throw (new AlbumNotFoundException());

                        if (!destination.m_bCanCreateUnder && !destination.m_bCanUploadHere)
                            throw (new NotAllowedToUploadException());
                    }

                    _WaitCursorAdd();
                    try
                    {
                        // Set before taking the lock as well as inside it, so a Churn on another
                        // thread returns at once instead of blocking up to ten seconds on _lock
                        // while the tree is walked.
                        _noChurn = true;

                        lock (_lock)
                        {
                            _noChurn = true;

                            MakeUploadJobList(files, destination, destinationIsRoot, null, jobList);

                            _noChurn = false;
                            // Monitor locks are re-entrant, so Churn's TryEnter on _lock succeeds
                            // here on the same thread.
                            Churn();
                        }
                    }
                    finally
                    {
                        _WaitCursorRemove();
                    }

                    if (jobList.Count > 0)
                        OnJobsQueued(this, new JobsQueuedEventArgs(jobList));
                }
                catch (ActionNotPermittedException notpermitted)
                {
                    System.Windows.Forms.MessageBox.Show(notpermitted.Message);
                }
                catch (AlbumNotFoundException albumnotfound)
                {
                    System.Windows.Forms.MessageBox.Show(albumnotfound.Message);
                }
                catch
                {
                    System.Windows.Forms.MessageBox.Show("An unknown error occurred whilst queueing the files for upload.");
                }
            }

            /// <summary>
            /// Permission checks run on the caller's thread, and the job itself is queued
            /// asynchronously with no prerequisite.
            /// </summary>
            public void CreateNewRootAlbum(string name)
            {
                if (!_connection.CanCreateRootAlbum)
                    throw (new NotAllowedToCreateAlbumException());

                QueueSingleJob(new UploadRootDirectory(this, name));
            }

            public void CreateNewSubAlbum(AlbumSummary destination, string name)
            {
                if (!_connection.CanCreateSubAlbum || !destination.m_bCanCreateUnder)
                    throw (new NotAllowedToCreateSubAlbumException());

                QueueSingleJob(new UploadSubDirectory(this, name, destination, null));
            }

            /// <summary>
            /// Top-level albums (parent 0) need root-delete permission plus the album's own delete
            /// flag, and sub-albums need sub-delete permission plus the same flag. Example: a
            /// sub-album with m_bCanDelete true passes the first test because its parent is not 0,
            /// and then needs CanDeleteSubAlbum.
            /// </summary>
            public void DeleteAlbum(AlbumSummary album)
            {
                if (!_connection.CanDeleteRootAlbum || !album.m_bCanDelete)
                    if (album.m_nParentID == 0)
                        throw new NotAllowedToDeleteAlbumException();

                if (!_connection.CanDeleteSubAlbum || !album.m_bCanDelete)
                    if (album.m_nParentID != 0)
                        throw new NotAllowedToDeleteSubAlbumException();

                QueueSingleJob(new DeleteDirectory(this, album));
            }

            public void RenameAlbum(AlbumSummary album, string newName)
            {
                if (!_connection.CanRenameRootAlbum || !album.m_bCanRename)
                    if (album.m_nParentID == 0)
                        throw new NotAllowedToRenameAlbumException();

                if (!_connection.CanRenameSubAlbum || !album.m_bCanRename)
                    if (album.m_nParentID != 0)
                        throw new NotAllowedToRenameSubAlbumException();

                QueueSingleJob(new RenameDirectory(this, album, newName));
            }

            public void DeleteAsset(AssetSummary asset)
            {
                if (!_connection.CanDeleteAsset && !asset.m_bCanDelete)
                    throw new NotAllowedToDeleteAssetException();

                QueueSingleJob(new DeleteFile(this, asset));
            }

            public void RenameAsset(AssetSummary asset, string newName)
            {
                if (!_connection.CanRenameAsset && !asset.m_bCanRename)
                    throw new NotAllowedToRenameAssetException();

                QueueSingleJob(new RenameFile(this, asset, newName));
            }

            /// <summary>
            /// Raises JobsQueued for a one-job list on a thread-pool thread, so the caller waits
            /// neither for the handlers nor for Churn. Restart also queues its fresh job through
            /// here.
            /// </summary>
            private void QueueSingleJob(InternalJob job)
            {
                OnJobsQueuedEventHandler callback = OnJobsQueued;
                callback.BeginInvoke(this, new JobsQueuedEventArgs(new List<IJob>(new IJob[]{job})), null, null);
            }

            /// <summary>
            /// Walks the tree recursively. Each directory becomes a folder job, top-level or
            /// sub-album, and its subdirectories and files are walked with no destination and that
            /// folder job as prerequisite, so they target the album it will create. A parent job is
            /// constructed before its children and so sits earlier in _queued. Files cannot go
            /// straight to the top level, and a given destination must allow uploads.
            /// </summary>
            private void MakeUploadJobList(IEnumerable<FileSystemInfo> files, AlbumSummary destination, bool destinationIsRoot, InternalJob preRequisite, List<IJob> jobList)
            {
                foreach (FileSystemInfo info in files)
                {
                    if (info is DirectoryInfo)
                    {
                        DirectoryInfo dir = info as DirectoryInfo;

                        InternalJob newJob;

                        if (destinationIsRoot)
                        {
                            if (!_connection.CanCreateRootAlbum)
                                throw (new NotAllowedToCreateAlbumException());

                            newJob = new UploadRootDirectory(this, dir.Name);
                        }
                        else
                        {
                            // destination is null for nested entries, whose album does not exist
                            // yet, so this permission check applies only at the level the user
                            // chose.
                            if (destination != null)
                                if (!destination.m_bCanCreateUnder)
                                    throw (new NotAllowedToUploadHereException());

                            newJob = new UploadSubDirectory(this, dir.Name, destination, preRequisite);
                        }
                        jobList.Add(newJob);
                        FileSystemInfo[] subInfo = dir.GetDirectories();
                        MakeUploadJobList(subInfo, null, false, newJob, jobList);
                        FileSystemInfo[] fileInfo = dir.GetFiles();
                        MakeUploadJobList(fileInfo, null, false, newJob, jobList);
                    }
                    else
                    {
                        if (destinationIsRoot)
                            throw (new NotAllowedToUploadHereException());

                        if (destination != null)
                            if (!destination.m_bCanUploadHere)
                                throw (new NotAllowedToUploadHereException());

                        InternalJob newJob;

                        try
                        {
                            // Constructing an UploadFile reads the file length, which throws an
                            // IOException for a file that has disappeared. The return then also
                            // skips the rest of this level's entries.
                            newJob = new UploadFile(this, (info as FileInfo).FullName, destination, preRequisite);
                        }
                        catch (IOException)
                        {
                            return; //exceptional case - file disappeared whilst we were processing!
                        }

                        // The constructor has already linked the job into _queued, so an excluded
                        // job must be unlinked with Remove rather than simply left out of jobList.
                        if (ExcludeJob(newJob))
                            newJob.Remove();
                        else
                            jobList.Add(newJob);

                    }
                }
            }

            /// <summary>
            /// An exact, case-sensitive name match. MakeUploadJobList passes only file jobs here.
            /// </summary>
            public bool ExcludeJob(IJob job)
            {
                if (job.FileName == "Thumbs.db")
                    return true;

                return false;
            }
            #region Jobs

            /// <summary>
            /// Base for every job. A job starts NotReady and becomes NotTried when its Tag is set;
            /// Churn starts NotTried jobs, and Start moves them to Running. The subclass's
            /// completion path then sets Succeeded, Failed or Cancelled before calling OnCompleted,
            /// and _lock guards these status changes.
            /// </summary>
            internal abstract class InternalJob : IJob
            {
                protected JobStatus _status;

                //uhh, i put this here for the sake of being able to remove files after the file has been uploaded...
                //i know its nasty, but it was for fixing a bug as a hurry!
                protected object _tag;

                /// <summary>
                /// The job that must succeed first. Churn skips this job when the prerequisite
                /// failed, and subclasses take their target album from its result when they have no
                /// destination.
                /// </summary>
                protected InternalJob _preRequisite;
                protected JobManagerImp _manager;
                /// <summary>
                /// Kept so Remove can unlink this exact node from _queued. It is null after
                /// removal, so a second Remove does nothing.
                /// </summary>
                protected LinkedListNode<IJob> _queueNode;
                protected Connection _connection;
                protected object _result;

                /// <summary>
                /// Ticks of the last progress event passed on, used by the throttle in
                /// OnProgressChanged.
                /// </summary>
                protected long _lastEvent;

                /// <summary>
                /// The tree node for the destination album, looked up in subclass constructors. A
                /// lookup that throws is ignored and leaves this null.
                /// </summary>
                protected System.Windows.Forms.TreeNode _parentNode;
                public System.Windows.Forms.TreeNode ParentNode
                {
                    get { return _parentNode; }
                }

                protected internal object _lock = new object();

                /// <summary>
                /// Constructing a job enqueues it: the node is appended to the manager's _queued
                /// under that list's lock.
                /// </summary>
                public InternalJob(JobManagerImp manager, InternalJob preRequisite)
                {
                    _preRequisite = preRequisite;
                    _status = JobStatus.NotReady;
                    _manager = manager;
                    _connection = manager._connection;
                    _lastEvent = DateTime.Now.Ticks;
                    _queueNode = new LinkedListNode<IJob>(this);
                    lock (_manager._queued)
                    {
                        _manager._queued.AddLast(_queueNode);
                    }
                }
                public virtual void Remove()
                {
                    if (_queueNode != null)
                    {
                        lock (_manager._queued)
                        {
                            _manager._queued.Remove(_queueNode);
                        }
                        _queueNode = null;
                    }
                }

                public JobStatus Status
                {
                    get { return _status; }
                    set { _status =  value; }
                }

                
                public object Result
                {
                    get { return _result; }
                }


                private UploadProgressChangedEventHandler _ProgressChanged;
                public event UploadProgressChangedEventHandler ProgressChanged
                {
                    add { _ProgressChanged = (UploadProgressChangedEventHandler)Delegate.Combine(_ProgressChanged, value); }
                    remove { _ProgressChanged = (UploadProgressChangedEventHandler)Delegate.Remove(_ProgressChanged, value); }
                }

                /// <summary>
                /// TicksPerSecond is 10,000,000. Example: an event 0.4 s after the last one, with
                /// 500 of 1000 bytes sent, is dropped. An event with 995 of 1000 bytes sent (0.995)
                /// is passed even within the same second.
                /// </summary>
                protected virtual void OnProgressChanged(object sender, UploadProgressChangedEventArgs e)
                {
                    if (_ProgressChanged != null)
                    {
                        long now = DateTime.Now.Ticks;
                        long elapsed = now - _lastEvent;

                        // Progress events are throttled to about one per second. The ratio test
                        // lets the last updates above 99% through so the display reaches the end.
                        if (elapsed > TimeSpan.TicksPerSecond || (((double)e.BytesSent / e.TotalBytesToSend) > 0.99))
                        {
                            _ProgressChanged(sender, e);
                            _lastEvent = DateTime.Now.Ticks;
                        }
                    }
                }

                /// <summary>
                /// Used before an upload retry, so handlers attached for the previous attempt stop
                /// receiving progress.
                /// </summary>
                protected void ClearProgressChanged()
                {
                    _ProgressChanged = null;
                }

                public virtual int RetryCount()
                {
                    return 1;   //jobs can be restarted as a fresh job
                }

                public virtual int MaxAttempts()
                {
                    return 0;   //no limit to the number of times the user can decide to give up an retry (default behaviour)
                }

                /// <summary>
                /// A Running job moves to Cancelling and the subclass stops its work; its
                /// completion callback then finishes the job. A job not yet started is marked
                /// Cancelled and completed here, which raises JobError with
                /// UploadCancelledException. Jobs already finished or cancelling are left alone.
                /// </summary>
                public void Cancel()
                {
                    lock (_lock)
                    {
                        switch (_status)
                        {
                            case JobStatus.Running:
                                _status = JobStatus.Cancelling;
                                _Cancel();
                                return;
                            case JobStatus.NotReady:
                            case JobStatus.NotTried:
                                _status = JobStatus.Cancelled;
                                break;
                            default:
                                return;
                        }
                    }
                    // Called after the job lock is released, since OnCompleted raises events and
                    // calls Churn, which takes job locks itself.
                    OnCompleted();
                }

                protected abstract void _Cancel();

                public InternalJob InternalPreRequisite
                {
                    get
                    {
                        return _preRequisite;
                    }
                }

                /// <summary>
                /// Waits up to two seconds for the job lock and returns false if it cannot get it
                /// or the job is no longer startable. The status change and the entry in
                /// _inprogress happen under the lock, and _Start runs after the lock is released.
                /// JobStarted is raised only if the job is still Running after _Start, because an
                /// upload over the size limit fails and completes inside _Start.
                /// </summary>
                public bool Start()
                {
                    if (Monitor.TryEnter(_lock, 2000))
                    {
                        try
                        {
                            if ((_status == JobStatus.NotTried) || (_status == JobStatus.NotReady))
                            {
                                _status = JobStatus.Running;
                                lock (_manager._inprogress)
                                {
                                    _manager._inprogress.AddLast(this);
                                }
                            }
                            else
                                return false;
                        }
                        finally
                        {
                            Monitor.Exit(_lock);
                        }
                        _Start();
                        _lastEvent = DateTime.Now.Ticks;
                        if (_status == JobStatus.Running)
                            _manager.OnJobStarted(_manager, new JobStartedEventArgs(this));
                        return true;
                    }
                    return false;
                }

                /// <summary>
                /// Queues a fresh copy built from the same inputs; this job object is not reused.
                /// </summary>
                public void Restart()
                {
                    _manager.QueueSingleJob(RecreateJobForRestart());
                }

                protected abstract void _Start();

                protected abstract InternalJob RecreateJobForRestart();

                /// <summary>
                /// Web errors and user-visible exceptions keep their own message, and anything else
                /// gets the internal-error prefix.
                /// </summary>
                public static string GetErrorString(Exception e)
                {
                    if (e is WebException)
                        return "An error occured when communicating with the server: " + e.Message;
                    else if (e is UserVisableException)
                            return e.Message;

                    return "An internal error occured (2): " + e.Message;

                }
                
                /// <summary>
                /// Takes the job out of _inprogress and turns the final status into an error.
                /// Cancellation gives UploadCancelledException, and a SOAP fault is replaced by a
                /// generic protocol message. Another exception in _result is passed through, and a
                /// failure with no exception gets a placeholder. With no error, JobSuccess carries
                /// _result, and Churn follows so the next ready job can start.
                /// </summary>
                protected void OnCompleted()
                {
                    Exception error = null;
                    lock (_manager._inprogress)
                    {
                        _manager._inprogress.Remove(this);
                    }
                    switch (_status)
                    {
                        case JobStatus.Cancelled:
                            error = new UploadCancelledException();
                            break;
                        case JobStatus.Failed:
                            if (_result is SoapException)
                                error = new Exception("Remote protocol error");
                            else if (_result is Exception)
                                error = _result as Exception;
                            else
                                error = new Exception("Unable to get description of error");
                            break;
                        case JobStatus.Succeeded:
                            break;
                    }

                    if(error != null)
                        _manager.OnJobError(_manager, new JobErrorEventArgs(this, error));
                    else
                        _manager.OnJobSuccess(_manager, new JobSuccessEventArgs(this, _result));
                    _manager.Churn();
                }

                public virtual String SourcePath { get { return String.Empty; } }
                public abstract String JobType { get; }
                public abstract String FileName { get; }
                public virtual Int64 FileSize { get { return 0; } }
                public abstract String DestinationPath { get; }

                public IJob Prerequisite
                {
                    get
                    {
                        return _preRequisite;
                    }
                }

                public object Lock
                {
                    get
                    {
                        return _lock;
                    }
                }

                /// <summary>
                /// Setting the Tag is what releases a NotReady job: under the job lock it moves to
                /// NotTried and becomes eligible for Churn. Later sets only replace the value.
                /// </summary>
                public object Tag
                {
                    get { return _tag; }
                    set 
                    { 
                        _tag = value;
                        lock (_lock)
                        {
                            if (_status == JobStatus.NotReady)
                            {
                                _status = JobStatus.NotTried;
                            }
                        }
                    }
                }


            }

            private abstract class AsyncJob : InternalJob
            {
                public AsyncJob(JobManagerImp manager, InternalJob preRequisite)
                    : base(manager, preRequisite)
                {
                }
            }

            /// <summary>
            /// A job whose work runs as a task on the manager's TaskQueue. The handle's Tag points
            /// back to the job so the dequeue event can find it. OnTaskCompleted then maps the
            /// task's end state to the job status.
            /// </summary>
            private abstract class ThreadedJob : InternalJob
            {
                protected TaskHandle _handle;

                protected abstract void JobThread(object data);

                public TaskHandle Handle
                {
                    get
                    {
                        return _handle;
                    }
                }
                public ThreadedJob(JobManagerImp manager, InternalJob preRequisite)
                    : base(manager, preRequisite)
                {
                }

                /// <summary>
                /// Aborts the task. When the task then reports queued or stopped while the status
                /// is Cancelling, OnTaskCompleted marks the job Cancelled.
                /// </summary>
                protected override void _Cancel()
                {
                    _handle.Abort();
                }

                public override void Remove()
                {
                    if (_handle != null)
                    {
                        _handle = null;
                    }
                    base.Remove();
                }

                protected override void _Start()
                {
                    _handle = _manager._taskQueue.QueueItem(new IxriTix.Tasks.Task(JobThread, null));
                    _handle.Tag = this;
                }

                /// <summary>
                /// The completed state means Succeeded. Queued or stopped means Cancelled if a
                /// cancel was requested, otherwise Failed with the task's error stored in _result.
                /// Any other state leaves the status unchanged. The subclass hook runs under the
                /// job lock, and OnCompleted runs after the lock is released.
                /// </summary>
                public void OnTaskCompleted(TaskQueueEventArgs e)
                {
                    lock (_lock)
                    {
                        switch (e.TaskHandle.State)
                        {
                            case TaskState.completed:
                                _status = JobStatus.Succeeded;
                                break;

                            case TaskState.queued:
                            case TaskState.stopped:
                                if (_status == JobStatus.Cancelling)
                                {
                                    _status = JobStatus.Cancelled;
                                }
                                else
                                {
                                    _result = e.TaskHandle.Error;
                                    _status = JobStatus.Failed;
                                }
                                break;
                        }
                        _OnTaskCompleted(e.TaskHandle);
                    }
                    OnCompleted();
                }

                protected virtual void _OnTaskCompleted(TaskHandle handle)
                {
                }
            }

            /// <summary>
            /// Creates an album for a folder. JobThread fills _resultAlbum, which child jobs read
            /// through Result when they have no destination of their own.
            /// </summary>
            private abstract class UploadDirectory : ThreadedJob
            {
                protected string _folderName;
                protected AlbumSummary _destinationFolder;
                protected AlbumSummary _resultAlbum;

                protected UploadDirectory(JobManagerImp manager, string folderName, AlbumSummary destinationFolder, InternalJob preRequisite)
                    : base(manager, preRequisite)
                {
                    _folderName = folderName;
                    _destinationFolder = destinationFolder;
                    try
                    {
                        _parentNode = mainForm.GetTreenodeFromAlbum(destinationFolder);
                    }
                    catch (Exception) { }
                }

                /// <summary>
                /// Hides the base Result so child jobs get the created album as an AlbumSummary,
                /// read straight from _resultAlbum.
                /// </summary>
                public new AlbumSummary Result
                {
                    get
                    {
                        return _resultAlbum;
                    }
                }

                public override String FileName
                {
                    get
                    {
                        return _folderName;
                    }
                }

                /// <summary>
                /// Builds the display path by walking up prerequisites. Example: folder A is
                /// uploaded under album Photos, B is a subfolder of A, and a file sits in B. A
                /// gives "Photos", B gives "Photos\A", and the file's own DestinationPath gives
                /// "Photos\A\B".
                /// </summary>
                public override String DestinationPath
                {
                    get
                    {
                        UploadDirectory nextLevelUp = Prerequisite as UploadDirectory;
                        if (nextLevelUp == null)
                        {
                            if (_destinationFolder != null)
                                return _destinationFolder.m_strName;
                            else
                                return String.Empty;
                        }
                        else
                            return String.Format("{0}\\{1}", nextLevelUp.DestinationPath, nextLevelUp._folderName);
                    }
                }

                /// <summary>
                /// Copies the created album into _result on success, so the JobSuccess event
                /// carries it.
                /// </summary>
                protected override void _OnTaskCompleted(TaskHandle h)
                {
                    if (_status == JobStatus.Succeeded)
                        _result = _resultAlbum;

                    base._OnTaskCompleted(h);
                }

                public override string JobType
                {
                    get { return "New Folder"; }
                }
            }

            /// <summary>
            /// Uploads one file through an async web client rather than the task queue. A
            /// WebException is retried until MaxAttempts attempts have been made, and then the job
            /// fails.
            /// </summary>
            private class UploadFile : InternalJob
            {
                private DorreTro.UploadingWebClient _client;

                public new DorreTro.AssetSummary Result
                {
                    get
                    {
                        if (_result is AssetSummary)
                            return _result as AssetSummary;
                        else
                            return null;
                    }
                }

                protected System.IO.FileInfo _file;
                protected long _filesize;
                protected AlbumSummary _destinationFolder;
                private AlbumSummary _album;
                /// <summary>
                /// Attempts left. It starts at MaxAttempts and drops by one on each failed attempt.
                /// </summary>
                private int _retrylimit;

                /// <summary>
                /// Returns the number of the current attempt. Example with MaxAttempts 3: at the
                /// start _retrylimit is 3 and this gives 1; after two WebException retries
                /// _retrylimit is 1 and this gives 3.
                /// </summary>
                public override int RetryCount()
                {
                    return 1 + MaxAttempts() - _retrylimit;
                }

                public override int MaxAttempts()
                {
                    return 3;
                }

                /// <summary>
                /// Reads the file length now, so a missing file throws here; MakeUploadJobList
                /// relies on that to drop it.
                /// </summary>
                public UploadFile(JobManagerImp manager, string filePath, AlbumSummary destinationFolder, InternalJob preRequisite)
                    : base(manager, preRequisite)
                {
                    _file = new FileInfo(filePath);
                    _filesize = _file.Length;
                    _retrylimit = MaxAttempts();
                    try
                    {
                        _parentNode = mainForm.GetTreenodeFromAlbum(destinationFolder);
                    }
                    catch (Exception) { }
                    _destinationFolder = destinationFolder;
                }

                protected override InternalJob RecreateJobForRestart()
                {
                    return new UploadFile(_manager, _file.FullName, _destinationFolder, _preRequisite);
                }

                protected override void _Cancel()
                {
                    _client.CancelAsync();
                }

                /// <summary>
                /// Drops the finished client and the progress handlers, starts a new attempt on a
                /// new client, and reports the start again. It is called with the job lock held,
                /// from the completion handler.
                /// </summary>
                protected void _Restart()
                {
                    if (_client != null)
                    {
                        _client.Dispose();
                        _client = null;
                    }
                    ClearProgressChanged();
                    _Start();
                    _manager.OnJobStarted(_manager, new JobStartedEventArgs(this));
                }

                /// <summary>
                /// Fails at once when the file is larger than the server's limit. Otherwise the
                /// target album is the destination; for files found inside an uploaded folder, it
                /// is the album created by the prerequisite job. Churn only starts this job after
                /// that prerequisite has succeeded. The upload URL carries the album ID and compat
                /// level, and completion arrives in client_UploadFileCompleted.
                /// </summary>
                protected override void _Start()
                {
                    if (_filesize > _connection.MaximumFileSize)
                    {
                        _result = new FileTooBigException(_connection.MaximumFileSize);
                        _status = JobStatus.Failed;
                        OnCompleted(); /*to raise the relevant error event*/
                        return;
                    }
                    _client = new DorreTro.UploadingWebClient(_connection.connection);
                    _album = _destinationFolder;
                    if(_album == null)
                    {
                        _album = (Prerequisite as UploadDirectory).Result;
                    }
                    // Example: album 42 at level 1.2 gives the query album=42 and client=1.2, and
                    // ResolvePath then adds scheme, server and port.
                    string urlstring = String.Format("soapfileupload.tlxr?album={0}&client={1}", _album.m_nAlbumID, _connection.strCompatLevel);
                    urlstring = _connection.ResolvePath(urlstring);
                    Uri targetURL = new Uri(urlstring);

                    _client.UploadProgressChanged += new UploadProgressChangedEventHandler(client_UploadProgressChanged);
                    _client.UploadFileCompleted += new UploadFileCompletedEventHandler(client_UploadFileCompleted);
                    _client.UploadFileAsync(targetURL, _file.FullName);

                }

                /// <summary>
                /// Raised by the web client when the upload ends. A WebException is retried with a
                /// fresh client while attempts remain, and the job stays Running. Any other error,
                /// or running out of attempts, fails the job. A successful reply is parsed from the
                /// dorretro/upload-result element.
                /// </summary>
                void client_UploadFileCompleted(object sender, UploadFileCompletedEventArgs e)
                {
                    lock (_lock)
                    {
                        if (e.Cancelled)
                        {
                            _status = JobStatus.Cancelled;
                        }
                        else if (e.Error != null)
                        {
                            // Example: three WebExceptions in a row take the count from 3 to 2 and
                            // then 1, retrying each time, and to 0 on the third, which fails the
                            // job.
                            _retrylimit--;
                            if ((e.Error is WebException) && (_retrylimit > 0))
                            {
                                // The return skips disposing and completing, because the new
                                // attempt has its own client and the job stays Running.
                                _Restart();
                                return;
                            }
                            else
                            {
                                _result = e.Error;
                                _status = JobStatus.Failed;
                            }

                        }
                        else
                        {
                            try
                            {
                                // The reply must hold an upload-result element with apiresult and
                                // actionresult attributes naming enum values. ThrowExceptions
                                // turns any non-OK code into an exception, which the catch below
                                // records as the failure.
                                XmlDocument document = new XmlDocument();
                                document.Load(new System.IO.MemoryStream(e.Result));


                                XmlNode mainNode = document.SelectSingleNode("dorretro/upload-result");
                                ThrowExceptions(new UploadFileResult
                                {
                                    APIResponse = (APIResultCodes)Enum.Parse(typeof(APIResultCodes), mainNode.Attributes.GetNamedItem("apiresult").Value),
                                    ActionResponse = (UploadFileResultCodes)Enum.Parse(typeof(UploadFileResultCodes), mainNode.Attributes.GetNamedItem("actionresult").Value)
                                });

                                AssetSummary newAsset = new AssetSummary();

                                newAsset.m_nAlbumID = Int64.Parse(mainNode.Attributes.GetNamedItem("albumid").Value);
                                newAsset.m_nAssetID = Int64.Parse(mainNode.Attributes.GetNamedItem("assetid").Value);
                                newAsset.m_nFilesize = Int64.Parse(mainNode.Attributes.GetNamedItem("filesize").Value);
                                newAsset.m_strFilename = mainNode.Attributes.GetNamedItem("filename").Value;
                                // The pending attribute is optional. The asset is marked pending
                                // only when the attribute is present and parses as true.
                                XmlNode pending = mainNode.Attributes.GetNamedItem("pending");
                                if (pending != null && bool.Parse(pending.Value))
                                    newAsset.m_bPending = true;

                                _result = newAsset;
                                _status = JobStatus.Succeeded;

                                // Updates the connection's cache so album views can list the new
                                // asset without a fetch.
                                _connection.AddAsset(newAsset);

                            }
                            catch (Exception err)
                            {
                                Program.DumpError(err);
                                _result = err;
                                _status = JobStatus.Failed;
                            }
                        }

                    }
                    // Reached on success, failure and cancel alike; the retry path returned
                    // earlier.
                    _client.Dispose();
                    OnCompleted();
                }

                void client_UploadProgressChanged(object sender, UploadProgressChangedEventArgs e)
                {
                    OnProgressChanged(this, e);
                }

                public override String FileName
                {
                    get
                    {
                        return Path.GetFileName(_file.FullName);
                    }
                }

                public override String SourcePath
                {
                    get
                    {
                        return Path.GetDirectoryName(_file.FullName);
                    }
                }

                public override Int64 FileSize
                {
                    get
                    {
                        return _filesize;
                    }
                }

                public override String DestinationPath
                {
                    get
                    {
                        UploadDirectory higher = Prerequisite as UploadDirectory;
                        if (higher == null)
                        {
                            if (_destinationFolder != null)
                                return _destinationFolder.m_strName;
                            else
                                return String.Empty;
                        }
                        else
                            return String.Format("{0}\\{1}", higher.DestinationPath, higher.FileName);
                    }
                }

                public override string JobType
                {
                    get { return "Upload"; }
                }
            }

            /// <summary>
            /// Creates a sub-album under the destination. For a folder found inside an uploaded
            /// folder, it uses the album its prerequisite created.
            /// </summary>
            private class UploadSubDirectory : UploadDirectory
            {
                public UploadSubDirectory(JobManagerImp manager, string folderName, AlbumSummary destination, InternalJob preRequisite)
                    : base(manager, folderName, destination, preRequisite)
                {
                    try
                    {
                        _parentNode = mainForm.GetTreenodeFromAlbum(destination);
                    }
                    catch (Exception) { }
                }

                protected override InternalJob RecreateJobForRestart()
                {
                    return new UploadSubDirectory(_manager, _folderName, _destinationFolder, _preRequisite);
                }
                protected override void JobThread(object data)
                {

                    AlbumSummary parent = _destinationFolder;
                    if (parent == null)
                        parent = (Prerequisite as UploadDirectory).Result;
                    // Connection.CreateSubAlbum also adds the new album to the cache, and it
                    // requires the parent's child list to be cached.
                    _connection.CreateSubAlbum(_folderName, parent, out _resultAlbum);
                }
            }

            /// <summary>
            /// Shared album object with ID 0, the key _albumCache uses for the top level. It is
            /// given as the destination of top-level folder jobs.
            /// </summary>
            private static RootAlbumSummary _rootAlbum = new RootAlbumSummary();

            public class RootAlbumSummary : AlbumSummary
            {
                public RootAlbumSummary()
                    : base()
                {
                    m_bHasChildren = true;
                    m_nAlbumID = 0;
                    m_nParentID = 0;
                    m_strDescription = String.Empty;
                    m_strName = String.Empty;
                }
            }

            /// <summary>
            /// Folder job at the top level with no prerequisite. Its destination is the shared ID 0
            /// album with an empty name, so its DestinationPath is empty.
            /// </summary>
            private class UploadRootDirectory : UploadDirectory
            {
                public UploadRootDirectory(JobManagerImp manager, string folderName)
                    : base(manager, folderName, _rootAlbum, null)
                {
                }

                protected override InternalJob RecreateJobForRestart()
                {
                    return new UploadRootDirectory(_manager, _folderName);
                }

                /// <summary>
                /// Creates a top-level album. Connection.CreateAlbum appends it to the cached root
                /// list.
                /// </summary>
                protected override void JobThread(object data)
                {
                    _connection.CreateAlbum(_folderName, out _resultAlbum);
                }
            }

            /// <summary>
            /// Rename and delete jobs have no prerequisite, so they start once their Tag is set and
            /// a slot is free.
            /// </summary>
            private class RenameDirectory : ThreadedJob
            {
                protected AlbumSummary _album;
                protected string _newName;

                public RenameDirectory(JobManagerImp manager, AlbumSummary album, string newName)
                    : base(manager, null)
                {
                    _album = album;
                    _newName = newName;
                    try
                    {
                        _parentNode = mainForm.GetTreenodeFromAlbum(album);
                    }
                    catch (Exception) { }
                }
                protected override InternalJob RecreateJobForRestart()
                {
                    return new RenameDirectory(_manager, _album, _newName);
                }
                /// <summary>
                /// The renamed summary returned by the server becomes the job result.
                /// </summary>
                protected override void JobThread(object data)
                {
                    AlbumSummary result;
                    _connection.RenameAlbum(_album, _newName, out result);
                    _result = result;
                }

                public override string JobType
                {
                    get { return "Rename Folder"; }
                }

                public override String FileName
                {
                    get { return _newName; }
                }

                public override String DestinationPath
                {
                    get { return _album.m_strName; }
                }
            }

            private class DeleteDirectory : ThreadedJob
            {
                protected AlbumSummary _album;

                public DeleteDirectory(JobManagerImp manager, AlbumSummary album)
                    : base(manager, null)
                {
                    _album = album;
                }
                protected override InternalJob RecreateJobForRestart()
                {
                    return new DeleteDirectory(_manager, _album);
                }
                protected override void JobThread(object data)
                {
                    // Connection.DeleteAlbum checks permissions again and drops the album and its
                    // cached descendants from the cache.
                    _connection.DeleteAlbum(_album);
                }

                public override string JobType
                {
                    get { return "Delete Folder"; }
                }

                public override String FileName
                {
                    get { return _album.m_strName; }
                }

                public override String DestinationPath
                {
                    get { return _album.m_strName; }
                }
            }

            private class RenameFile : ThreadedJob
            {
                protected AssetSummary _asset;
                protected string _newName;

                public RenameFile(JobManagerImp manager, AssetSummary asset, string newName)
                    : base(manager, null)
                {
                    _asset = asset;
                    _newName = newName;
                }
                protected override InternalJob RecreateJobForRestart()
                {
                    return new RenameFile(_manager, _asset, _newName);
                }
                protected override void JobThread(object data)
                {
                    AssetSummary result;
                    _connection.RenameAsset(_asset, _newName, out result);
                    _result = result;
                }

                public override string JobType
                {
                    get { return "Rename Asset"; }
                }

                public override String FileName
                {
                    get { return _newName; }
                }

                public override String DestinationPath
                {
                    get { return _asset.m_strFilename; }
                }
            }

            private class DeleteFile : ThreadedJob
            {
                protected AssetSummary _asset;

                public DeleteFile(JobManagerImp manager, AssetSummary asset)
                    : base(manager, null)
                {
                    _asset = asset;
                }
                protected override InternalJob RecreateJobForRestart()
                {
                    return new DeleteFile(_manager, _asset);
                }
                protected override void JobThread(object data)
                {
                    _connection.DeleteAsset(_asset);
                }

                public override string JobType
                {
                    get { return "Delete Asset"; }
                }

                public override String FileName
                {
                    get { return _asset.m_strFilename; }
                }

                public override String DestinationPath
                {
                    get { return _asset.m_strFilename; }
                }
            }

            #endregion

            #region Churn

            protected delegate void ChurnCallback();

            /// <summary>
            /// Set while job lists are built or events are raised under _lock, and during
            /// CancelAll. Churn returns immediately while it is true.
            /// </summary>
            private bool _noChurn;
            /// <summary>
            /// Starts ready jobs. It scans a snapshot of _queued in order, counts Running jobs
            /// toward _concurrency and collects finished jobs for removal. It starts NotTried jobs
            /// whose prerequisite is absent or has succeeded. Jobs whose prerequisite failed, was
            /// skipped or was cancelled are marked Skipped and reported through JobError after the
            /// scan. If _lock is not free within ten seconds, the pass is skipped.
            /// </summary>
            public void Churn()
            {
                if (_noChurn)
                    return;

                if (!Monitor.TryEnter(_lock, 10000))
                    return;

                try
                {
                    int toClear = 0;
                    List<InternalJob> toRemove = new List<InternalJob>();
                    List<JobErrorEventArgs> errors = new List<JobErrorEventArgs>();
                    Dictionary<IJob, bool> completedJobsInBatch = new Dictionary<IJob, bool>();

                    IJob[] todo;
                    lock (_queued)
                    {
                        todo = new IJob[_queued.Count]; //to avoid collection modified errors
                        _queued.CopyTo(todo, 0);
                    }

                    foreach (IJob queuedJob in todo)
                    {
                        // Example with _concurrency 4: three Running jobs plus one newly started
                        // job make toClear 4, so the next job ends the scan.
                        if (toClear >= _concurrency)
                            break;
                        InternalJob job = queuedJob as InternalJob;
                        // A job whose lock stays busy for two seconds is passed over in this pass.
                        if (Monitor.TryEnter(job._lock, 2000))
                        {
                            try
                            {
                                switch (job.Status)
                                {
                                    case JobStatus.Running:
                                        // Recording Running jobs lets a later job in the same pass
                                        // tell whether its prerequisite only finished during this
                                        // scan.
                                        completedJobsInBatch[job] = true;
                                        toClear++;
                                        continue;

                                    case JobStatus.Succeeded:
                                    case JobStatus.Failed:
                                    case JobStatus.Skipped:
                                    case JobStatus.Cancelled:
                                        toRemove.Add(job);
                                        continue;

                                    case JobStatus.NotTried:
                                        if ((job.Prerequisite != null))
                                        {
                                            InternalJob preReq = job.Prerequisite as InternalJob;
                                            switch (preReq.Status)
                                            {
                                                case JobStatus.Failed:
                                                case JobStatus.Skipped:
                                                case JobStatus.Cancelled:
                                                    string msg = "";
                                                    if(preReq.Result is Exception)
                                                        msg = ": "+((Exception)preReq.Result).Message;

                                                    Exception e = new Exception("Prerequisite Action " + preReq.Status.ToString()+msg);
                                                    job.Status = JobStatus.Skipped;
                                                    errors.Add(new IxriTix.JobManager.JobErrorEventArgs(job, e));
                                                    continue;
                                                case JobStatus.Succeeded:
                                                    // A prerequisite seen Running earlier in this pass
                                                    // that has since succeeded holds back its dependant
                                                    // until the next pass. One not seen Running in this
                                                    // pass lets the dependant start now.
                                                    if (!completedJobsInBatch.ContainsKey(job.Prerequisite))
                                                        break;
                                                    continue;
                                                // A prerequisite that has not finished keeps the job
                                                // waiting.
                                                default:
                                                    continue;
                                            }
                                        }
                                        break;
                                    // NotReady jobs, whose Tag has not been set, and jobs in any
                                    // other state are passed over.
                                    default:
                                        continue;
                                }
                            }
                            finally
                            {
                                Monitor.Exit(job._lock);
                            }
                            // Start runs after the job lock is released, because Start takes that
                            // lock itself.
                            if (job.Start())
                                toClear++;

                        }
                    }
                    // Removals and error events happen after the scan, once all starting decisions
                    // are made.
                    foreach (InternalJob job in toRemove)
                    {
                        job.Remove();
                    }
                    foreach (JobErrorEventArgs e in errors)
                    {
                        OnJobError(this, e);
                    }
                }
                finally
                {
                    Monitor.Exit(_lock);
                }
            }

            protected delegate void DoCancelAllCallback();
            public bool IsCancelling
            {
                get { return _isCancelling; }
            }

            /// <summary>
            /// This overload casts to Control, so any other object throws InvalidCastException.
            /// </summary>
            public void CancelAll(object uiThreadControl)
            {
                CancelAll((Control)uiThreadControl);
            }
            /// <summary>
            /// Cancels everything on the UI thread of the given control. _noChurn keeps the
            /// completions of cancelled jobs from starting other jobs during the sweep. Once the
            /// flag is cleared, one Churn runs and QueueChange and QueueClear are raised.
            /// </summary>
            public void CancelAll(Control uiThreadControl)
            {
                _noChurn = true;
                _isCancelling = true;
                lock (_lock)
                {
                    _noChurn = true;
                    _isCancelling = true;
                    if (uiThreadControl.InvokeRequired)
                        uiThreadControl.Invoke(new DoCancelAllCallback(DoCancelAll));
                    else
                        DoCancelAll();
                    _noChurn = false;
                    _isCancelling = false;
                }
                if (uiThreadControl.InvokeRequired)
                    uiThreadControl.Invoke(new ChurnCallback(Churn));
                else
                    Churn();

                if (_QueueChange != null)
                    _QueueChange();

                if (_QueueClear != null)
                    _QueueClear();
            }

            /// <summary>
            /// Removes all QueueClear handlers at once.
            /// </summary>
            public void ResetQueueClear()
            {
                _QueueClear = null;
            }

            /// <summary>
            /// Cancels in-progress jobs first, then empties _queued and cancels the jobs that were
            /// in it. Each job not yet started completes right away with JobError carrying
            /// UploadCancelledException, and its Churn call returns at once because _noChurn is
            /// set.
            /// </summary>
            protected void DoCancelAll()
            {
                IJob[] todo;
                try
                {

                    lock (_inprogress)
                    {
                        todo = new IJob[_inprogress.Count]; //to avoid collection modified errors
                        _inprogress.CopyTo(todo, 0);
                    }
                    foreach (IJob job in todo)
                    {
                        InternalJob inprogress = job as InternalJob;
                        inprogress.Cancel();
                    }

                    lock (_queued)
                    {
                        todo = new IJob[_queued.Count]; //to avoid collection modified errors
                        _queued.CopyTo(todo, 0);
                        _queued.Clear();
                    }
                    foreach (IJob job in todo)
                    {
                        InternalJob queued = job as InternalJob;
                        queued.Cancel();
                    }
                }
                catch(Exception) { throw; }
            }
            #endregion

            /// <summary>
            /// The task handle's Tag is the job set in ThreadedJob._Start. After the job completes,
            /// Churn starts whatever has become ready.
            /// </summary>
            private void taskQueue_TaskDequeued(object sender, TaskQueueEventArgs e)
            {
                ThreadedJob job = e.TaskHandle.Tag as ThreadedJob;
                job.OnTaskCompleted(e);
                Churn();
            }


        }

        #endregion

        private IJobManager uploadManager;
        #endregion

        #region QuotaDetails
        /// <summary>
        /// Holds the last quota figures read from the server. quotaDetails stays null until a
        /// refresh returns data, and is then replaced only when one of the three figures changes.
        /// </summary>
        private class QuotaDetailsImp : QuotaDetails
        {
            private Connection connection;
            private DorreTro.QuotaDetails quotaDetails;

            public QuotaDetailsImp(Connection connection)
            {
                this.connection = connection;
            }

            public void RefreshQuotaFromServer()
            {
                // Checks both the connection and the quota permission before calling the server.
                CheckConnected();
                DorreTro.QuotaDetails newDetails = null;
                connection.GetRawQuotaDetails(out newDetails);
                if (quotaDetails == null && newDetails != null)
                    quotaDetails = newDetails;
                if (newDetails != null)
                {
                    if (newDetails.m_nNumberOfFiles != quotaDetails.m_nNumberOfFiles || newDetails.m_nTotal != quotaDetails.m_nTotal || newDetails.m_nUsed != quotaDetails.m_nUsed)
                        quotaDetails = newDetails;
                }
            }

            /// <summary>
            /// Reads CanSeeQuota on every refresh, so the permission from the latest login applies.
            /// </summary>
            private void CheckConnected()
            {
                if (connection == null)
                    throw new NotConnectedException();

                if (!connection.CanSeeQuota)
                    throw new NotAllowedToSeeQuotaException();
            }

            public Int64 NumberOfFiles
            {
                get { return quotaDetails.m_nNumberOfFiles; }
            }

            public Int64 Total
            {
                get { return quotaDetails.m_nTotal; }
            }

            public Int64 Used
            {
                get { return quotaDetails.m_nUsed; }
            }

            /// <summary>
            /// Example: a Total of 1000 and Used of 250 give 750.
            /// </summary>
            public Int64 Free
            {
                get { return Total - Used; }
            }

            static public double ToKilobytes(Int64 bytes)
            {
                return bytes / 1024;
            }

            static public double ToMegabytes(Int64 bytes)
            {
                return ToKilobytes(bytes) / 1024;
            }

            /// <summary>
            /// Each step divides by 1024. For example 5,368,709,120 bytes → 5,242,880 KB → 5120
            /// MB → 5.
            /// </summary>
            static public double ToGigabytes(Int64 bytes)
            {
                return ToMegabytes(bytes) / 1024;
            }
        }

        /// <summary>
        /// Used when the login did not grant quota access; every member throws
        /// NotAllowedToSeeQuotaException.
        /// </summary>
        private class NoQuotaDetails : QuotaDetails
        {
            public void RefreshQuotaFromServer()
            {
                throw new NotAllowedToSeeQuotaException();
            }

            public Int64 NumberOfFiles
            {
                get { throw new NotAllowedToSeeQuotaException(); }
            }

            public Int64 Total
            {
                get { throw new NotAllowedToSeeQuotaException(); }
            }

            public Int64 Used
            {
                get { throw new NotAllowedToSeeQuotaException(); }
            }

            public Int64 Free
            {
                get { throw new NotAllowedToSeeQuotaException(); }
            }
        }
        #endregion

        #region Soap Handlers

        //each request keeps the same soap session open to facilitate multiple simultaneous operations
        protected void GetRawQuotaDetails(out DorreTro.QuotaDetails quotaDetails)
        {
            // Turns the server's ActionNotPermitted answer into NotAllowedToSeeQuotaException,
            // matching the local permission check.
            try
            {
                if (!CanSeeQuota)
                    throw (new NotAllowedToSeeQuotaException());

                DorreTro.QuotaDetails detailsForCall = null;


                ThrowExceptions(() => connection.GetQuotaDetails(out detailsForCall), Reconnect);
                quotaDetails = detailsForCall;

            }
            catch (ActionNotPermittedException)
            {
                throw (new NotAllowedToSeeQuotaException());
            }
        }


        /// <summary>
        /// Empties all three caches under the lock, so every later read goes back to the server.
        /// </summary>
        public void ClearCache()
        {
            lock (_lock)
            {
                _albumCache.Clear();
                _assetCache.Clear();
                _albums.Clear();
            }
        }

        /// <summary>
        /// Creates a top-level album after the local permission check, then updates the cache. The
        /// new album joins the cached root list and gets empty child album and asset lists, since
        /// it has no content yet. A server refusal becomes NotAllowedToCreateAlbumException.
        /// </summary>
        public void CreateAlbum(String name, out AlbumSummary albumSummary)
        {
            try
            {
                albumSummary = null;

                CheckConnected();
                if (!CanCreateRootAlbum)
                    throw (new NotAllowedToCreateAlbumException());

                AlbumSummary albumSummaryForCall = null;

                ThrowExceptions(() => connection.CreateNewTopLevelAlbum(name, "", out albumSummaryForCall), Reconnect);
                albumSummary = albumSummaryForCall;


                if (albumSummary != null)
                {
                    lock (_lock)
                    {
                        // Indexes key 0 directly, so the root list must already have been loaded
                        // through RootAlbums.
                        _albumCache[0].Add(albumSummary);
                        _albums[albumSummary.m_nAlbumID] = albumSummary;
                        _albumCache[albumSummary.m_nAlbumID] = new List<AlbumSummary>();
                        _assetCache[albumSummary.m_nAlbumID] = new List<AssetSummary>();
                    }
                }
            }
            catch (ActionNotPermittedException)
            {
                throw (new NotAllowedToCreateAlbumException());
            }
        }

        /// <summary>
        /// Works like CreateAlbum for a sub-album. The parent's child list must be cached; if it is
        /// not, UnknownAlbumException is thrown after the server has already created the album.
        /// </summary>
        public void CreateSubAlbum(String name, AlbumSummary destination, out AlbumSummary albumSummary)
        {
            try
            {
                albumSummary = null;

                CheckConnected();
                if (!CanCreateSubAlbum || !destination.m_bCanCreateUnder)
                    throw (new NotAllowedToCreateSubAlbumException());

                AlbumSummary albumSummaryForCall = null;

                ThrowExceptions(() => connection.CreateNewSubAlbum(name, "", destination.m_nAlbumID, out albumSummaryForCall), Reconnect);
                albumSummary = albumSummaryForCall;

                if (albumSummary != null)
                {
                    lock (_lock)
                    {
                        if(!_albumCache.ContainsKey(destination.m_nAlbumID))
                            throw new UnknownAlbumException();
                        _albumCache[destination.m_nAlbumID].Add(albumSummary);
                        _albums[albumSummary.m_nAlbumID] = albumSummary;
                        _albumCache[albumSummary.m_nAlbumID] = new List<AlbumSummary>();
                        _assetCache[albumSummary.m_nAlbumID] = new List<AssetSummary>();
                    }
                }
            }
            catch (ActionNotPermittedException)
            {
                throw (new NotAllowedToCreateSubAlbumException());
            }
        }

        /// <summary>
        /// Checks the rule for the album's level (parent 0 means top level), deletes on the server,
        /// then removes the album from the cache. Its asset list and index entry go, the same
        /// happens for every cached descendant, and it leaves its parent's list. The byte count out
        /// value is not used.
        /// </summary>
        public void DeleteAlbum(AlbumSummary album)
        {
            try
            {
                CheckConnected();
                if (album.m_nParentID != 0)
                    if (!CanDeleteSubAlbum || !album.m_bCanDelete)
                        throw (new NotAllowedToDeleteSubAlbumException());

                if (album.m_nParentID == 0)
                    if (!CanDeleteRootAlbum || !album.m_bCanDelete)
                        throw (new NotAllowedToDeleteAlbumException());

                long bytesIgnored = 0;

                ThrowExceptions(() => connection.DeleteAlbumWrapper(album.m_nAlbumID, out bytesIgnored), Reconnect);

                lock (_lock)
                {
                    _DeleteAlbumHelper(album);
                    _albumCache[album.m_nParentID].Remove(album);
                }
            }
            catch (ActionNotPermittedException)
            {
                throw (new NotAllowedToDeleteAlbumException());
            }
        }

        /// <summary>
        /// Recursive. For album 5 with cached child 7, it removes the asset lists and index entries
        /// of both 5 and 7. Children of albums whose lists were never fetched are not visited.
        /// </summary>
        private void _DeleteAlbumHelper(AlbumSummary album)
        {
            _assetCache.Remove(album.m_nAlbumID);
            List<AlbumSummary> children;
            if (_albumCache.TryGetValue(album.m_nAlbumID, out children))
                foreach (AlbumSummary child in children)
                    _DeleteAlbumHelper(child);

            _albums.Remove(album.m_nAlbumID);
        }

        public void DeleteAsset(AssetSummary asset)
        {
            try
            {
                CheckConnected();

                if (!CanDeleteAsset && !asset.m_bCanDelete)
                    throw (new NotAllowedToDeleteAssetException());

                long bytesIgnored = 0;

                // After the server delete, the asset leaves its album's cached list, which must
                // already be present.
                ThrowExceptions(() => connection.DeleteAssetWrapper(asset.m_nAssetID, out bytesIgnored), Reconnect);

                lock (_lock)
                {
                    _assetCache[asset.m_nAlbumID].Remove(asset);
                }
            }
            catch (ActionNotPermittedException)
            {
                throw (new NotAllowedToDeleteAssetException());
            }
        }

        /// <summary>
        /// The server returns the renamed album's summary, and its ID and parent become the new
        /// cache keys. Child and asset lists move from the old ID to the returned ID, and the
        /// returned summary replaces the old one in the parent list. Example: if album 8 under 3
        /// comes back as 8 under 3, the lists stay under 8 and the parent list swaps the old object
        /// for the new one.
        /// </summary>
        public void RenameAlbum(AlbumSummary album, String newName, out AlbumSummary albumSummary)
        {
            try
            {
                albumSummary = null;

                CheckConnected();
                if (album.m_nParentID != 0)
                    if (!CanRenameSubAlbum || !album.m_bCanRename)
                        throw (new NotAllowedToRenameSubAlbumException());

                if (album.m_nParentID == 0)
                    if (!CanRenameRootAlbum || !album.m_bCanRename)
                        throw (new NotAllowedToRenameAlbumException());

                AlbumSummary albumSummaryForCall = null;

                ThrowExceptions(() => connection.RenameAlbum(album.m_nAlbumID, newName, out albumSummaryForCall), Reconnect);

                albumSummary = albumSummaryForCall;


                if (albumSummary != null)
                {
                    lock (_lock)
                    {
                        List<AlbumSummary> children;
                        if (_albumCache.TryGetValue(album.m_nAlbumID, out children))
                        {
                            _albumCache.Remove(album.m_nAlbumID);
                            _albumCache[albumSummary.m_nAlbumID] = children;
                        }
                        List<AssetSummary> assets;
                        if (_assetCache.TryGetValue(album.m_nAlbumID, out assets))
                        {
                            _assetCache.Remove(album.m_nAlbumID);
                            _assetCache[albumSummary.m_nAlbumID] = assets;
                        }
                        _albumCache[album.m_nParentID].Remove(album);
                        _albumCache[albumSummary.m_nParentID].Add(albumSummary);
                    }
                }
            }
            catch (ActionNotPermittedException)
            {
                throw (new NotAllowedToRenameAlbumException());
            }
        }

        public void RenameAsset(AssetSummary asset, String newName, out AssetSummary assetSummary)
        {
            try
            {
                assetSummary = null;

                CheckConnected();
                if (!CanRenameAsset && !asset.m_bCanRename)
                    throw (new NotAllowedToRenameAssetException());

                AssetSummary assetSummaryForCall = null;

                // Afterwards the returned summary replaces the old one in the cached asset lists,
                // so both albums' lists must be cached.
                ThrowExceptions(() => connection.RenameAsset(asset.m_nAssetID, newName, out assetSummaryForCall), Reconnect);

                assetSummary = assetSummaryForCall;


                if (assetSummary != null)
                {
                    lock (_lock)
                    {
                        _assetCache[asset.m_nAlbumID].Remove(asset);
                        _assetCache[assetSummary.m_nAlbumID].Add(assetSummary);
                    }
                }
            }
            catch (ActionNotPermittedException)
            {
                throw (new NotAllowedToRenameAssetException());
            }
        }

        /// <summary>
        /// Fetches the details for the My Pictures button through the usual retry and reconnect
        /// path.
        /// </summary>
        public void MyPictures(out MyPicturesButtonDetails details)
        {
            details = null;
            CheckConnected();

            DorreTro.MyPicturesButtonDetails detailsForCall = null;

            ThrowExceptions(() => connection.GetMyPicturesButtonDetails(out detailsForCall), Reconnect);

            details = detailsForCall;
        }
        public void PendingFiles(out PendingFilesButtonDetails details)
        {
            details = null;
            CheckConnected();


            DorreTro.PendingFilesButtonDetails detailsForCall = null;

            ThrowExceptions(() => connection.GetPendingFilesButtonDetails(out detailsForCall), Reconnect);

            details = detailsForCall;
        }


        #endregion

        #region Connection IDisposable

        /// <summary>
        /// Called by code that must finish before the connection is torn down; Dispose waits for
        /// the count to return to zero.
        /// </summary>
        public void AddActiveWorker() //done to stop dispose from racing a subthread
        {
            Interlocked.Increment(ref _activeWorkersCount);
            _workersFinishedEvent.Reset();
        }

        public void RemoveActiveWorker()
        {
            if (Interlocked.Decrement(ref _activeWorkersCount) == 0)
            {
                _workersFinishedEvent.Set();
            }
        }

        /// <summary>
        /// Tries to log out up to NUM_RETRIES times, swallowing failures, then disposes the proxy
        /// and clears connection either way. Example: five failed logouts take retries from 1 to 5,
        /// and at 5 the loop stops retrying and disposes. With connection already null it does
        /// nothing.
        /// </summary>
        private void DisposeNow()
        {
            int retries = 0;
            while (connection != null)
            {
                try
                {
                    connection.LogoutWrapper();
                }
                catch (Exception)
                {
                    if (++retries < NUM_RETRIES)
                        continue;
                }
                connection.Dispose();
                connection = null;
                break;
            }
        }

        /// <summary>
        /// Returns at once. A BackgroundWorker waits until no workers are registered and then runs
        /// DisposeNow with this connection as its argument.
        /// </summary>
        public void Dispose()
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (sender, args) =>
            {
                _workersFinishedEvent.WaitOne();
                ((Connection)args.Argument).DisposeNow();
            };
            worker.RunWorkerAsync(this);
        }

        /// <summary>
        /// The finalizer runs DisposeNow directly, without waiting on the workers event.
        /// </summary>
        ~Connection()
        {
            DisposeNow();
        }
        #endregion
    }
}
