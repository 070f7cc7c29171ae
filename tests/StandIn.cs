using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using IxriTix.JobManager;
using Xunit;

namespace IxriTix.Tests
{
    /// <summary>
    /// The server stand-in on a free loopback port with a folder of its own, and the one thing a
    /// test does in the main window's place: tagging each queued job and waiting for it to end.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        public const string User = "demo";
        public const string Password = "secret";

        public readonly ImsServer.Server Server;
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "ims-" + Guid.NewGuid().ToString("N"));

        public StandIn(params string[] options) : this(null, options)
        {
        }

        /// <summary>
        /// Seed fills the stand-in's folder before it starts, so it serves what is there.
        /// </summary>
        public StandIn(Action<StandIn> seed, params string[] options)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            Directory.CreateDirectory(Folder);
            seed?.Invoke(this);
            Server = new ImsServer.Server(ImsServer.Options.Parse(new[] { "--port", Port.ToString(), "--user", User, "--password", Password, "--folder", Folder }.Concat(options).ToArray()));
            Server.Start();
        }

        public int Port { get; }

        public string PathOf(string relative)
        {
            return Path.Combine(Folder, relative);
        }

        /// <summary>
        /// A top-level album Trips holding an empty album Spain and a file map.jpg, and an empty
        /// top-level album Notes.
        /// </summary>
        public static void Trips(StandIn standIn)
        {
            Directory.CreateDirectory(standIn.PathOf("Trips/Spain"));
            Directory.CreateDirectory(standIn.PathOf("Notes"));
            File.WriteAllText(standIn.PathOf("Trips/map.jpg"), "map");
        }

        public Connection Connect(string user = User, string password = Password, Connection.VersionMismatchCallBack versionCallBack = null)
        {
            return new Connection("localhost", user, password, Port, false, versionCallBack, null);
        }

        public void Dispose()
        {
            Server.Dispose();
            Directory.Delete(Folder, true);
        }

        /// <summary>
        /// Queues through the given call, tags every queued job as the main window does, and
        /// waits until the given number of jobs has ended. Returns each ended job with its
        /// error, null on success.
        /// </summary>
        public static List<KeyValuePair<IJob, Exception>> RunJobs(Connection connection, int count, Action<IJobManager> queue)
        {
            var ended = new List<KeyValuePair<IJob, Exception>>();
            var done = new CountdownEvent(count);
            IJobManager manager = connection.UploadMgr;
            mainForm.AddWaitCursorEventHandler add = () => { };
            mainForm.RemoveWaitCursorEventHandler remove = () => { };
            JobsQueuedEventHandler queued = (sender, e) => { foreach (IJob job in e.Jobs) job.Tag = job; };
            JobSuccessEventHandler success = (sender, e) => { lock (ended) ended.Add(new KeyValuePair<IJob, Exception>(e.Job, null)); done.Signal(); };
            JobErrorEventHandler error = (sender, e) => { lock (ended) ended.Add(new KeyValuePair<IJob, Exception>(e.Job, e.Error)); done.Signal(); };
            manager.AddWaitCursor += add;
            manager.RemoveWaitCursor += remove;
            manager.JobsQueued += queued;
            manager.JobSuccess += success;
            manager.JobError += error;
            try
            {
                queue(manager);
                Assert.True(done.Wait(TimeSpan.FromSeconds(30)), "jobs did not end");
                return ended;
            }
            finally
            {
                manager.AddWaitCursor -= add;
                manager.RemoveWaitCursor -= remove;
                manager.JobsQueued -= queued;
                manager.JobSuccess -= success;
                manager.JobError -= error;
            }
        }
    }
}
