namespace IxriTix.DorreTro {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/")]
    public class GetAlbumsByParentAlbumIDResult : APIResult {
        
        private GetAlbumsByParentAlbumIDResultCodes actionResponseField;
        
        public GetAlbumsByParentAlbumIDResultCodes ActionResponse {
            get {
                return this.actionResponseField;
            }
            set {
                this.actionResponseField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/")]
    public enum GetAlbumsByParentAlbumIDResultCodes {
        
        /// <remarks/>
        OK,
        
        /// <remarks/>
        API_ERROR,
        
        /// <remarks/>
        ALBUM_NO_ID,
        
        /// <remarks/>
        ALBUM_NOT_FOUND
    }
}
