namespace IxriTix
{
    partial class Quota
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Quota));
            this.quotaPie1 = new IxriTix.QuotaPie();
            this.SuspendLayout();
            // 
            // quotaPie1
            // 
            this.quotaPie1.BackColor = System.Drawing.Color.White;
            this.quotaPie1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.quotaPie1.Files = ((long)(0));
            this.quotaPie1.ForeColor = System.Drawing.Color.Black;
            this.quotaPie1.FreeColor = System.Drawing.Color.DarkBlue;
            this.quotaPie1.Location = new System.Drawing.Point(0, 0);
            this.quotaPie1.MinimumSize = new System.Drawing.Size(100, 100);
            this.quotaPie1.Name = "quotaPie1";
            this.quotaPie1.Size = new System.Drawing.Size(252, 266);
            this.quotaPie1.TabIndex = 0;
            this.quotaPie1.Text = "quotaPie";
            this.quotaPie1.Total = ((long)(1));
            this.quotaPie1.Used = ((long)(0));
            this.quotaPie1.UsedColor = System.Drawing.Color.DarkRed;
            // 
            // Quota
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(252, 266);
            this.Controls.Add(this.quotaPie1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Quota";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Quota";
            this.ResumeLayout(false);

        }

        #endregion

        private QuotaPie quotaPie1;

    }
}
