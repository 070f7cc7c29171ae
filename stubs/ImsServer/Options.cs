// Stand-in for the IMS media server (not the real server): its command line.
using System;
using System.Collections.Generic;

namespace ImsServer
{
    public class Options
    {
        public int Port = 8080;
        public string User = "demo";
        public string Password = "demo";
        public string Folder = "ims-data";
        public long Quota = 1L << 30;
        public string LatestVersion = "6.1.2.2";
        public string LatestUrl = "http://localhost/download";
        public bool Compatible = true;
        public string ServiceVersion = "1.2";
        public long MaxFileSize = 100L << 20;
        public int SessionTimeout = 3600;
        public string ApiResult = "OK";

        public const string Usage =
            "ImsServer.exe --port N --user NAME --password PW --folder DIR [--quota BYTES]\n" +
            "  [--latest-version V] [--latest-url URL] [--compatible true|false] [--service-version V]\n" +
            "  [--max-file-size BYTES] [--session-timeout SECONDS] [--api-result CODE]";

        public static Options Parse(string[] args)
        {
            var values = new Dictionary<string, string>();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (!args[i].StartsWith("--"))
                    throw new ArgumentException("unexpected " + args[i]);
                values[args[i].Substring(2)] = args[i + 1];
            }
            if (args.Length % 2 != 0)
                throw new ArgumentException("no value for " + args[args.Length - 1]);

            var o = new Options();
            foreach (var pair in values)
            {
                string v = pair.Value;
                switch (pair.Key)
                {
                    case "port": o.Port = int.Parse(v); break;
                    case "user": o.User = v; break;
                    case "password": o.Password = v; break;
                    case "folder": o.Folder = v; break;
                    case "quota": o.Quota = long.Parse(v); break;
                    case "latest-version": o.LatestVersion = v; break;
                    case "latest-url": o.LatestUrl = v; break;
                    case "compatible": o.Compatible = bool.Parse(v); break;
                    case "service-version": o.ServiceVersion = v; break;
                    case "max-file-size": o.MaxFileSize = long.Parse(v); break;
                    case "session-timeout": o.SessionTimeout = int.Parse(v); break;
                    case "api-result": o.ApiResult = v; break;
                    default: throw new ArgumentException("unknown option --" + pair.Key);
                }
            }
            return o;
        }
    }
}
