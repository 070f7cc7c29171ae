namespace IxriTix.DorreTro {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/")]
    public class AlbumSummary {
        
        private long m_nAlbumIDField;
        
        private string m_strNameField;
        
        private string m_strDescriptionField;
        
        private long m_nParentIDField;
        
        private bool m_bHasChildrenField;
        
        private bool m_bCanDeleteField;
        
        private bool m_bCanRenameField;
        
        private bool m_bCanCreateUnderField;
        
        private bool m_bCanUploadHereField;
        
        private bool m_bPendingField;
        
        public long m_nAlbumID {
            get {
                return this.m_nAlbumIDField;
            }
            set {
                this.m_nAlbumIDField = value;
            }
        }
        
        public string m_strName {
            get {
                return this.m_strNameField;
            }
            set {
                this.m_strNameField = value;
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
        
        public long m_nParentID {
            get {
                return this.m_nParentIDField;
            }
            set {
                this.m_nParentIDField = value;
            }
        }
        
        public bool m_bHasChildren {
            get {
                return this.m_bHasChildrenField;
            }
            set {
                this.m_bHasChildrenField = value;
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
        
        public bool m_bCanCreateUnder {
            get {
                return this.m_bCanCreateUnderField;
            }
            set {
                this.m_bCanCreateUnderField = value;
            }
        }
        
        public bool m_bCanUploadHere {
            get {
                return this.m_bCanUploadHereField;
            }
            set {
                this.m_bCanUploadHereField = value;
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
