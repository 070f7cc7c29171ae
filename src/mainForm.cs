using System;
using System.Windows.Forms;

using IxriTix.DorreTro;

namespace IxriTix
{
    public partial class mainForm : Form
    {
        public delegate void AddWaitCursorEventHandler();
        public delegate void RemoveWaitCursorEventHandler();

        public mainForm()
        {
            InitializeComponent();
        }

        public static TreeNode GetTreenodeFromAlbum(AlbumSummary album)
        {
            return null;
        }

        public void StopEverything_Click()
        {
        }

        public void RetryEverything_Click()
        {
        }

        public void CancelJobButtonClicked(object sender)
        {
        }

        public void RetryJobButtonClicked(object sender)
        {
        }

        public void ClearErrors()
        {
        }
    }
}
