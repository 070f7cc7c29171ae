namespace IxriTix.DorreTro {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Net;
    using System.Xml.Serialization;
    
    /// <summary>
    /// The 1.2 SOAP client of the upload tool service (rpc/encoded). Every request it sends, and
    /// every upload, is passed through MangleWebRequest, which sends it through the service's proxy
    /// and answers the proxy's challenge, as the server's, with the service's credentials.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1067.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="IMSUploadToolServiceBinding", Namespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/")]
    public partial class IMSUploadToolService12 : System.Web.Services.Protocols.SoapHttpClientProtocol, IUploadToolService {
        
        public IMSUploadToolService12() {
        }
        
        protected override WebRequest GetWebRequest(System.Uri uri) {
            HttpWebRequest request = (HttpWebRequest)base.GetWebRequest(uri);
            this.MangleWebRequest(request, true, this.CookieContainer);
            return request;
        }
        
        public void MangleWebRequest(HttpWebRequest request, bool keepAlive, CookieContainer cookies) {
            request.KeepAlive = keepAlive;
            request.CookieContainer = cookies;
            request.Credentials = this.Credentials;
            this.Proxy.Credentials = this.Credentials;
            request.Proxy = this.Proxy;
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/#CheckVersion", RequestElementName="CheckVersion", RequestNamespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/", ResponseElementName="CheckVersionResponse", ResponseNamespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public SimpleActionResult CheckVersion(string strClientVersion, out VersionDetails versionDetails) {
            object[] results = this.Invoke("CheckVersion", new object[] {strClientVersion});
            versionDetails = ((VersionDetails)(results[1]));
            return ((SimpleActionResult)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/#Login", RequestElementName="Login", RequestNamespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/", ResponseElementName="LoginResponse", ResponseNamespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public LoginResult Login(string strUsername, string strPassword, out UserDetails userDetails, out UserPermissions userPermissions) {
            object[] results = this.Invoke("Login", new object[] {strUsername, strPassword});
            userDetails = ((UserDetails)(results[1]));
            userPermissions = ((UserPermissions)(results[2]));
            return ((LoginResult)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/#Logout", RequestElementName="Logout", RequestNamespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/", ResponseElementName="LogoutResponse", ResponseNamespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public SimpleActionResult LogoutWrapper() {
            object[] results = this.Invoke("LogoutWrapper", new object[] {});
            return ((SimpleActionResult)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/#GetTopLevelAlbums", RequestElementName="GetTopLevelAlbums", RequestNamespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/", ResponseElementName="GetTopLevelAlbumsResponse", ResponseNamespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public SimpleActionResult GetTopLevelAlbums(out AlbumSummary[] albums) {
            object[] results = this.Invoke("GetTopLevelAlbums", new object[] {});
            albums = ((AlbumSummary[])(results[1]));
            return ((SimpleActionResult)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/#GetAlbumsByParentAlbumID", RequestElementName="GetAlbumsByParentAlbumID", RequestNamespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/", ResponseElementName="GetAlbumsByParentAlbumIDResponse", ResponseNamespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public GetAlbumsByParentAlbumIDResult GetAlbumsByParentAlbumID(long nParentAlbumID, out AlbumSummary[] albums) {
            object[] results = this.Invoke("GetAlbumsByParentAlbumID", new object[] {nParentAlbumID});
            albums = ((AlbumSummary[])(results[1]));
            return ((GetAlbumsByParentAlbumIDResult)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/#GetAssetsByAlbumID", RequestElementName="GetAssetsByAlbumID", RequestNamespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/", ResponseElementName="GetAssetsByAlbumIDResponse", ResponseNamespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public GetAssetsByAlbumIDResult GetAssetsByAlbumID(long nAlbumID, out AssetSummary[] assets) {
            object[] results = this.Invoke("GetAssetsByAlbumID", new object[] {nAlbumID});
            assets = ((AssetSummary[])(results[1]));
            return ((GetAssetsByAlbumIDResult)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/#CreateNewTopLevelAlbum", RequestElementName="CreateNewTopLevelAlbum", RequestNamespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/", ResponseElementName="CreateNewTopLevelAlbumResponse", ResponseNamespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public CreateNewTopLevelAlbumResult CreateNewTopLevelAlbum(string strName, string strDescription, out AlbumSummary album) {
            object[] results = this.Invoke("CreateNewTopLevelAlbum", new object[] {strName, strDescription});
            album = ((AlbumSummary)(results[1]));
            return ((CreateNewTopLevelAlbumResult)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/#CreateNewSubAlbum", RequestElementName="CreateNewSubAlbum", RequestNamespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/", ResponseElementName="CreateNewSubAlbumResponse", ResponseNamespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public CreateNewSubAlbumResult CreateNewSubAlbum(string strName, string strDescription, long nParentAlbumID, out AlbumSummary album) {
            object[] results = this.Invoke("CreateNewSubAlbum", new object[] {strName, strDescription, nParentAlbumID});
            album = ((AlbumSummary)(results[1]));
            return ((CreateNewSubAlbumResult)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/#RenameAlbum", RequestElementName="RenameAlbum", RequestNamespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/", ResponseElementName="RenameAlbumResponse", ResponseNamespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public RenameAlbumResult RenameAlbum(long nAlbumID, string strNewName, out AlbumSummary album) {
            object[] results = this.Invoke("RenameAlbum", new object[] {nAlbumID, strNewName});
            album = ((AlbumSummary)(results[1]));
            return ((RenameAlbumResult)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/#DeleteAlbum", RequestElementName="DeleteAlbum", RequestNamespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/", ResponseElementName="DeleteAlbumResponse", ResponseNamespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public DeleteAlbumResult DeleteAlbumWrapper(long nAlbumID, out long nBytesFreed) {
            object[] results = this.Invoke("DeleteAlbumWrapper", new object[] {nAlbumID});
            nBytesFreed = ((long)(results[1]));
            return ((DeleteAlbumResult)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/#RenameAsset", RequestElementName="RenameAsset", RequestNamespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/", ResponseElementName="RenameAssetResponse", ResponseNamespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public RenameAssetResult RenameAsset(long nAssetID, string strNewName, out AssetSummary asset) {
            object[] results = this.Invoke("RenameAsset", new object[] {nAssetID, strNewName});
            asset = ((AssetSummary)(results[1]));
            return ((RenameAssetResult)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/#DeleteAsset", RequestElementName="DeleteAsset", RequestNamespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/", ResponseElementName="DeleteAssetResponse", ResponseNamespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public DeleteAssetResult DeleteAssetWrapper(long nAssetID, out long nBytesFreed) {
            object[] results = this.Invoke("DeleteAssetWrapper", new object[] {nAssetID});
            nBytesFreed = ((long)(results[1]));
            return ((DeleteAssetResult)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/#GetQuotaDetails", RequestElementName="GetQuotaDetails", RequestNamespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/", ResponseElementName="GetQuotaDetailsResponse", ResponseNamespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public SimpleActionResult GetQuotaDetails(out QuotaDetails quotaDetails) {
            object[] results = this.Invoke("GetQuotaDetails", new object[] {});
            quotaDetails = ((QuotaDetails)(results[1]));
            return ((SimpleActionResult)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/#GetMyPicturesButtonDetails", RequestElementName="GetMyPicturesButtonDetails", RequestNamespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/", ResponseElementName="GetMyPicturesButtonDetailsResponse", ResponseNamespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public SimpleActionResult GetMyPicturesButtonDetails(out MyPicturesButtonDetails details) {
            object[] results = this.Invoke("GetMyPicturesButtonDetails", new object[] {});
            details = ((MyPicturesButtonDetails)(results[1]));
            return ((SimpleActionResult)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/#GetPendingFilesButtonDetails", RequestElementName="GetPendingFilesButtonDetails", RequestNamespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/", ResponseElementName="GetPendingFilesButtonDetailsResponse", ResponseNamespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/")]
        [return: System.Xml.Serialization.SoapElementAttribute("result")]
        public SimpleActionResult GetPendingFilesButtonDetails(out PendingFilesButtonDetails details) {
            object[] results = this.Invoke("GetPendingFilesButtonDetails", new object[] {});
            details = ((PendingFilesButtonDetails)(results[1]));
            return ((SimpleActionResult)(results[0]));
        }
    }
}
