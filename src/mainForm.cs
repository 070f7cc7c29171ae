/*
 * Runs the upload tool's window. On load it fills the local tree from the drives and the login box
 * from the saved settings, and it may connect at once. Connect creates a Connection and subscribes
 * to its job manager's events; Disconnect cancels the queue and resets the server tree, the rows
 * and the buttons. The server tree mirrors the Connection's album and file cache through
 * SyncServerNode, and the static _albumNodes map lets worker-thread jobs find an album's node by
 * ID under a lock. Toolbar actions queue jobs on the manager, and job events reach the window
 * through BeginInvoke, where they update the Jobs rows and resync the tree.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;

using IxriTix.DorreTro;
using IxriTix.JobManager;
using IxriTix.Properties;

namespace IxriTix
{
    /// <summary>
    /// The main window: the login box, the local disk beside the server's albums and files, and the
    /// upload list. It creates the Connection and handles the events of its job manager.
    /// </summary>
    public partial class mainForm : Form
    {
        /// <summary>
        /// Parameterless signatures that match the AddWaitCursor and RemoveWaitCursor handlers
        /// below.
        /// </summary>
        public delegate void AddWaitCursorEventHandler();
        public delegate void RemoveWaitCursorEventHandler();

        /// <summary>
        /// Album ID to its node in the server tree; 0 is the server's top level. Jobs look nodes
        /// up from worker threads, so every use takes the lock.
        /// </summary>
        private static Dictionary<long, TreeNode> _albumNodes = new Dictionary<long, TreeNode>();

        /// <summary>
        /// Null whenever the user is logged out; UpdateButtons, JobSuccess, Disconnect and
        /// StopEverything_Click each test it before they use it.
        /// </summary>
        private Connection _connection;
        /// <summary>
        /// Each manager supplies image keys for one tree's ImageList, and the constructor binds
        /// each one to its tree.
        /// </summary>
        private LocalIconListManager _localIcons;
        private RemoteIconListManager _remoteIcons;
        /// <summary>
        /// The server tree's top node, stored under ID 0 in _albumNodes; its Tag stays null, so
        /// SyncServerNode reads the root albums for it and never any files.
        /// </summary>
        private TreeNode _serverNode;
        /// <summary>
        /// The unsaved node that the New folder button adds. While it is set, BeforeLabelEdit lets
        /// it be edited whatever the rename rights are, and AfterLabelEdit turns it into a create
        /// job.
        /// </summary>
        private TreeNode _newFolderNode;
        /// <summary>
        /// Count of outstanding wait-cursor requests, changed only inside OnUiThread delegates. The
        /// cursor changes only on the steps from 0 to 1 and from 1 to 0, so two overlapping jobs
        /// count 1, 2, 1, 0 and the cursor is restored only once.
        /// </summary>
        private int _waitCursors;
        /// <summary>
        /// The WPF list watches this collection's change notifications, so changes that come from
        /// worker events are routed through OnUiThread.
        /// </summary>
        private ObservableCollection<IJob> _jobs = new ObservableCollection<IJob>();

        public mainForm()
        {
            InitializeComponent();

            _localIcons = new LocalIconListManager(localTree, localImages);
            _remoteIcons = new RemoteIconListManager(serverTree, serverImages);
        }

        /// <summary>
        /// The upload list's rows: queued, running and failed jobs.
        /// </summary>
        public ObservableCollection<IJob> Jobs
        {
            get { return _jobs; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            try
            {
                // A failure here is swallowed, so the rest of the window still loads without the
                // lower pane.
                CreateUploadStatusList();
            }
            catch (Exception)
            {
                // WPF is missing (as under Mono): the window works without the upload list.
            }

            // Each drive root gets a placeholder child, so it shows an expander before its
            // contents are read.
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                localTree.Nodes.Add(LocalNode(drive.RootDirectory, _localIcons.GetIcon(drive.Name, IconListManager.VOLUME)));
            }

            // The password box is filled only when RememberPassword is set; otherwise it starts
            // empty.
            RegistrySettings settings = RegistrySettings.Default;
            serverText.Text = settings.Server;
            portNumber.Value = settings.Port;
            sslCheck.Checked = settings.useSSL;
            userText.Text = settings.Username;
            rememberCheck.Checked = settings.RememberPassword;
            passwordText.Text = settings.RememberPassword ? settings.Password : String.Empty;
            hideLoginCheck.Checked = settings.HideLoginBoxOnStart;

            // Connecting at start needs both the option and a remembered password; with an empty
            // password the box stays visible so the user can type one.
            if (settings.HideLoginBoxOnStart && passwordText.Text != String.Empty)
            {
                loginBox.Visible = false;
                Connect();
            }
        }

        /// <summary>
        /// Kept apart so that only this method needs WPF and WindowsFormsIntegration.
        /// </summary>
        private void CreateUploadStatusList()
        {
            System.Windows.Forms.Integration.ElementHost host = new System.Windows.Forms.Integration.ElementHost();
            host.Dock = DockStyle.Fill;
            // The WPF list gets this form as its DataContext and fills mainSplit's lower pane,
            // which the designer leaves empty.
            host.Child = new UploadStatusList { DataContext = this };
            mainSplit.Panel2.Controls.Add(host);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The queue is cancelled and the session closed before the settings are saved and the
            // base closing logic runs.
            Disconnect();
            Settings.Default.Save();

            base.OnFormClosing(e);
        }

        #region Login

        private void loginButton_Click(object sender, EventArgs e)
        {
            loginBox.Visible = true;
            serverText.Focus();
        }

        private void connectButton_Click(object sender, EventArgs e)
        {
            Connect();
        }

        /// <summary>
        /// Saves the login box to the settings and connects; on success the login box closes and
        /// the server tree shows the server's top level.
        /// </summary>
        private void Connect()
        {
            // A blank or whitespace-only server or user name stops here, before anything is saved
            // or the current connection is dropped.
            if (serverText.Text.Trim() == String.Empty || userText.Text.Trim() == String.Empty)
            {
                MessageBox.Show(this, "Please enter the server and your user name.", Text);
                return;
            }

            // The settings are written before the attempt, so what was typed is kept even if the
            // login fails. The password is stored only when Remember is checked; otherwise an
            // empty string is stored.
            RegistrySettings settings = RegistrySettings.Default;
            settings.Server = serverText.Text.Trim();
            settings.Port = (int)portNumber.Value;
            settings.useSSL = sslCheck.Checked;
            settings.Username = userText.Text.Trim();
            settings.RememberPassword = rememberCheck.Checked;
            settings.Password = rememberCheck.Checked ? passwordText.Text : String.Empty;
            settings.HideLoginBoxOnStart = hideLoginCheck.Checked;

            // Any existing connection is dropped first, which leaves _connection null. A
            // constructor that throws below never assigns it, so the null check after the try
            // tells success from failure.
            Disconnect();
            Cursor = Cursors.WaitCursor;
            try
            {
                _connection = new Connection(settings.Server, settings.Username, passwordText.Text, settings.Port, settings.useSSL, VersionMismatch, this);
            }
            catch (ConnectionErrorException error)
            {
                // Network failures get a dialog of their own that is also told whether a proxy was
                // in use.
                using (NetworkErrorDialog dialog = new NetworkErrorDialog(error.Message, error.UsingProxy))
                {
                    dialog.ShowDialog(this);
                }
            }
            catch (VersionMismatchException)
            {
                // The user chose to download or exit: the program ends.
                Close();
                // The return skips the null check and the login box, because the form is closing.
                return;
            }
            catch (UserVisableException error)
            {
                // Any other UserVisableException carries a message meant for the user and is shown
                // as it stands.
                MessageBox.Show(this, error.Message, Text);
            }
            finally
            {
                // Runs on every path, including the early return after VersionMismatchException.
                Cursor = Cursors.Default;
            }

            // Null here means the constructor threw and one of the catches has already reported
            // it, so the login box comes back for another try.
            if (_connection == null)
            {
                loginBox.Visible = true;
                return;
            }

            // Every manager event is hooked before the tree loads. QueueChange and QueueClear
            // share one handler because both only need the rows redrawn.
            IJobManager manager = _connection.UploadMgr;
            manager.AddWaitCursor += AddWaitCursor;
            manager.RemoveWaitCursor += RemoveWaitCursor;
            manager.JobsQueued += JobsQueued;
            manager.JobStarted += JobStarted;
            manager.JobSuccess += JobSuccess;
            manager.JobError += JobError;
            manager.QueueChange += QueueChanged;
            manager.QueueClear += QueueChanged;

            loginBox.Visible = false;
            LoadServerTree();
        }

        /// <summary>
        /// Cancels the queue and disposes the Connection, which logs out.
        /// </summary>
        private void Disconnect()
        {
            // Returns at once when nothing is connected, so Connect and OnFormClosing may call it
            // before any connection exists.
            if (_connection == null)
                return;

            // Jobs are cancelled while the Connection still exists. Afterwards the rows, the
            // server tree and the buttons are reset for the logged-out state.
            _connection.UploadMgr.CancelAll(this);
            _connection.Dispose();
            _connection = null;
            _jobs.Clear();
            ClearServerTree();
            UpdateButtons();
        }

        /// <summary>
        /// Asks about a newer version, unless the user chose to ignore this one always and it may
        /// be ignored.
        /// </summary>
        private void VersionMismatch(Connection sender, Connection.VersionMismatchArgs args, object data)
        {
            // An offer is skipped silently only when it may be ignored and its version equals the
            // one saved in IgnoreUpgradeTo; any other version asks again.
            if (args.CanIgnore && args.NewVersion == Settings.Default.IgnoreUpgradeTo)
            {
                args.Ignore = true;
                return;
            }

            using (NewVersion dialog = new NewVersion(args.NewVersion, args.NewVersionURL, args.CanIgnore))
            {
                // Ignore is set only when the dialog returns DialogResult.Ignore; any other result
                // leaves it false.
                args.Ignore = (dialog.ShowDialog(this) == DialogResult.Ignore);
            }
        }

        #endregion

        #region Local tree

        /// <summary>
        /// A node whose children have not been read yet holds one placeholder child with no name.
        /// </summary>
        private static bool IsLoaded(TreeNode node)
        {
            // A node whose only child has an empty Name has not been read yet. A folder already
            // read as empty has zero children and counts as loaded. Real children never match,
            // because file nodes are named by path and server nodes by key.
            return !(node.Nodes.Count == 1 && node.Nodes[0].Name == String.Empty);
        }

        private TreeNode LocalNode(DirectoryInfo directory, string imageKey)
        {
            // Name is the full path, so key lookups in Nodes go by path. Tag keeps the
            // DirectoryInfo for expanding and uploading.
            TreeNode node = new TreeNode(directory.Name);
            node.Name = directory.FullName;
            node.Tag = directory;
            node.ImageKey = node.SelectedImageKey = imageKey;
            // Nodes.Add(string) sets only the text, so this child's Name stays empty, which is
            // what IsLoaded looks for.
            node.Nodes.Add(String.Empty);
            return node;
        }

        private void localTree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            // File nodes and folders that have already been read need nothing; the first expand
            // replaces the placeholder.
            DirectoryInfo directory = e.Node.Tag as DirectoryInfo;
            if (directory == null || IsLoaded(e.Node))
                return;

            List<FileSystemInfo> entries;
            try
            {
                // An unreadable folder expands as empty instead of throwing. The Clear below still
                // removes its placeholder, so the folder counts as loaded and is not read again.
                entries = new List<FileSystemInfo>(directory.GetFileSystemInfos());
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                entries = new List<FileSystemInfo>();
            }
            entries.Sort(new EntryComparer<FileSystemInfo>());

            // BeginUpdate and EndUpdate stop the tree from redrawing after each added node.
            localTree.BeginUpdate();
            e.Node.Nodes.Clear();
            foreach (FileSystemInfo entry in entries)
            {
                if (entry is DirectoryInfo)
                {
                    // Reparse-point folders get their own icon but still expand like any other
                    // folder.
                    short type = ((entry.Attributes & FileAttributes.ReparsePoint) != 0) ? IconListManager.SYMLINK : IconListManager.FOLDER;
                    e.Node.Nodes.Add(LocalNode((DirectoryInfo)entry, _localIcons.GetIcon(entry.FullName, type)));
                }
                else
                {
                    // Files get no placeholder, so they never show an expander. Their key is the
                    // full path and their Tag the FileSystemInfo entry, which the Upload button
                    // reads.
                    TreeNode file = e.Node.Nodes.Add(entry.FullName, entry.Name);
                    file.Tag = entry;
                    file.ImageKey = file.SelectedImageKey = _localIcons.AddFileIcon(entry.FullName);
                }
            }
            localTree.EndUpdate();
        }

        #endregion

        #region Server tree

        /// <summary>
        /// Finds the server tree's node of an album; the root album (ID 0) is the top node. Null
        /// when the album is not shown.
        /// </summary>
        public static TreeNode GetTreenodeFromAlbum(AlbumSummary album)
        {
            // Called from job threads. The lock guards only the dictionary; the node that is
            // returned still belongs to the UI thread.
            lock (_albumNodes)
            {
                TreeNode node;
                // TryGetValue leaves node null for an unknown ID, so an album that is not shown
                // gives null rather than an exception.
                _albumNodes.TryGetValue(album.m_nAlbumID, out node);
                return node;
            }
        }

        private void ClearServerTree()
        {
            // The tree and the map are cleared together, so no ID points at a node that has been
            // removed.
            serverTree.Nodes.Clear();
            lock (_albumNodes)
            {
                _albumNodes.Clear();
            }
        }

        private void LoadServerTree()
        {
            ClearServerTree();
            // The top node is keyed and labelled by the server name and registered as album 0
            // before the sync fills it.
            _serverNode = serverTree.Nodes.Add(_connection.Server, _connection.Server);
            _serverNode.ImageKey = _serverNode.SelectedImageKey = _remoteIcons.GetIcon(_connection.Server, IconListManager.VOLUME);
            lock (_albumNodes)
            {
                _albumNodes[0] = _serverNode;
            }
            // A failed read shows a message and leaves the top node empty; it is still expanded
            // and selected.
            RunShowingErrors(() => SyncServerNode(_serverNode));
            _serverNode.Expand();
            serverTree.SelectedNode = _serverNode;
            UpdateButtons();
        }

        /// <summary>
        /// Brings a loaded node's children in line with the Connection's cache: nodes that stay
        /// are kept, with their state, and loaded albums below are brought in line too.
        /// </summary>
        private void SyncServerNode(TreeNode node)
        {
            // The top node stands for album 0 and lists RootAlbums; any other node's Tag is its
            // AlbumSummary.
            long id = (node == _serverNode) ? 0 : ((AlbumSummary)node.Tag).m_nAlbumID;
            List<TreeNode> wanted = new List<TreeNode>();

            foreach (AlbumSummary album in (id == 0) ? _connection.RootAlbums : _connection.GetChildAlbums(id))
            {
                // Albums are keyed "a" plus their ID and files "f" plus theirs, so album 7 ("a7")
                // and file 7 ("f7") never share a key. ServerNode reuses an existing child with
                // the same key.
                TreeNode child = ServerNode(node, "a" + album.m_nAlbumID, album.m_strName, album, _remoteIcons.GetFolderIcon());
                // Only a new node, which has no Parent yet, gets a placeholder; a reused node
                // keeps its loaded children or its placeholder.
                if (child.Parent == null && album.m_bHasChildren)
                    child.Nodes.Add(String.Empty);
                wanted.Add(child);
            }
            // The top level holds albums only.
            if (id != 0)
            {
                foreach (AssetSummary asset in _connection.GetChildAssets(id))
                    wanted.Add(ServerNode(node, "f" + asset.m_nAssetID, asset.m_strFilename, asset, _remoteIcons.AddFileIcon(asset.m_strFilename)));
            }

            serverTree.BeginUpdate();
            // Children missing from wanted are removed, after their album IDs are forgotten. This
            // includes an unread node's placeholder, which is how a node becomes loaded. ToList
            // takes a snapshot so that removing does not disturb the enumeration.
            foreach (TreeNode gone in node.Nodes.Cast<TreeNode>().Where(n => !wanted.Contains(n)).ToList())
            {
                Forget(gone);
                gone.Remove();
            }
            // Kept nodes stay where they are, and new ones are inserted at their index in wanted.
            // For wanted [A kept, B new, C kept], the node holds [A, C] after the removals, and i
            // = 1 inserts B to give [A, B, C].
            for (int i = 0; i < wanted.Count; i++)
            {
                if (wanted[i].Parent == null)
                    node.Nodes.Insert(i, wanted[i]);
            }
            serverTree.EndUpdate();

            // The recursion stops at unread albums, so only albums whose children were read before
            // are fetched again.
            foreach (TreeNode child in wanted)
            {
                if (child.Tag is AlbumSummary && IsLoaded(child))
                    SyncServerNode(child);
            }
        }

        private TreeNode ServerNode(TreeNode parent, string key, string text, object summary, string imageKey)
        {
            // Nodes[key] finds an existing child by Name; when there is none, a new detached node
            // is made, which SyncServerNode inserts later.
            TreeNode node = parent.Nodes[key] ?? new TreeNode { Name = key };
            node.Text = text;
            node.Tag = summary;
            node.ImageKey = node.SelectedImageKey = imageKey;
            if (summary is AlbumSummary)
            {
                // The map is updated on every sync, so it points at the node that is current for
                // each album ID.
                lock (_albumNodes)
                {
                    _albumNodes[((AlbumSummary)summary).m_nAlbumID] = node;
                }
            }
            return node;
        }

        private static void Forget(TreeNode node)
        {
            // Files and placeholders have no AlbumSummary Tag and end the walk; for an album,
            // every album below it is removed from the map as well.
            AlbumSummary album = node.Tag as AlbumSummary;
            if (album == null)
                return;

            lock (_albumNodes)
            {
                _albumNodes.Remove(album.m_nAlbumID);
            }
            foreach (TreeNode child in node.Nodes)
                Forget(child);
        }

        private void RunShowingErrors(Action action)
        {
            // Only WebException and UserVisableException become messages; any other exception
            // passes on to the caller.
            try
            {
                action();
            }
            catch (WebException e)
            {
                MessageBox.Show(this, "An error occured when communicating with the server. " + e.Message, Text);
            }
            catch (UserVisableException e)
            {
                MessageBox.Show(this, e.Message, Text);
            }
        }

        private void serverTree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            // LoadServerTree fills the top node itself, so only unread albums fetch their children
            // here.
            if (e.Node != _serverNode && !IsLoaded(e.Node))
                RunShowingErrors(() => SyncServerNode(e.Node));
        }

        private void refreshButton_Click(object sender, EventArgs e)
        {
            // Clearing the cache first makes the rebuild fetch fresh data. Because LoadServerTree
            // rebuilds every node, every branch below the top node is collapsed afterwards.
            _connection.ClearCache();
            LoadServerTree();
        }

        #endregion

        #region Buttons

        private AlbumSummary SelectedAlbum
        {
            // Null when nothing is selected, or when the selection is the top node (whose Tag is
            // null) or a file.
            get
            {
                TreeNode node = serverTree.SelectedNode;
                return (node == null) ? null : node.Tag as AlbumSummary;
            }
        }

        private AssetSummary SelectedAsset
        {
            get
            {
                TreeNode node = serverTree.SelectedNode;
                return (node == null) ? null : node.Tag as AssetSummary;
            }
        }

        /// <summary>
        /// An album as the permissions and its own flag allow; a file unless both refuse.
        /// </summary>
        private bool CanRename(TreeNode node)
        {
            // An album needs its own flag plus the root-album or sub-album right, chosen by
            // whether its parent ID is 0. A file needs either the general right or its own flag.
            AlbumSummary album = node.Tag as AlbumSummary;
            AssetSummary asset = node.Tag as AssetSummary;
            return (album != null && album.m_bCanRename && ((album.m_nParentID == 0) ? _connection.CanRenameRootAlbum : _connection.CanRenameSubAlbum))
                || (asset != null && (_connection.CanRenameAsset || asset.m_bCanRename));
        }

        /// <summary>
        /// Each button as the Connection's permissions and the selected album's own flags allow.
        /// </summary>
        private void UpdateButtons()
        {
            // top is true only while connected with the top node selected. album and asset stay
            // null when disconnected, so each test that relies on them is false.
            bool connected = (_connection != null);
            bool top = connected && serverTree.SelectedNode == _serverNode && _serverNode != null;
            AlbumSummary album = connected ? SelectedAlbum : null;
            AssetSummary asset = connected ? SelectedAsset : null;
            FileSystemInfo local = (localTree.SelectedNode == null) ? null : localTree.SelectedNode.Tag as FileSystemInfo;

            refreshButton.Enabled = connected;
            // Upload needs a local selection and CanUpload. A folder dropped on the top node also
            // needs the right to create root albums. On an album, a folder needs m_bCanCreateUnder
            // and a file needs m_bCanUploadHere. A file is never allowed on the top node.
            uploadButton.Enabled = connected && local != null && _connection.CanUpload
                && ((top && local is DirectoryInfo && _connection.CanCreateRootAlbum)
                    || (album != null && (local is DirectoryInfo ? album.m_bCanCreateUnder : album.m_bCanUploadHere)));
            // Needs no separate connected test, because top and album are only set while
            // connected.
            newFolderButton.Enabled = (top && _connection.CanCreateRootAlbum)
                || (album != null && _connection.CanCreateSubAlbum && album.m_bCanCreateUnder);
            renameButton.Enabled = connected && serverTree.SelectedNode != null && CanRename(serverTree.SelectedNode);
            // Follows the same pattern as CanRename, with the delete flags and rights.
            deleteButton.Enabled = (album != null && album.m_bCanDelete && ((album.m_nParentID == 0) ? _connection.CanDeleteRootAlbum : _connection.CanDeleteSubAlbum))
                || (asset != null && (_connection.CanDeleteAsset || asset.m_bCanDelete));
            quotaButton.Enabled = connected && _connection.CanSeeQuota;
            myPicturesButton.Enabled = connected && _connection.CanUseMyPictures;
            pendingFilesButton.Enabled = connected && _connection.HavePendingFiles;
        }

        private void tree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            UpdateButtons();
        }

        /// <summary>
        /// The selected local file or folder goes into the selected album; a folder dropped on the
        /// top node becomes a top-level album.
        /// </summary>
        private void uploadButton_Click(object sender, EventArgs e)
        {
            // Neither selection is null here, because UpdateButtons enables Upload only when a
            // local node and either the top node or an album are selected.
            TreeNode destination = serverTree.SelectedNode;
            FileSystemInfo local = (FileSystemInfo)localTree.SelectedNode.Tag;

            // What the album holds is loaded first: the Connection adds new albums to it.
            destination.Expand();
            // The top node's Tag is null, so the third argument tells the manager that the folder
            // becomes a top-level album.
            RunShowingErrors(() => _connection.UploadMgr.UploadFiles(new FileSystemInfo[] { local }, destination.Tag as AlbumSummary, destination == _serverNode));
        }

        private void newFolderButton_Click(object sender, EventArgs e)
        {
            TreeNode parent = serverTree.SelectedNode;
            // Expanding first reads the parent's children, so its placeholder is gone before the
            // new node is added.
            parent.Expand();

            // The node exists only in the tree; BeginEdit starts the label edit that
            // AfterLabelEdit ends.
            _newFolderNode = parent.Nodes.Add("New Folder");
            _newFolderNode.ImageKey = _newFolderNode.SelectedImageKey = _remoteIcons.GetFolderIcon();
            serverTree.SelectedNode = _newFolderNode;
            _newFolderNode.BeginEdit();
        }

        private void renameButton_Click(object sender, EventArgs e)
        {
            serverTree.SelectedNode.BeginEdit();
        }

        private void serverTree_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // Label editing is on for the whole tree, so this decides which nodes may be edited:
            // the unsaved folder always, any other node as CanRename allows.
            e.CancelEdit = (e.Node != _newFolderNode) && !CanRename(e.Node);
        }

        /// <summary>
        /// Queues the new folder or the rename; the tree shows the server's answer once the job
        /// has succeeded.
        /// </summary>
        private void serverTree_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // The typed label is never applied directly. Cancelling keeps the old text until a
            // successful job resyncs the tree from the server.
            e.CancelEdit = true;
            TreeNode node = e.Node;

            if (node == _newFolderNode)
            {
                // The temporary node is removed before the job is queued; the new album appears
                // only through the resync in JobSuccess.
                _newFolderNode = null;
                TreeNode parent = node.Parent;
                serverTree.SelectedNode = parent;
                node.Remove();
                // A null Label, meaning the edit was cancelled or left unchanged, still creates
                // the folder, under its default text.
                string name = e.Label ?? node.Text;
                if (parent == _serverNode)
                    RunShowingErrors(() => _connection.UploadMgr.CreateNewRootAlbum(name));
                else
                    RunShowingErrors(() => _connection.UploadMgr.CreateNewSubAlbum((AlbumSummary)parent.Tag, name));
            }
            else if (e.Label != null && node.Tag is AlbumSummary)
                RunShowingErrors(() => _connection.UploadMgr.RenameAlbum((AlbumSummary)node.Tag, e.Label));
            else if (e.Label != null && node.Tag is AssetSummary)
                RunShowingErrors(() => _connection.UploadMgr.RenameAsset((AssetSummary)node.Tag, e.Label));
        }

        private void deleteButton_Click(object sender, EventArgs e)
        {
            // Delete is enabled only for a selected album or file, so node and its Tag are set
            // here.
            TreeNode node = serverTree.SelectedNode;
            AlbumSummary album = node.Tag as AlbumSummary;
            string question = (album != null)
                ? String.Format("Delete the album \"{0}\" and everything in it?", node.Text)
                : String.Format("Delete the file \"{0}\"?", node.Text);

            if (MessageBox.Show(this, question, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            // The node stays in the tree until the job succeeds and the resync removes it.
            if (album != null)
                RunShowingErrors(() => _connection.UploadMgr.DeleteAlbum(album));
            else
                RunShowingErrors(() => _connection.UploadMgr.DeleteAsset((AssetSummary)node.Tag));
        }

        private void quotaButton_Click(object sender, EventArgs e)
        {
            // The dialog is built from the Connection's Quota value and disposed once it closes.
            using (Quota quota = new Quota(_connection.Quota))
            {
                quota.ShowDialog(this);
            }
        }

        private void myPicturesButton_Click(object sender, EventArgs e)
        {
            RunShowingErrors(() =>
            {
                MyPicturesButtonDetails details;
                // MyPictures returns its details through an out parameter, and the page is opened
                // from their URL.
                _connection.MyPictures(out details);
                OpenLink(details.m_strURL);
            });
        }

        private void pendingFilesButton_Click(object sender, EventArgs e)
        {
            RunShowingErrors(() =>
            {
                PendingFilesButtonDetails details;
                _connection.PendingFiles(out details);
                OpenLink(details.m_strURL);
            });
        }

        private void OpenLink(string url)
        {
            try
            {
                // Process.Start with a URL hands it to the shell's default handler. Any failure
                // shows the address instead, so the user can open it by hand.
                Process.Start(url);
            }
            catch (Exception)
            {
                MessageBox.Show(this, "No web browser could be started. The page is at " + url, Text);
            }
        }

        #endregion

        #region Jobs

        /// <summary>
        /// Job events come from worker threads, some after the window has closed.
        /// </summary>
        private void OnUiThread(MethodInvoker action)
        {
            try
            {
                // BeginInvoke queues the delegate and returns at once, so worker threads never
                // wait on the UI. Once the window's handle is gone it throws
                // InvalidOperationException, which is dropped.
                BeginInvoke(action);
            }
            catch (InvalidOperationException)
            {
                // The window has closed.
            }
        }

        private void AddWaitCursor()
        {
            OnUiThread(delegate
            {
                // Only the first request switches the cursor.
                if (++_waitCursors == 1)
                    Cursor = Cursors.WaitCursor;
            });
        }

        private void RemoveWaitCursor()
        {
            OnUiThread(delegate
            {
                // Only the last release restores it.
                if (--_waitCursors == 0)
                    Cursor = Cursors.Default;
            });
        }

        private static string Describe(IJob job, string state)
        {
            // Builds a row's text from the job type, the file name, the destination path and the
            // state, for example "Upload a.jpg (/Holiday): 50%".
            return String.Format("{0} {1} ({2}): {3}", job.JobType, job.FileName, job.DestinationPath, state);
        }

        /// <summary>
        /// Runs on the thread that queued the jobs. A job runs only once its Tag is set, so the
        /// Tag, its row's text, is set here; the rows are added on the UI thread.
        /// </summary>
        private void JobsQueued(IJobManager sender, JobsQueuedEventArgs e)
        {
            foreach (IJob job in e.Jobs)
            {
                // Each ProgressChanged handler captures this local copy of its own job.
                IJob queued = job;
                // Setting Tag is what lets the job run, so it is set on the queuing thread before
                // anything is handed to the UI thread.
                queued.Tag = Describe(queued, "waiting");
                queued.ProgressChanged += (s, progress) => ShowJob(queued, String.Format("{0}%", progress.ProgressPercentage));
            }
            // The jobs are copied, so the UI thread works from a snapshot rather than from the
            // event's collection.
            List<IJob> jobs = new List<IJob>(e.Jobs);
            OnUiThread(delegate
            {
                foreach (IJob job in jobs)
                    _jobs.Add(job);
            });
        }

        /// <summary>
        /// Sets a job's row text on the UI thread and redraws its row.
        /// </summary>
        private void ShowJob(IJob job, string state)
        {
            OnUiThread(delegate
            {
                // The Tag is written on the UI thread, next to the read of the row it feeds.
                job.Tag = Describe(job, state);
                // A job no longer in the list gets only its Tag updated. For a job in the list,
                // assigning the item back through the indexer raises a Replace notification, so
                // the list redraws a row whose item has not changed.
                int row = _jobs.IndexOf(job);
                if (row >= 0)
                    _jobs[row] = job;
            });
        }

        private void JobStarted(IJobManager sender, JobStartedEventArgs e)
        {
            ShowJob(e.Job, "running");
        }

        /// <summary>
        /// A job that succeeded leaves the list, and the server tree shows what it made, renamed
        /// or deleted.
        /// </summary>
        private void JobSuccess(IJobManager sender, JobSuccessEventArgs e)
        {
            IJob job = e.Job;
            OnUiThread(delegate
            {
                // The row goes even after a disconnect; the tree is touched only while connected.
                _jobs.Remove(job);
                if (_connection == null)
                    return;

                // The resync starts at the top node and reaches every loaded album below it, so
                // whichever album the job changed is covered.
                RunShowingErrors(() => SyncServerNode(_serverNode));
                // ParentNode may be null or belong to another tree; only a node in the server tree
                // is expanded to show the result.
                if (job.ParentNode != null && job.ParentNode.TreeView == serverTree)
                    job.ParentNode.Expand();
                UpdateButtons();
            });
        }

        private void JobError(IJobManager sender, JobErrorEventArgs e)
        {
            // A failed job keeps its row, which now shows the error text until Retry or
            // ClearErrors removes it.
            ShowJob(e.Job, Connection.JobManagerImp.InternalJob.GetErrorString(e.Error));
        }

        private void QueueChanged()
        {
            OnUiThread(delegate
            {
                // Assigning each row to itself raises a Replace notification for every row, so the
                // whole list redraws after the queue changes.
                for (int row = 0; row < _jobs.Count; row++)
                    _jobs[row] = _jobs[row];
            });
        }

        private static bool HasEnded(IJob job)
        {
            // Failed, cancelled and skipped jobs count as ended; ClearErrors removes all three.
            return job.Status == JobStatus.Failed || job.Status == JobStatus.Cancelled || job.Status == JobStatus.Skipped;
        }

        public void StopEverything_Click()
        {
            // Does nothing while logged out.
            if (_connection != null)
                _connection.UploadMgr.CancelAll(this);
        }

        /// <summary>
        /// Restarts every failed or cancelled job; each restart is queued as a new job with a row
        /// of its own.
        /// </summary>
        public void RetryEverything_Click()
        {
            // ToList takes a snapshot because Retry removes rows while the loop runs.
            foreach (IJob job in _jobs.ToList())
                Retry(job);
        }

        private void Retry(IJob job)
        {
            // Only failed or cancelled jobs restart; skipped, queued, running or finished jobs are
            // left as they are.
            if (job.Status != JobStatus.Failed && job.Status != JobStatus.Cancelled)
                return;

            // The old row is removed first; Restart queues a new job, whose JobsQueued event adds
            // a row of its own.
            _jobs.Remove(job);
            job.Restart();
        }

        /// <summary>
        /// The row's button passes itself; its DataContext is the row's job.
        /// </summary>
        public void CancelJobButtonClicked(object sender)
        {
            ((IJob)((System.Windows.FrameworkElement)sender).DataContext).Cancel();
        }

        public void RetryJobButtonClicked(object sender)
        {
            // As with the cancel button, the sender's DataContext is its row's job.
            Retry((IJob)((System.Windows.FrameworkElement)sender).DataContext);
        }

        public void ClearErrors()
        {
            // Another snapshot, because rows are removed during the loop.
            foreach (IJob job in _jobs.Where(HasEnded).ToList())
                _jobs.Remove(job);
        }

        #endregion
    }
}
