namespace IxriTix.DorreTro {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="urn:http://www.dorretro.example/imssoap/imsuploadtoolservice-1.2/")]
    public class UserPermissions {
        
        private bool m_bCreateTopLevelAlbumField;
        
        private bool m_bCreateSubAlbumField;
        
        private bool m_bDeleteTopLevelAlbumField;
        
        private bool m_bDeleteSubAlbumField;
        
        private bool m_bDeleteAssetField;
        
        private bool m_bRenameTopLevelAlbumField;
        
        private bool m_bRenameSubAlbumField;
        
        private bool m_bRenameAssetField;
        
        private bool m_bSeeQuotaField;
        
        private bool m_bUploadField;
        
        private bool m_bCanUseMyPicturesButtonField;
        
        private bool m_bHavePendingFilesButtonField;
        
        public bool m_bCreateTopLevelAlbum {
            get {
                return this.m_bCreateTopLevelAlbumField;
            }
            set {
                this.m_bCreateTopLevelAlbumField = value;
            }
        }
        
        public bool m_bCreateSubAlbum {
            get {
                return this.m_bCreateSubAlbumField;
            }
            set {
                this.m_bCreateSubAlbumField = value;
            }
        }
        
        public bool m_bDeleteTopLevelAlbum {
            get {
                return this.m_bDeleteTopLevelAlbumField;
            }
            set {
                this.m_bDeleteTopLevelAlbumField = value;
            }
        }
        
        public bool m_bDeleteSubAlbum {
            get {
                return this.m_bDeleteSubAlbumField;
            }
            set {
                this.m_bDeleteSubAlbumField = value;
            }
        }
        
        public bool m_bDeleteAsset {
            get {
                return this.m_bDeleteAssetField;
            }
            set {
                this.m_bDeleteAssetField = value;
            }
        }
        
        public bool m_bRenameTopLevelAlbum {
            get {
                return this.m_bRenameTopLevelAlbumField;
            }
            set {
                this.m_bRenameTopLevelAlbumField = value;
            }
        }
        
        public bool m_bRenameSubAlbum {
            get {
                return this.m_bRenameSubAlbumField;
            }
            set {
                this.m_bRenameSubAlbumField = value;
            }
        }
        
        public bool m_bRenameAsset {
            get {
                return this.m_bRenameAssetField;
            }
            set {
                this.m_bRenameAssetField = value;
            }
        }
        
        public bool m_bSeeQuota {
            get {
                return this.m_bSeeQuotaField;
            }
            set {
                this.m_bSeeQuotaField = value;
            }
        }
        
        public bool m_bUpload {
            get {
                return this.m_bUploadField;
            }
            set {
                this.m_bUploadField = value;
            }
        }
        
        public bool m_bCanUseMyPicturesButton {
            get {
                return this.m_bCanUseMyPicturesButtonField;
            }
            set {
                this.m_bCanUseMyPicturesButtonField = value;
            }
        }
        
        public bool m_bHavePendingFilesButton {
            get {
                return this.m_bHavePendingFilesButtonField;
            }
            set {
                this.m_bHavePendingFilesButtonField = value;
            }
        }
    }
}
