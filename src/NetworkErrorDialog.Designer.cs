namespace IxriTix
{
    partial class NetworkErrorDialog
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
            this.okButton = new System.Windows.Forms.Button();
            this.proxyLabel = new System.Windows.Forms.LinkLabel();
            this.diagnosingLabel = new System.Windows.Forms.LinkLabel();
            this.detailsLabel = new System.Windows.Forms.Label();
            this.mainTextLabel = new System.Windows.Forms.Label();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // okButton
            // 
            this.okButton.AutoSize = true;
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Dock = System.Windows.Forms.DockStyle.Right;
            this.okButton.Location = new System.Drawing.Point(353, 127);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 4;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // proxyLabel
            // 
            this.proxyLabel.AutoSize = true;
            this.proxyLabel.LinkArea = new System.Windows.Forms.LinkArea(52, 13);
            this.proxyLabel.Location = new System.Drawing.Point(14, 88);
            this.proxyLabel.Margin = new System.Windows.Forms.Padding(4, 0, 3, 0);
            this.proxyLabel.MaximumSize = new System.Drawing.Size(415, 1000);
            this.proxyLabel.Name = "proxyLabel";
            this.proxyLabel.Padding = new System.Windows.Forms.Padding(0, 0, 0, 6);
            this.proxyLabel.Size = new System.Drawing.Size(414, 36);
            this.proxyLabel.TabIndex = 3;
            this.proxyLabel.TabStop = true;
            this.proxyLabel.Text = "A proxy server appears to be in use. Please see our Proxy Servers page for more t" +
    "roubleshooting information.";
            this.proxyLabel.UseCompatibleTextRendering = true;
            this.proxyLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.proxyLabel_LinkClicked);
            // 
            // diagnosingLabel
            // 
            this.diagnosingLabel.AutoSize = true;
            this.diagnosingLabel.LinkArea = new System.Windows.Forms.LinkArea(39, 26);
            this.diagnosingLabel.Location = new System.Drawing.Point(14, 52);
            this.diagnosingLabel.Margin = new System.Windows.Forms.Padding(4, 0, 3, 0);
            this.diagnosingLabel.MaximumSize = new System.Drawing.Size(415, 1000);
            this.diagnosingLabel.Name = "diagnosingLabel";
            this.diagnosingLabel.Padding = new System.Windows.Forms.Padding(0, 0, 0, 6);
            this.diagnosingLabel.Size = new System.Drawing.Size(409, 36);
            this.diagnosingLabel.TabIndex = 2;
            this.diagnosingLabel.TabStop = true;
            this.diagnosingLabel.Text = "For possible solutions, please see the Diagnosing Upload Problems page on our web" +
    "site.";
            this.diagnosingLabel.UseCompatibleTextRendering = true;
            this.diagnosingLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.diagnosingLabel_LinkClicked);
            // 
            // detailsLabel
            // 
            this.detailsLabel.AutoSize = true;
            this.detailsLabel.Location = new System.Drawing.Point(13, 31);
            this.detailsLabel.MaximumSize = new System.Drawing.Size(415, 1000);
            this.detailsLabel.Name = "detailsLabel";
            this.detailsLabel.Padding = new System.Windows.Forms.Padding(0, 0, 0, 8);
            this.detailsLabel.Size = new System.Drawing.Size(45, 21);
            this.detailsLabel.TabIndex = 1;
            this.detailsLabel.Text = "Details: ";
            // 
            // mainTextLabel
            // 
            this.mainTextLabel.AutoSize = true;
            this.mainTextLabel.Location = new System.Drawing.Point(13, 10);
            this.mainTextLabel.MaximumSize = new System.Drawing.Size(415, 1000);
            this.mainTextLabel.Name = "mainTextLabel";
            this.mainTextLabel.Padding = new System.Windows.Forms.Padding(0, 0, 0, 8);
            this.mainTextLabel.Size = new System.Drawing.Size(267, 21);
            this.mainTextLabel.TabIndex = 0;
            this.mainTextLabel.Text = "An error occurred when communicating with the server.";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this.mainTextLabel);
            this.flowLayoutPanel1.Controls.Add(this.detailsLabel);
            this.flowLayoutPanel1.Controls.Add(this.diagnosingLabel);
            this.flowLayoutPanel1.Controls.Add(this.proxyLabel);
            this.flowLayoutPanel1.Controls.Add(this.okButton);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(10);
            this.flowLayoutPanel1.Size = new System.Drawing.Size(441, 166);
            this.flowLayoutPanel1.TabIndex = 5;
            this.flowLayoutPanel1.WrapContents = false;
            // 
            // NetworkErrorDialog
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(441, 166);
            this.Controls.Add(this.flowLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NetworkErrorDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Communication Error";
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.LinkLabel proxyLabel;
        private System.Windows.Forms.LinkLabel diagnosingLabel;
        private System.Windows.Forms.Label detailsLabel;
        private System.Windows.Forms.Label mainTextLabel;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
    }
}
