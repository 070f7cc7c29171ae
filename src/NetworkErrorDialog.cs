/*
 * Shows a communication error with caller-supplied details; each of its two link labels opens a
 * help page through the shell when clicked.
 */
using System.Windows.Forms;
using System.Diagnostics;

namespace IxriTix
{
    public partial class NetworkErrorDialog : Form
    {
        public NetworkErrorDialog(string details, bool proxyInUse)
        {
            InitializeComponent();

            detailsLabel.Text = details;
            // Hidden controls drop out of the top-down flow panel, so the auto-sized dialog
            // shrinks.
            proxyLabel.Visible = proxyInUse;
        }

        private void diagnosingLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("http://www.vendor.example/docs/x/KwArAQ");

        }

        private void proxyLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("http://www.vendor.example/docs/x/BgCe");

        }
    
    }
}
