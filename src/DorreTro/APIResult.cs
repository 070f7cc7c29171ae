namespace IxriTix.DorreTro {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/")]
    public class APIResult {
        
        private APIResultCodes aPIResponseField;
        
        public APIResultCodes APIResponse {
            get {
                return this.aPIResponseField;
            }
            set {
                this.aPIResponseField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/")]
    public enum APIResultCodes {
        
        /// <remarks/>
        OK,
        
        /// <remarks/>
        NO_IMS_SITE,
        
        /// <remarks/>
        INITIALISATION_ERROR,
        
        /// <remarks/>
        TRIAL_EXPIRED,
        
        /// <remarks/>
        SOAP_DISABLED,
        
        /// <remarks/>
        UPLOAD_TOOL_DISABLED,
        
        /// <remarks/>
        NO_LOGIN,
        
        /// <remarks/>
        SESSION_TIMEOUT,
        
        /// <remarks/>
        ACTION_NOT_PERMITTED,
        
        /// <remarks/>
        INTERNAL_ERROR
    }
}
