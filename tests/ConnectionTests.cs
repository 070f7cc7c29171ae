using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using IxriTix.DorreTro;
using IxriTix.JobManager;
using Xunit;

namespace IxriTix.Tests
{
    public class ConnectionTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens, so each instance gets a fresh folder
        /// and parallel tests cannot collide.
        /// </summary>
        private readonly string _local = Path.Combine(Path.GetTempPath(), "local-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The tree is Holiday/a.txt (5 bytes, "hello"), Holiday/Day1/b.bin (5 bytes, including 0
        /// and 255 to check a binary round trip) and Holiday/Thumbs.db. The upload tests expect
        /// Thumbs.db to stay behind.
        /// </summary>
        public ConnectionTests()
        {
            Directory.CreateDirectory(Path.Combine(_local, "Holiday", "Day1"));
            File.WriteAllText(Path.Combine(_local, "Holiday", "a.txt"), "hello");
            File.WriteAllBytes(Path.Combine(_local, "Holiday", "Day1", "b.bin"), new byte[] { 1, 2, 3, 0, 255 });
            File.WriteAllText(Path.Combine(_local, "Holiday", "Thumbs.db"), "thumbs");
        }

        /// <summary>
        /// xUnit calls this after each test, so the recursive delete removes the whole local tree
        /// every time.
        /// </summary>
        public void Dispose()
        {
            Directory.Delete(_local, true);
        }

        private static AlbumSummary Album(Connection connection, string name)
        {
            // Single throws when no root album, or more than one, has the name, so the helper also
            // checks that the name is unique.
            return connection.RootAlbums.Single(a => a.m_strName == name);
        }

        private FileSystemInfo[] Holiday
        {
            // Passes the whole Holiday folder as one entry, so UploadFiles has to walk into it on
            // its own.
            get { return new FileSystemInfo[] { new DirectoryInfo(Path.Combine(_local, "Holiday")) }; }
        }

        private static void AssertSucceeded(System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<IJob, Exception>> ended)
        {
            // Each pair is a job and the exception it ended with, and null means it finished
            // without error. An empty list passes as well.
            Assert.All(ended, e => Assert.Null(e.Value));
        }

        /// <summary>
        /// An HTTP proxy on a free loopback port: it answers 407 until a request carries
        /// Proxy-Authorization, then forwards it to the stand-in with the stand-in's own Host and
        /// closes the connection. Each request's Proxy-Authorization, or an empty string, goes into
        /// seen.
        /// </summary>
        private static TcpListener StartProxy(int port, List<string> seen)
        {
            // Port 0 lets the OS pick a free port, and the test reads it back from LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // The thread is a background thread, so it cannot keep the test process alive. It ends
            // when Stop makes AcceptTcpClient throw SocketException.
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        using (TcpClient client = listener.AcceptTcpClient())
                        using (NetworkStream stream = client.GetStream())
                        {
                            // Every request the client sends on the connection, until it closes it: it asks again
                            // on the same connection after a 407, and keeps it for the next request.
                            while (true)
                            {
                                // Reading one byte at a time stops exactly at the blank line, so
                                // no body bytes are taken as header.
                                string head = "";
                                for (int next; !head.EndsWith("\r\n\r\n") && (next = stream.ReadByte()) >= 0; )
                                    head += (char)next;
                                // The client closed the connection before sending a full header,
                                // so the proxy leaves this connection and waits for the next one.
                                if (!head.EndsWith("\r\n\r\n"))
                                    break;
                                Match length = Regex.Match(head, "^Content-Length: (\\d+)", RegexOptions.Multiline | RegexOptions.IgnoreCase);
                                // A line "Content-Length: 512" gives a 512-byte buffer, and a
                                // missing header gives an empty body.
                                byte[] body = new byte[length.Success ? int.Parse(length.Groups[1].Value) : 0];
                                // Read may return fewer bytes than asked for, so the loop repeats
                                // until the buffer is full.
                                for (int read = 0; read < body.Length; read += stream.Read(body, read, body.Length - read))
                                {
                                }
                                // In Multiline mode $ matches before \n, so the pattern consumes
                                // the \r to keep it out of the value. When no header matches, the
                                // group's Value is "", which marks an unauthenticated request.
                                string authorization = Regex.Match(head, "^Proxy-Authorization: (.*)\r$", RegexOptions.Multiline | RegexOptions.IgnoreCase).Groups[1].Value;
                                lock (seen)
                                    seen.Add(authorization);
                                if (authorization == "")
                                {
                                    // Content-Length 0 keeps the connection open, and continue
                                    // reads the client's retried request on the same connection.
                                    byte[] challenge = Encoding.ASCII.GetBytes("HTTP/1.1 407 Proxy Authentication Required\r\nProxy-Authenticate: Basic realm=\"proxy\"\r\nContent-Length: 0\r\n\r\n");
                                    stream.Write(challenge, 0, challenge.Length);
                                    continue;
                                }

                                head = Regex.Replace(head, "^(Host|Connection|Proxy-[^:]*): .*\r\n", "", RegexOptions.Multiline | RegexOptions.IgnoreCase);
                                head = Regex.Replace(head, "^(\\S+ )http://[^/]+", "$1").Replace("\r\n\r\n", "\r\nHost: localhost:" + port + "\r\nConnection: close\r\n\r\n");
                                using (TcpClient server = new TcpClient("127.0.0.1", port))
                                using (NetworkStream forward = server.GetStream())
                                {
                                    // The ASCII header is followed by the raw body bytes,
                                    // unchanged.
                                    byte[] request = Encoding.ASCII.GetBytes(head).Concat(body).ToArray();
                                    forward.Write(request, 0, request.Length);
                                    forward.CopyTo(stream);
                                }
                            }
                        }
                    }
                }
                catch (SocketException)
                {
                    // The test has stopped the proxy.
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        [Fact]
        public void LogsInAndBrowsesAlbumsAndFiles()
        {
            using (var standIn = new StandIn(StandIn.Trips))
            {
                // Per the checks below, the Trips seed holds the root albums Notes and Trips, and
                // Trips holds the album Spain and the 3-byte map.jpg.
                Connection connection = standIn.Connect();

                Assert.Equal(StandIn.User, connection.UserName);
                // The names are sorted so the test does not depend on the order the server lists
                // albums in.
                Assert.Equal(new[] { "Notes", "Trips" }, connection.RootAlbums.Select(a => a.m_strName).OrderBy(n => n));
                AlbumSummary trips = Album(connection, "Trips");
                Assert.Equal(new[] { "Spain" }, connection.GetChildAlbums(trips.m_nAlbumID).Select(a => a.m_strName));
                AssetSummary map = connection.GetChildAssets(trips.m_nAlbumID).Single();
                Assert.Equal("map.jpg", map.m_strFilename);
                Assert.Equal(3, map.m_nFilesize);
            }
        }

        [Fact]
        public void CreatesRenamesAndDeletesAnAlbum()
        {
            using (var standIn = new StandIn())
            {
                Connection connection = standIn.Connect();
                Assert.Empty(connection.RootAlbums);

                // Exactly one job ends, and its Result is the new album's summary, which the next
                // steps need.
                var films = (AlbumSummary)StandIn.RunJobs(connection, 1, m => m.CreateNewRootAlbum("Films")).Single().Key.Result;
                var old = (AlbumSummary)StandIn.RunJobs(connection, 1, m => m.CreateNewSubAlbum(films, "Old")).Single().Key.Result;
                Assert.True(Directory.Exists(standIn.PathOf("Films/Old")));

                AssertSucceeded(StandIn.RunJobs(connection, 1, m => m.RenameAlbum(old, "Classic")));
                Assert.True(Directory.Exists(standIn.PathOf("Films/Classic")));
                Assert.False(Directory.Exists(standIn.PathOf("Films/Old")));
                // Asking for the children again shows that the server itself holds the new name.
                Assert.Equal("Classic", connection.GetChildAlbums(films.m_nAlbumID).Single().m_strName);

                // Deleting Films also has to remove its sub-album Classic, since the whole Films
                // folder is checked as gone.
                AssertSucceeded(StandIn.RunJobs(connection, 1, m => m.DeleteAlbum(films)));
                Assert.False(Directory.Exists(standIn.PathOf("Films")));
                Assert.Empty(connection.RootAlbums);
            }
        }

        [Fact]
        public void RenamesAndDeletesAFile()
        {
            using (var standIn = new StandIn(StandIn.Trips))
            {
                Connection connection = standIn.Connect();
                AlbumSummary trips = Album(connection, "Trips");
                AssetSummary map = connection.GetChildAssets(trips.m_nAlbumID).Single();

                // The renamed summary is what DeleteAsset gets afterwards. The content "map" is
                // the 3 bytes the seed reported.
                var plan = (AssetSummary)StandIn.RunJobs(connection, 1, m => m.RenameAsset(map, "plan.jpg")).Single().Key.Result;
                Assert.Equal("map", File.ReadAllText(standIn.PathOf("Trips/plan.jpg")));
                Assert.Equal("plan.jpg", connection.GetChildAssets(trips.m_nAlbumID).Single().m_strFilename);

                AssertSucceeded(StandIn.RunJobs(connection, 1, m => m.DeleteAsset(plan)));
                Assert.False(File.Exists(standIn.PathOf("Trips/plan.jpg")));
                Assert.Empty(connection.GetChildAssets(trips.m_nAlbumID));
            }
        }

        [Fact]
        public void UploadsAFolderIntoAnAlbumAndAsATopLevelAlbum()
        {
            using (var standIn = new StandIn(StandIn.Trips))
            {
                Connection connection = standIn.Connect();
                AlbumSummary trips = Album(connection, "Trips");
                // The server tree has loaded what an album holds before anything is dropped on it.
                connection.GetChildAlbums(trips.m_nAlbumID);

                // The same Holiday tree is uploaded once into Trips and once as a top-level album
                // (album null, flag true).
                AssertSucceeded(StandIn.RunJobs(connection, 4, m => m.UploadFiles(Holiday, trips, false)));
                AssertSucceeded(StandIn.RunJobs(connection, 4, m => m.UploadFiles(Holiday, null, true)));

                foreach (string album in new[] { "Trips/Holiday", "Holiday" })
                {
                    Assert.Equal("hello", File.ReadAllText(standIn.PathOf(album + "/a.txt")));
                    Assert.Equal(new byte[] { 1, 2, 3, 0, 255 }, File.ReadAllBytes(standIn.PathOf(album + "/Day1/b.bin")));
                    // Thumbs.db is left out in both uploads.
                    Assert.False(File.Exists(standIn.PathOf(album + "/Thumbs.db")));
                }
                AlbumSummary holiday = connection.GetChildAlbums(trips.m_nAlbumID).Single(a => a.m_strName == "Holiday");
                // Single holds because b.bin lives in Day1 and Thumbs.db was never sent.
                Assert.Equal("a.txt", connection.GetChildAssets(holiday.m_nAlbumID).Single().m_strFilename);
                Assert.Contains(connection.RootAlbums, a => a.m_strName == "Holiday");
            }
        }

        [Fact]
        public void ReadsTheQuota()
        {
            // The seed holds only map.jpg at 3 bytes, so Used is 3, Free is 1000 - 3 = 997, and
            // there is one file.
            using (var standIn = new StandIn(StandIn.Trips, "--quota", "1000"))
            {
                QuotaDetails quota = standIn.Connect().Quota;
                // The quota values are checked only after this explicit refresh.
                quota.RefreshQuotaFromServer();

                Assert.Equal(1000, quota.Total);
                Assert.Equal(3, quota.Used);
                Assert.Equal(997, quota.Free);
                Assert.Equal(1, quota.NumberOfFiles);
            }
        }

        [Fact]
        public void ReadsWhereMyPicturesAndPendingFilesLead()
        {
            using (var standIn = new StandIn())
            {
                Connection connection = standIn.Connect();
                connection.MyPictures(out MyPicturesButtonDetails myPictures);
                connection.PendingFiles(out PendingFilesButtonDetails pending);

                Assert.Equal("http://localhost:" + standIn.Port + "/mypictures.tlxr", myPictures.m_strURL);
                Assert.Equal("http://localhost:" + standIn.Port + "/pendingfiles.tlxr", pending.m_strURL);
            }
        }

        [Fact]
        public void DisposeLogsOut()
        {
            using (var standIn = new StandIn())
            {
                standIn.Connect().Dispose();

                // The test polls up to 50 times at 100 ms, about 5 s in all, so a logout that
                // reaches the server after Dispose returns still counts.
                for (int i = 0; i < 50 && standIn.Server.SessionCount > 0; i++)
                    Thread.Sleep(100);
                Assert.Equal(0, standIn.Server.SessionCount);
            }
        }

        [Fact]
        public void AWrongPasswordOrUserIsRefused()
        {
            using (var standIn = new StandIn())
            {
                // A wrong password and an unknown user give two different exceptions.
                Assert.Throws<AccessDeniedException>(() => standIn.Connect(password: "wrong"));
                Assert.Throws<UserNotFoundException>(() => standIn.Connect(user: "nobody"));
            }
        }

        [Fact]
        public void AGenericCodeFromTheServerBecomesItsException()
        {
            using (var standIn = new StandIn("--api-result", "TRIAL_EXPIRED"))
            {
                Assert.Throws<TrialExpiredException>(() => standIn.Connect());
            }
        }

        [Fact]
        public void ATimedOutSessionLogsInAgain()
        {
            using (var standIn = new StandIn(StandIn.Trips, "--session-timeout", "1"))
            {
                Connection connection = standIn.Connect();
                Thread.Sleep(1500);

                // After the 1500 ms pause the two seeded root albums still come back, so the
                // expired session does not surface as an error.
                Assert.Equal(2, connection.RootAlbums.Count());
            }
        }

        [Fact]
        public void AFileOverTheLargestSizeFailsWithoutReachingTheServer()
        {
            using (var standIn = new StandIn(StandIn.Trips, "--max-file-size", "4"))
            {
                Connection connection = standIn.Connect();
                var file = new FileSystemInfo[] { new FileInfo(Path.Combine(_local, "Holiday", "a.txt")) };

                var ended = StandIn.RunJobs(connection, 1, m => m.UploadFiles(file, Album(connection, "Trips"), false));

                Assert.IsType<FileTooBigException>(ended.Single().Value);
                Assert.False(File.Exists(standIn.PathOf("Trips/a.txt")));
            }
        }

        [Fact]
        public void AFailedFolderJobSkipsWhatIsInsideIt()
        {
            // The setup creates Trips/Holiday on the server, so creating a Holiday album inside
            // Trips must fail.
            using (var standIn = new StandIn(s => Directory.CreateDirectory(s.PathOf("Trips/Holiday"))))
            {
                Connection connection = standIn.Connect();
                connection.GetChildAlbums(Album(connection, "Trips").m_nAlbumID);

                var ended = StandIn.RunJobs(connection, 4, m => m.UploadFiles(Holiday, Album(connection, "Trips"), false));

                // Only the Holiday folder job fails, and every other ended job is marked Skipped
                // rather than run.
                Assert.IsType<BadAlbumDetailsException>(ended.Single(e => e.Key.FileName == "Holiday").Value);
                Assert.All(ended.Where(e => e.Key.FileName != "Holiday"), e => Assert.Equal(JobStatus.Skipped, e.Key.Status));
                Assert.False(File.Exists(standIn.PathOf("Trips/Holiday/a.txt")));
            }
        }

        [Fact]
        public void ANewerVersionMayBeIgnoredOnlyWhileCompatible()
        {
            // The callback always asks to ignore the mismatch.
            Connection.VersionMismatchCallBack ignore = (sender, args, data) => args.Ignore = true;

            using (var standIn = new StandIn("--latest-version", "7.0.0.0", "--compatible", "true"))
            {
                // With --compatible true, ignoring the newer version lets Connect return a
                // connection.
                Assert.NotNull(standIn.Connect(versionCallBack: ignore));
            }
            using (var standIn = new StandIn("--latest-version", "7.0.0.0", "--compatible", "false"))
            {
                // With --compatible false, Connect throws even though the callback set Ignore.
                Assert.Throws<VersionMismatchException>(() => standIn.Connect(versionCallBack: ignore));
            }
        }

        [Fact]
        public void AnOldServiceOrNoServerIsAConnectionError()
        {
            int port;
            using (var standIn = new StandIn("--service-version", "1.1"))
            {
                Assert.Throws<ConnectionErrorException>(() => standIn.Connect());
                port = standIn.Port;
            }
            // With nothing listening on the port, construction fails with the same exception as a
            // too-old service version.
            Assert.Throws<ConnectionErrorException>(() => new Connection("localhost", StandIn.User, StandIn.Password, port, false, null, null));
        }

        [Fact]
        public void AProxyThatAsksForAPasswordGetsTheConnectionsCredentials()
        {
            // Environment variables are process-wide, so the old values are saved and restored in
            // finally.
            string proxySetting = Environment.GetEnvironmentVariable("http_proxy");
            string authSetting = Environment.GetEnvironmentVariable("IMS_HTTP_AUTH");
            var seen = new List<string>();
            using (var standIn = new StandIn(StandIn.Trips))
            {
                TcpListener proxy = StartProxy(standIn.Port, seen);
                try
                {
                    // Mono sends no request for localhost through a proxy.
                    Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)proxy.LocalEndpoint).Port + "/");
                    Environment.SetEnvironmentVariable("IMS_HTTP_AUTH", "proxyuser:proxypw");
                    using (var connection = new Connection("ims.example", StandIn.User, StandIn.Password, standIn.Port, false, null, null))
                    {
                        Assert.Equal(new[] { "Notes", "Trips" }, connection.RootAlbums.Select(a => a.m_strName).OrderBy(n => n));
                    }
                    // seen holds "" for each challenged request and the Basic value built from
                    // IMS_HTTP_AUTH for each retry.
                    Assert.Contains("Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("proxyuser:proxypw")), seen);
                }
                finally
                {
                    // Setting a variable to null removes it, so a variable that was unset before
                    // stays unset.
                    Environment.SetEnvironmentVariable("http_proxy", proxySetting);
                    Environment.SetEnvironmentVariable("IMS_HTTP_AUTH", authSetting);
                    // Stop makes the proxy thread's AcceptTcpClient throw, which ends the thread.
                    proxy.Stop();
                }
            }
        }
    }
}
