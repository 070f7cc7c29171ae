namespace IxriTix.DorreTro {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/")]
    public class PendingFilesButtonDetails {
        
        private string m_strURLField;
        
        public string m_strURL {
            get {
                return this.m_strURLField;
            }
            set {
                this.m_strURLField = value;
            }
        }
    }
}
