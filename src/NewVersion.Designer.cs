namespace IxriTix
{
    partial class NewVersion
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
            this.blurb = new System.Windows.Forms.Label();
            this.download = new System.Windows.Forms.RadioButton();
            this.ignoreOnce = new System.Windows.Forms.RadioButton();
            this.ignoreAlways = new System.Windows.Forms.RadioButton();
            this.exit = new System.Windows.Forms.RadioButton();
            System.Windows.Forms.Button OK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // OK
            //
            OK.Location = new System.Drawing.Point(127, 182);
            OK.Name = "OK";
            OK.Size = new System.Drawing.Size(75, 23);
            OK.TabIndex = 4;
            OK.Text = "OK";
            OK.UseVisualStyleBackColor = true;
            OK.Click += new System.EventHandler(this.OK_Click);
            // 
            // blurb
            // 
            this.blurb.Location = new System.Drawing.Point(9, 9);
            this.blurb.Name = "blurb";
            this.blurb.Size = new System.Drawing.Size(310, 54);
            this.blurb.TabIndex = 5;
            this.blurb.Text = "There is a newer version of this application available. " +
                    "It is recomended that you upgrade to the latest version to benefit from its new features and improvements. What would you like to do?";
            // 
            // download
            // 
            this.download.AutoSize = true;
            this.download.Checked = true;
            this.download.Location = new System.Drawing.Point(12, 75);
            this.download.Name = "download";
            this.download.Size = new System.Drawing.Size(308, 17);
            this.download.TabIndex = 0;
            this.download.TabStop = true;
            this.download.Text = "Go to the website where you can download the new version";
            this.download.UseVisualStyleBackColor = true;
            // 
            // ignoreOnce
            // 
            this.ignoreOnce.AutoSize = true;
            this.ignoreOnce.Location = new System.Drawing.Point(12, 98);
            this.ignoreOnce.Name = "ignoreOnce";
            this.ignoreOnce.Size = new System.Drawing.Size(272, 17);
            this.ignoreOnce.TabIndex = 1;
            this.ignoreOnce.Text = "Start the application without upgrading - just this time";
            this.ignoreOnce.UseVisualStyleBackColor = true;
            // 
            // ignoreAlways
            // 
            this.ignoreAlways.AutoSize = true;
            this.ignoreAlways.Location = new System.Drawing.Point(12, 121);
            this.ignoreAlways.Name = "ignoreAlways";
            this.ignoreAlways.Size = new System.Drawing.Size(247, 17);
            this.ignoreAlways.TabIndex = 2;
            this.ignoreAlways.Text = "Start the application without upgrading - always";
            this.ignoreAlways.UseVisualStyleBackColor = true;
            // 
            // exit
            // 
            this.exit.AutoSize = true;
            this.exit.Location = new System.Drawing.Point(12, 145);
            this.exit.Name = "exit";
            this.exit.Size = new System.Drawing.Size(114, 17);
            this.exit.TabIndex = 3;
            this.exit.Text = "Exit the application";
            this.exit.UseVisualStyleBackColor = true;
            // 
            // NewVersion
            // 
            this.AcceptButton = OK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(329, 217);
            this.ControlBox = false;
            this.Controls.Add(blurb);
            this.Controls.Add(OK);
            this.Controls.Add(this.exit);
            this.Controls.Add(this.ignoreAlways);
            this.Controls.Add(this.ignoreOnce);
            this.Controls.Add(this.download);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "NewVersion";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "New version available for download";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.RadioButton download;
        private System.Windows.Forms.RadioButton ignoreOnce;
        private System.Windows.Forms.RadioButton ignoreAlways;
        private System.Windows.Forms.RadioButton exit;
        private System.Windows.Forms.Label blurb;
    }
}
