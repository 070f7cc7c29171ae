/*
 * Drives the main window end to end: each test starts a StandIn server, opens mainForm on the test
 * thread, types into or clicks its controls, and then pumps messages until the trees or the job
 * list reach the expected state. The constructor saves the login and upgrade settings and points
 * them at localhost, and Dispose writes the saved values back, so every test starts from the same
 * login settings. A Windows Forms timer on the same thread records and answers each modal dialog,
 * so PerformClick calls that open message boxes still return.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using IxriTix.JobManager;
using IxriTix.Properties;
using Xunit;

namespace IxriTix.Tests
{
    /// <summary>
    /// The main window driven through its own controls and handlers, against the server stand-in,
    /// on the test's thread. Dialogs it opens are recorded by their caption and answered: the
    /// version question as its Exit choice answers, the others with Yes.
    /// </summary>
    public class MainFormTests : IDisposable
    {
        /// <summary>
        /// A unique temp folder per test, holding Holiday/a.txt with "hello" as the upload source.
        /// </summary>
        private readonly string _local = Path.Combine(Path.GetTempPath(), "local-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Captions of answered dialogs, in order; tests compare the whole list, so an unexpected
        /// dialog fails them.
        /// </summary>
        private readonly List<string> _dialogs = new List<string>();
        /// <summary>
        /// A Windows Forms timer ticks on the UI thread, and only while messages are pumped, as in
        /// a modal loop, Open or Pump.
        /// </summary>
        private readonly System.Windows.Forms.Timer _answerDialogs = new System.Windows.Forms.Timer { Interval = 100 };
        private readonly RegistrySettings _registry = RegistrySettings.Default;
        /// <summary>
        /// Indexes 0 to 7 follow the array built in the constructor and the casts in Dispose;
        /// change both together.
        /// </summary>
        private readonly object[] _saved;
        private mainForm _form;

        public MainFormTests()
        {
            Directory.CreateDirectory(Path.Combine(_local, "Holiday"));
            File.WriteAllText(Path.Combine(_local, "Holiday", "a.txt"), "hello");

            // The user's own settings come back after each test.
            _saved = new object[] { _registry.Server, _registry.Port, _registry.useSSL, _registry.Username, _registry.RememberPassword, _registry.Password, _registry.HideLoginBoxOnStart, Settings.Default.IgnoreUpgradeTo };
            // Port is set later, by Open, from each StandIn's free port.
            _registry.Server = "localhost";
            _registry.useSSL = false;
            _registry.Username = StandIn.User;
            _registry.RememberPassword = false;
            _registry.Password = String.Empty;
            // With RememberPassword false and the box shown, the window waits at its login box
            // until a test clicks Connect.
            _registry.HideLoginBoxOnStart = false;
            Settings.Default.IgnoreUpgradeTo = String.Empty;

            _answerDialogs.Tick += (sender, e) =>
            {
                // ToList copies the list first, because setting DialogResult closes the dialog and
                // changes Application.OpenForms during the loop.
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    _dialogs.Add(dialog.Text);
                    // NewVersion gets Abort, the answer the version test expects to end the
                    // program; every other modal gets Yes.
                    dialog.DialogResult = (dialog is NewVersion) ? DialogResult.Abort : DialogResult.Yes;
                }
            };
            _answerDialogs.Start();
        }

        public void Dispose()
        {
            // The timer goes first so no tick answers a dialog while the form closes.
            _answerDialogs.Dispose();
            if (_form != null)
                _form.Close();
            Directory.Delete(_local, true);

            _registry.Server = (string)_saved[0];
            _registry.Port = (int)_saved[1];
            _registry.useSSL = (bool)_saved[2];
            _registry.Username = (string)_saved[3];
            _registry.RememberPassword = (bool)_saved[4];
            _registry.Password = (string)_saved[5];
            _registry.HideLoginBoxOnStart = (bool)_saved[6];
            Settings.Default.IgnoreUpgradeTo = (string)_saved[7];
            // Save writes the restored upgrade setting back to the user's settings file.
            Settings.Default.Save();
        }

        private mainForm Open(StandIn standIn)
        {
            // Written before the form is built, since a start-up login already connects during
            // Show and DoEvents.
            _registry.Port = standIn.Port;
            _form = new mainForm();
            _form.Show();
            // Lets Load and queued messages run before a test reads or clicks controls.
            Application.DoEvents();
            return _form;
        }

        private mainForm LogIn(StandIn standIn, string password = StandIn.Password)
        {
            Open(standIn);
            _form.passwordText.Text = password;
            // PerformClick runs the connect handler at once, so callers assert on the trees
            // without pumping.
            _form.connectButton.PerformClick();
            return _form;
        }

        /// <summary>
        /// Polls every 20 ms while processing messages, so work that ends in the background can
        /// update the window; after 30 seconds the assertion throws and ends the test.
        /// </summary>
        private static void Pump(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(30), "the window did not get there");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        private static string[] Children(TreeNode node)
        {
            // Texts in display order; tests compare ordered arrays such as Notes, Trips.
            return node.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
        }

        private TreeNode ServerNode(params string[] path)
        {
            // Starts at the root node, whose text is the server name, and matches each name
            // exactly.
            TreeNode node = _form.serverTree.Nodes[0];
            foreach (string name in path)
            {
                node.Expand();
                // Returns null on a missing name, which Pump uses to wait for a node to appear or
                // vanish; SingleOrDefault throws if two siblings share a name.
                node = node.Nodes.Cast<TreeNode>().SingleOrDefault(n => n.Text == name);
                if (node == null)
                    return null;
            }
            // The last node is expanded too, so its children can be listed.
            node.Expand();
            return node;
        }

        private void SelectServer(params string[] path)
        {
            _form.serverTree.SelectedNode = ServerNode(path);
        }

        private void SelectLocal(string path)
        {
            // Local nodes are keyed by full path: the drive root, then each folder's combined
            // path.
            TreeNode node = _form.localTree.Nodes[Path.GetPathRoot(path)];
            string current = node.Name;
            // For C:\Temp\local-x\Holiday the parts are Temp, local-x, Holiday and the keys
            // C:\Temp, C:\Temp\local-x and C:\Temp\local-x\Holiday; a missing key leaves node null
            // and the next Expand throws.
            foreach (string part in path.Substring(current.Length).Split(new[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries))
            {
                node.Expand();
                current = Path.Combine(current, part);
                node = node.Nodes[current];
            }
            _form.localTree.SelectedNode = node;
        }

        /// <summary>
        /// Ends the label edit that New folder or Rename began, as if the user had typed the
        /// label.
        /// </summary>
        private void EndLabelEdit(string label)
        {
            TreeNode node = _form.serverTree.SelectedNode;
            // The handler is private, so it is called by reflection with the label the user would
            // have typed.
            typeof(mainForm).GetMethod("serverTree_AfterLabelEdit", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(_form, new object[] { _form.serverTree, new NodeLabelEditEventArgs(node, label) });
            // Cancelling then ends the tree's own open edit, leaving only the handler's outcome.
            node.EndEdit(true);
        }

        [Fact]
        public void LoggingInThroughTheLoginBoxFillsTheServerTree()
        {
            using (var standIn = new StandIn(StandIn.Trips))
            {
                LogIn(standIn);

                Assert.False(_form.loginBox.Visible);
                Assert.Equal("localhost", _form.serverTree.Nodes[0].Text);
                Assert.Equal(new[] { "Notes", "Trips" }, Children(_form.serverTree.Nodes[0]));
                Assert.Equal(new[] { "Spain", "map.jpg" }, Children(ServerNode("Trips")));

                _form.quotaButton.PerformClick();
                // A successful login opened no dialog; the quota button opens exactly one,
                // captioned Quota.
                Assert.Equal(new[] { "Quota" }, _dialogs);
            }
        }

        [Fact]
        public void ABadPasswordShowsNoTreeAndKeepsTheBox()
        {
            using (var standIn = new StandIn(StandIn.Trips))
            {
                LogIn(standIn, "wrong");

                // The wrong password brings one dialog captioned Upload Tool and nothing else.
                Assert.Equal(new[] { "Upload Tool" }, _dialogs);
                Assert.True(_form.loginBox.Visible);
                Assert.Empty(_form.serverTree.Nodes);
            }
        }

        [Fact]
        public void AStoredPasswordLogsInAtStartWithoutTheBox()
        {
            using (var standIn = new StandIn(StandIn.Trips))
            {
                // These three settings together make Open log in at start with the box hidden.
                _registry.RememberPassword = true;
                _registry.Password = StandIn.Password;
                _registry.HideLoginBoxOnStart = true;

                Open(standIn);

                Assert.False(_form.loginBox.Visible);
                Assert.Equal(new[] { "Notes", "Trips" }, Children(_form.serverTree.Nodes[0]));
            }
        }

        [Fact]
        public void TheVersionQuestionIsSkippedOnlyForIgnoreUpgradeToAndExitEndsTheProgram()
        {
            using (var standIn = new StandIn("--latest-version", "7.0.0.0", "--compatible", "true"))
            {
                Settings.Default.IgnoreUpgradeTo = "7.0.0.0";
                LogIn(standIn);
                Assert.Empty(_dialogs);
                Assert.False(_form.loginBox.Visible);
                // LogIn below builds a new form against the same StandIn.
                _form.Close();

                Settings.Default.IgnoreUpgradeTo = "6.9.0.0";
                LogIn(standIn);
                Assert.Equal(new[] { "New version available for download" }, _dialogs);
                // Abort answered on the question disposes the window.
                Assert.True(_form.IsDisposed);
            }

            // Only a web address may be downloaded; for any other the question starts on Exit.
            using (var question = new NewVersion("7.0.0.0", "/bin/true", true))
                Assert.Equal("exit", question.Controls.OfType<RadioButton>().Single(r => r.Checked).Name);
            // An https address leaves the Download choice enabled.
            using (var question = new NewVersion("7.0.0.0", "https://localhost/download", true))
                Assert.True(question.Controls["download"].Enabled);
        }

        [Fact]
        public void UploadingALocalFolderIntoAnAlbumShowsItInTheTree()
        {
            using (var standIn = new StandIn(StandIn.Trips))
            {
                LogIn(standIn);
                SelectLocal(Path.Combine(_local, "Holiday"));
                SelectServer("Trips");

                _form.uploadButton.PerformClick();

                // The uploaded folder and its file appear under Trips before the content is
                // checked on the server's disk.
                Pump(() => ServerNode("Trips", "Holiday", "a.txt") != null);
                Assert.Equal("hello", File.ReadAllText(standIn.PathOf("Trips/Holiday/a.txt")));
                // Finished jobs leave the job list, so it empties once the upload ends.
                Pump(() => _form.Jobs.Count == 0);
            }
        }

        [Fact]
        public void AFileUploadedIntoAnOpenedEmptyAlbumShowsInTheTree()
        {
            using (var standIn = new StandIn(StandIn.Trips))
            {
                LogIn(standIn);
                // Selecting Spain expands it, so the album is opened before the file arrives.
                SelectServer("Trips", "Spain");
                SelectLocal(Path.Combine(_local, "Holiday", "a.txt"));

                _form.uploadButton.PerformClick();

                Pump(() => ServerNode("Trips", "Spain", "a.txt") != null);
            }
        }

        [Fact]
        public void ANewFolderARenameAndADeleteShowInTheTree()
        {
            using (var standIn = new StandIn(StandIn.Trips))
            {
                LogIn(standIn);
                SelectServer("Trips");

                _form.newFolderButton.PerformClick();
                // New folder starts a label edit on a new node; Films is the name given.
                EndLabelEdit("Films");
                Pump(() => ServerNode("Trips", "Films") != null);

                SelectServer("Trips", "Films");
                _form.renameButton.PerformClick();
                EndLabelEdit("Movies");
                Pump(() => ServerNode("Trips", "Movies") != null && ServerNode("Trips", "Films") == null);

                SelectServer("Trips", "Movies");
                _form.deleteButton.PerformClick();
                Pump(() => ServerNode("Trips", "Movies") == null);
                // Deleting from the tree also removes the folder on the server.
                Assert.False(Directory.Exists(standIn.PathOf("Trips/Movies")));
            }
        }

        [Fact]
        public void RetryAllRestartsAFailedUpload()
        {
            // A quota of 6 leaves no room for a.txt while map.jpg is stored, and room once it is
            // deleted.
            using (var standIn = new StandIn(StandIn.Trips, "--quota", "6"))
            {
                LogIn(standIn);
                SelectLocal(Path.Combine(_local, "Holiday", "a.txt"));
                SelectServer("Trips");
                _form.uploadButton.PerformClick();
                // The failed job stays in the list, its Tag text ending with the over-quota
                // message.
                Pump(() => _form.Jobs.Count == 1 && ((string)_form.Jobs[0].Tag).EndsWith(new OverQuotaException().Message));
                Assert.Equal(JobStatus.Failed, _form.Jobs[0].Status);

                SelectServer("Trips", "map.jpg");
                _form.deleteButton.PerformClick();
                Pump(() => ServerNode("Trips", "map.jpg") == null);

                // Called directly, as the Retry all menu handler.
                _form.RetryEverything_Click();
                Pump(() => _form.Jobs.Count == 0 && ServerNode("Trips", "a.txt") != null);
                Assert.Equal("hello", File.ReadAllText(standIn.PathOf("Trips/a.txt")));
            }
        }
    }
}
