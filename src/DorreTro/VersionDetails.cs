namespace IxriTix.DorreTro {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/")]
    public class VersionDetails {
        
        private string m_strLatestVersionField;
        
        private string m_strURLForLatestVersionField;
        
        private bool m_bRunningLatestVersionField;
        
        private bool m_bVersionIsCompatibleField;
        
        private string m_strServiceVersionField;
        
        private long m_nMaxFileSizeField;
        
        public string m_strLatestVersion {
            get {
                return this.m_strLatestVersionField;
            }
            set {
                this.m_strLatestVersionField = value;
            }
        }
        
        public string m_strURLForLatestVersion {
            get {
                return this.m_strURLForLatestVersionField;
            }
            set {
                this.m_strURLForLatestVersionField = value;
            }
        }
        
        public bool m_bRunningLatestVersion {
            get {
                return this.m_bRunningLatestVersionField;
            }
            set {
                this.m_bRunningLatestVersionField = value;
            }
        }
        
        public bool m_bVersionIsCompatible {
            get {
                return this.m_bVersionIsCompatibleField;
            }
            set {
                this.m_bVersionIsCompatibleField = value;
            }
        }
        
        public string m_strServiceVersion {
            get {
                return this.m_strServiceVersionField;
            }
            set {
                this.m_strServiceVersionField = value;
            }
        }
        
        public long m_nMaxFileSize {
            get {
                return this.m_nMaxFileSizeField;
            }
            set {
                this.m_nMaxFileSizeField = value;
            }
        }
    }
}
