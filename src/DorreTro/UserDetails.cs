namespace IxriTix.DorreTro {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/")]
    public class UserDetails {
        
        private long m_nUserIDField;
        
        private string m_strUsernameField;
        
        private string m_strEmailField;
        
        private string m_strDescriptionField;
        
        public long m_nUserID {
            get {
                return this.m_nUserIDField;
            }
            set {
                this.m_nUserIDField = value;
            }
        }
        
        public string m_strUsername {
            get {
                return this.m_strUsernameField;
            }
            set {
                this.m_strUsernameField = value;
            }
        }
        
        public string m_strEmail {
            get {
                return this.m_strEmailField;
            }
            set {
                this.m_strEmailField = value;
            }
        }
        
        public string m_strDescription {
            get {
                return this.m_strDescriptionField;
            }
            set {
                this.m_strDescriptionField = value;
            }
        }
    }
}
