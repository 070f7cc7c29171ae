// Stand-in for the IMS media server (not the real server): a console program that serves the
// upload tool's SOAP calls and uploads on 127.0.0.1, keeping albums and files in a folder.
using System;
using System.Threading;

namespace ImsServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Options options;
            try
            {
                options = Options.Parse(args);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                Console.Error.WriteLine(Options.Usage);
                return 2;
            }

            using (var server = new Server(options))
            {
                server.Start();
                Console.WriteLine("IMS stand-in on http://127.0.0.1:{0}/ keeping files in {1}", options.Port, server.Store.Root);
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
