namespace IxriTix.DorreTro {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/")]
    public class AssetSummary {
        
        private long m_nAssetIDField;
        
        private long m_nAlbumIDField;
        
        private string m_strFilenameField;
        
        private long m_nFilesizeField;
        
        private bool m_bCanDeleteField;
        
        private bool m_bCanRenameField;
        
        private bool m_bPendingField;
        
        public long m_nAssetID {
            get {
                return this.m_nAssetIDField;
            }
            set {
                this.m_nAssetIDField = value;
            }
        }
        
        public long m_nAlbumID {
            get {
                return this.m_nAlbumIDField;
            }
            set {
                this.m_nAlbumIDField = value;
            }
        }
        
        public string m_strFilename {
            get {
                return this.m_strFilenameField;
            }
            set {
                this.m_strFilenameField = value;
            }
        }
        
        public long m_nFilesize {
            get {
                return this.m_nFilesizeField;
            }
            set {
                this.m_nFilesizeField = value;
            }
        }
        
        public bool m_bCanDelete {
            get {
                return this.m_bCanDeleteField;
            }
            set {
                this.m_bCanDeleteField = value;
            }
        }
        
        public bool m_bCanRename {
            get {
                return this.m_bCanRenameField;
            }
            set {
                this.m_bCanRenameField = value;
            }
        }
        
        public bool m_bPending {
            get {
                return this.m_bPendingField;
            }
            set {
                this.m_bPendingField = value;
            }
        }
    }
}
