namespace IxriTix.DorreTro {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/")]
    public class RenameAssetResult : APIResult {
        
        private RenameAssetResultCodes actionResponseField;
        
        public RenameAssetResultCodes ActionResponse {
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
    public enum RenameAssetResultCodes {
        
        /// <remarks/>
        OK,
        
        /// <remarks/>
        API_ERROR,
        
        /// <remarks/>
        ASSET_NO_ID,
        
        /// <remarks/>
        ASSET_NOT_FOUND,
        
        /// <remarks/>
        BAD_FILENAME
    }
}
