namespace IxriTix.DorreTro {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/")]
    public class QuotaDetails {
        
        private long m_nTotalField;
        
        private long m_nUsedField;
        
        private long m_nNumberOfFilesField;
        
        public long m_nTotal {
            get {
                return this.m_nTotalField;
            }
            set {
                this.m_nTotalField = value;
            }
        }
        
        public long m_nUsed {
            get {
                return this.m_nUsedField;
            }
            set {
                this.m_nUsedField = value;
            }
        }
        
        public long m_nNumberOfFiles {
            get {
                return this.m_nNumberOfFilesField;
            }
            set {
                this.m_nNumberOfFilesField = value;
            }
        }
    }
}
