namespace IxriTix
{
    partial class mainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.loginButton = new System.Windows.Forms.ToolStripButton();
            this.refreshButton = new System.Windows.Forms.ToolStripButton();
            this.uploadButton = new System.Windows.Forms.ToolStripButton();
            this.newFolderButton = new System.Windows.Forms.ToolStripButton();
            this.renameButton = new System.Windows.Forms.ToolStripButton();
            this.deleteButton = new System.Windows.Forms.ToolStripButton();
            this.quotaButton = new System.Windows.Forms.ToolStripButton();
            this.myPicturesButton = new System.Windows.Forms.ToolStripButton();
            this.pendingFilesButton = new System.Windows.Forms.ToolStripButton();
            this.loginBox = new System.Windows.Forms.GroupBox();
            this.serverLabel = new System.Windows.Forms.Label();
            this.serverText = new System.Windows.Forms.TextBox();
            this.portLabel = new System.Windows.Forms.Label();
            this.portNumber = new System.Windows.Forms.NumericUpDown();
            this.sslCheck = new System.Windows.Forms.CheckBox();
            this.userLabel = new System.Windows.Forms.Label();
            this.userText = new System.Windows.Forms.TextBox();
            this.passwordLabel = new System.Windows.Forms.Label();
            this.passwordText = new System.Windows.Forms.TextBox();
            this.rememberCheck = new System.Windows.Forms.CheckBox();
            this.hideLoginCheck = new System.Windows.Forms.CheckBox();
            this.connectButton = new System.Windows.Forms.Button();
            this.mainSplit = new System.Windows.Forms.SplitContainer();
            this.treeSplit = new System.Windows.Forms.SplitContainer();
            this.localTree = new System.Windows.Forms.TreeView();
            this.localImages = new System.Windows.Forms.ImageList(this.components);
            this.serverTree = new System.Windows.Forms.TreeView();
            this.serverImages = new System.Windows.Forms.ImageList(this.components);
            this.toolStrip.SuspendLayout();
            this.loginBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.portNumber)).BeginInit();
            this.mainSplit.Panel1.SuspendLayout();
            this.mainSplit.SuspendLayout();
            this.treeSplit.Panel1.SuspendLayout();
            this.treeSplit.Panel2.SuspendLayout();
            this.treeSplit.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip
            // 
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.loginButton,
            this.refreshButton,
            this.uploadButton,
            this.newFolderButton,
            this.renameButton,
            this.deleteButton,
            this.quotaButton,
            this.myPicturesButton,
            this.pendingFilesButton});
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(800, 25);
            this.toolStrip.TabIndex = 0;
            // 
            // loginButton
            // 
            this.loginButton.Name = "loginButton";
            this.loginButton.Text = "Log in";
            this.loginButton.Click += new System.EventHandler(this.loginButton_Click);
            // 
            // refreshButton
            // 
            this.refreshButton.Enabled = false;
            this.refreshButton.Name = "refreshButton";
            this.refreshButton.Text = "Refresh";
            this.refreshButton.Click += new System.EventHandler(this.refreshButton_Click);
            // 
            // uploadButton
            // 
            this.uploadButton.Enabled = false;
            this.uploadButton.Name = "uploadButton";
            this.uploadButton.Text = "Upload";
            this.uploadButton.Click += new System.EventHandler(this.uploadButton_Click);
            // 
            // newFolderButton
            // 
            this.newFolderButton.Enabled = false;
            this.newFolderButton.Name = "newFolderButton";
            this.newFolderButton.Text = "New folder";
            this.newFolderButton.Click += new System.EventHandler(this.newFolderButton_Click);
            // 
            // renameButton
            // 
            this.renameButton.Enabled = false;
            this.renameButton.Name = "renameButton";
            this.renameButton.Text = "Rename";
            this.renameButton.Click += new System.EventHandler(this.renameButton_Click);
            // 
            // deleteButton
            // 
            this.deleteButton.Enabled = false;
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Text = "Delete";
            this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
            // 
            // quotaButton
            // 
            this.quotaButton.Enabled = false;
            this.quotaButton.Name = "quotaButton";
            this.quotaButton.Text = "Quota";
            this.quotaButton.Click += new System.EventHandler(this.quotaButton_Click);
            // 
            // myPicturesButton
            // 
            this.myPicturesButton.Enabled = false;
            this.myPicturesButton.Name = "myPicturesButton";
            this.myPicturesButton.Text = "My Pictures";
            this.myPicturesButton.Click += new System.EventHandler(this.myPicturesButton_Click);
            // 
            // pendingFilesButton
            // 
            this.pendingFilesButton.Enabled = false;
            this.pendingFilesButton.Name = "pendingFilesButton";
            this.pendingFilesButton.Text = "Pending Files";
            this.pendingFilesButton.Click += new System.EventHandler(this.pendingFilesButton_Click);
            // 
            // loginBox
            // 
            this.loginBox.Controls.Add(this.serverLabel);
            this.loginBox.Controls.Add(this.serverText);
            this.loginBox.Controls.Add(this.portLabel);
            this.loginBox.Controls.Add(this.portNumber);
            this.loginBox.Controls.Add(this.sslCheck);
            this.loginBox.Controls.Add(this.userLabel);
            this.loginBox.Controls.Add(this.userText);
            this.loginBox.Controls.Add(this.passwordLabel);
            this.loginBox.Controls.Add(this.passwordText);
            this.loginBox.Controls.Add(this.rememberCheck);
            this.loginBox.Controls.Add(this.hideLoginCheck);
            this.loginBox.Controls.Add(this.connectButton);
            this.loginBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.loginBox.Location = new System.Drawing.Point(0, 25);
            this.loginBox.Name = "loginBox";
            this.loginBox.Size = new System.Drawing.Size(800, 110);
            this.loginBox.TabIndex = 1;
            this.loginBox.TabStop = false;
            this.loginBox.Text = "Log in";
            // 
            // serverLabel
            // 
            this.serverLabel.AutoSize = true;
            this.serverLabel.Location = new System.Drawing.Point(12, 24);
            this.serverLabel.Name = "serverLabel";
            this.serverLabel.Size = new System.Drawing.Size(41, 13);
            this.serverLabel.TabIndex = 0;
            this.serverLabel.Text = "Server:";
            // 
            // serverText
            // 
            this.serverText.Location = new System.Drawing.Point(80, 21);
            this.serverText.Name = "serverText";
            this.serverText.Size = new System.Drawing.Size(220, 20);
            this.serverText.TabIndex = 1;
            // 
            // portLabel
            // 
            this.portLabel.AutoSize = true;
            this.portLabel.Location = new System.Drawing.Point(316, 24);
            this.portLabel.Name = "portLabel";
            this.portLabel.Size = new System.Drawing.Size(29, 13);
            this.portLabel.TabIndex = 2;
            this.portLabel.Text = "Port:";
            // 
            // portNumber
            // 
            this.portNumber.Location = new System.Drawing.Point(360, 21);
            this.portNumber.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.portNumber.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.portNumber.Name = "portNumber";
            this.portNumber.Size = new System.Drawing.Size(70, 20);
            this.portNumber.TabIndex = 3;
            this.portNumber.Value = new decimal(new int[] {
            443,
            0,
            0,
            0});
            // 
            // sslCheck
            // 
            this.sslCheck.AutoSize = true;
            this.sslCheck.Location = new System.Drawing.Point(450, 22);
            this.sslCheck.Name = "sslCheck";
            this.sslCheck.Size = new System.Drawing.Size(68, 17);
            this.sslCheck.TabIndex = 4;
            this.sslCheck.Text = "Use SSL";
            this.sslCheck.UseVisualStyleBackColor = true;
            // 
            // userLabel
            // 
            this.userLabel.AutoSize = true;
            this.userLabel.Location = new System.Drawing.Point(12, 52);
            this.userLabel.Name = "userLabel";
            this.userLabel.Size = new System.Drawing.Size(61, 13);
            this.userLabel.TabIndex = 5;
            this.userLabel.Text = "User name:";
            // 
            // userText
            // 
            this.userText.Location = new System.Drawing.Point(80, 49);
            this.userText.Name = "userText";
            this.userText.Size = new System.Drawing.Size(220, 20);
            this.userText.TabIndex = 6;
            // 
            // passwordLabel
            // 
            this.passwordLabel.AutoSize = true;
            this.passwordLabel.Location = new System.Drawing.Point(316, 52);
            this.passwordLabel.Name = "passwordLabel";
            this.passwordLabel.Size = new System.Drawing.Size(56, 13);
            this.passwordLabel.TabIndex = 7;
            this.passwordLabel.Text = "Password:";
            // 
            // passwordText
            // 
            this.passwordText.Location = new System.Drawing.Point(380, 49);
            this.passwordText.Name = "passwordText";
            this.passwordText.Size = new System.Drawing.Size(180, 20);
            this.passwordText.TabIndex = 8;
            this.passwordText.UseSystemPasswordChar = true;
            // 
            // rememberCheck
            // 
            this.rememberCheck.AutoSize = true;
            this.rememberCheck.Location = new System.Drawing.Point(80, 80);
            this.rememberCheck.Name = "rememberCheck";
            this.rememberCheck.Size = new System.Drawing.Size(125, 17);
            this.rememberCheck.TabIndex = 9;
            this.rememberCheck.Text = "Remember password";
            this.rememberCheck.UseVisualStyleBackColor = true;
            // 
            // hideLoginCheck
            // 
            this.hideLoginCheck.AutoSize = true;
            this.hideLoginCheck.Location = new System.Drawing.Point(240, 80);
            this.hideLoginCheck.Name = "hideLoginCheck";
            this.hideLoginCheck.Size = new System.Drawing.Size(250, 17);
            this.hideLoginCheck.TabIndex = 10;
            this.hideLoginCheck.Text = "Log in at start without showing this box";
            this.hideLoginCheck.UseVisualStyleBackColor = true;
            // 
            // connectButton
            // 
            this.connectButton.Location = new System.Drawing.Point(600, 47);
            this.connectButton.Name = "connectButton";
            this.connectButton.Size = new System.Drawing.Size(90, 23);
            this.connectButton.TabIndex = 11;
            this.connectButton.Text = "Connect";
            this.connectButton.UseVisualStyleBackColor = true;
            this.connectButton.Click += new System.EventHandler(this.connectButton_Click);
            // 
            // mainSplit
            // 
            this.mainSplit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainSplit.Location = new System.Drawing.Point(0, 135);
            this.mainSplit.Name = "mainSplit";
            this.mainSplit.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // mainSplit.Panel1
            // 
            this.mainSplit.Panel1.Controls.Add(this.treeSplit);
            this.mainSplit.Size = new System.Drawing.Size(800, 465);
            this.mainSplit.SplitterDistance = 300;
            this.mainSplit.TabIndex = 2;
            // 
            // treeSplit
            // 
            this.treeSplit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeSplit.Location = new System.Drawing.Point(0, 0);
            this.treeSplit.Name = "treeSplit";
            // 
            // treeSplit.Panel1
            // 
            this.treeSplit.Panel1.Controls.Add(this.localTree);
            // 
            // treeSplit.Panel2
            // 
            this.treeSplit.Panel2.Controls.Add(this.serverTree);
            this.treeSplit.Size = new System.Drawing.Size(800, 300);
            this.treeSplit.SplitterDistance = 400;
            this.treeSplit.TabIndex = 0;
            // 
            // localTree
            // 
            this.localTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.localTree.HideSelection = false;
            this.localTree.ImageList = this.localImages;
            this.localTree.Location = new System.Drawing.Point(0, 0);
            this.localTree.Name = "localTree";
            this.localTree.Size = new System.Drawing.Size(400, 300);
            this.localTree.TabIndex = 0;
            this.localTree.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.localTree_BeforeExpand);
            this.localTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tree_AfterSelect);
            // 
            // localImages
            // 
            this.localImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.localImages.ImageSize = new System.Drawing.Size(16, 16);
            this.localImages.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // serverTree
            // 
            this.serverTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.serverTree.HideSelection = false;
            this.serverTree.ImageList = this.serverImages;
            this.serverTree.LabelEdit = true;
            this.serverTree.Location = new System.Drawing.Point(0, 0);
            this.serverTree.Name = "serverTree";
            this.serverTree.Size = new System.Drawing.Size(396, 300);
            this.serverTree.TabIndex = 0;
            this.serverTree.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.serverTree_BeforeLabelEdit);
            this.serverTree.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.serverTree_AfterLabelEdit);
            this.serverTree.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.serverTree_BeforeExpand);
            this.serverTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tree_AfterSelect);
            // 
            // serverImages
            // 
            this.serverImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.serverImages.ImageSize = new System.Drawing.Size(16, 16);
            this.serverImages.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // mainForm
            // 
            this.AcceptButton = this.connectButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.Controls.Add(this.mainSplit);
            this.Controls.Add(this.loginBox);
            this.Controls.Add(this.toolStrip);
            this.Name = "mainForm";
            this.Text = "Upload Tool";
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.loginBox.ResumeLayout(false);
            this.loginBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.portNumber)).EndInit();
            this.mainSplit.Panel1.ResumeLayout(false);
            this.mainSplit.ResumeLayout(false);
            this.treeSplit.Panel1.ResumeLayout(false);
            this.treeSplit.Panel2.ResumeLayout(false);
            this.treeSplit.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        internal System.Windows.Forms.ToolStrip toolStrip;
        internal System.Windows.Forms.ToolStripButton loginButton;
        internal System.Windows.Forms.ToolStripButton refreshButton;
        internal System.Windows.Forms.ToolStripButton uploadButton;
        internal System.Windows.Forms.ToolStripButton newFolderButton;
        internal System.Windows.Forms.ToolStripButton renameButton;
        internal System.Windows.Forms.ToolStripButton deleteButton;
        internal System.Windows.Forms.ToolStripButton quotaButton;
        internal System.Windows.Forms.ToolStripButton myPicturesButton;
        internal System.Windows.Forms.ToolStripButton pendingFilesButton;
        internal System.Windows.Forms.GroupBox loginBox;
        private System.Windows.Forms.Label serverLabel;
        internal System.Windows.Forms.TextBox serverText;
        private System.Windows.Forms.Label portLabel;
        internal System.Windows.Forms.NumericUpDown portNumber;
        internal System.Windows.Forms.CheckBox sslCheck;
        private System.Windows.Forms.Label userLabel;
        internal System.Windows.Forms.TextBox userText;
        private System.Windows.Forms.Label passwordLabel;
        internal System.Windows.Forms.TextBox passwordText;
        internal System.Windows.Forms.CheckBox rememberCheck;
        internal System.Windows.Forms.CheckBox hideLoginCheck;
        internal System.Windows.Forms.Button connectButton;
        private System.Windows.Forms.SplitContainer mainSplit;
        private System.Windows.Forms.SplitContainer treeSplit;
        internal System.Windows.Forms.TreeView localTree;
        private System.Windows.Forms.ImageList localImages;
        internal System.Windows.Forms.TreeView serverTree;
        private System.Windows.Forms.ImageList serverImages;
    }
}
