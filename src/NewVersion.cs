/*
 * Asks how to respond to a newer version and reports the choice as a dialog result: Ignore for
 * starting without upgrading, Abort for downloading or exiting. The constructor disables the
 * choices the caller does not permit. OK_Click reads whichever radio button is checked, and may
 * store the declined version or open the download address.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;

namespace IxriTix
{
    public partial class NewVersion : Form
    {
        readonly string newVersion = null;
        readonly string newVersionURL = null;

        public NewVersion(string newVersion, string newVersionURL, bool canIgnore)
        {
            InitializeComponent();

            this.newVersion = newVersion;
            this.newVersionURL = newVersionURL;

            // When ignoring is not allowed, only download and exit stay selectable; download
            // starts checked from the designer.
            ignoreAlways.Enabled = canIgnore;
            ignoreOnce.Enabled = canIgnore;
            // Only http or https addresses can be opened from this dialog; any other address
            // leaves download disabled.
            download.Enabled = newVersionURL.StartsWith("http://") || newVersionURL.StartsWith("https://");
            if (!download.Enabled)
            {
                // A disabled choice must not stay the checked one, or OK would still launch the
                // address.
                exit.Checked = true;
            }

            if (canIgnore)
            {
                blurb.Text = "There is a newer version of this application available. " +
                    "It is recomended that you upgrade to the latest version to benefit from its new features and improvements. What would you like to do?";
            }
            else
            {
                blurb.Text = "There is a newer version of this application available which you must upgrade to before continuing. What would you like to do?";
            }
        }

        private void OK_Click(object sender, EventArgs e)
        {
            if (ignoreOnce.Checked)
            {
                // Check upgrade again next time
                DialogResult = DialogResult.Ignore;
            }
            else if( ignoreAlways.Checked)
            {
                // Records the declined version string in the application settings.
                Properties.Settings.Default.IgnoreUpgradeTo = this.newVersion;
                DialogResult = DialogResult.Ignore;
            }
            else if( download.Checked)
            {
                Process.Start(newVersionURL);
                // Download returns Abort, the same result as exit.
                DialogResult = DialogResult.Abort;
            }
            else
            {
                // Exit
                DialogResult = DialogResult.Abort;
            }
        }
    }
}
