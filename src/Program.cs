/*
 * Starts the WinForms application and records crashes. Main sets process-wide HTTP options, runs
 * mainForm and hands any exception that escapes the message loop to DumpError. DumpError turns an
 * exception chain into one XML message and appends it as a single line to error.xml in the user's
 * application data folder. It shares one lazily opened writer across calls and takes a mutex
 * around each write.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Net;
using System.Threading;

namespace IxriTix
{
    static class Program
    {
        private static Mutex _errorMutex = new Mutex();
        private static StreamWriter _errorLog;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Turn off Expect-100
            ServicePointManager.Expect100Continue = false;

            // Make sure we use TLS 1.2
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            try
            {
                Application.Run(new mainForm());
            }
            catch (Exception e)
            {
                DumpError(e);
            }
        }

        public static void DumpError(Exception e)
        {
            XmlDocument document = new XmlDocument();
            XmlElement element = document.CreateElement("message");
            document.AppendChild(element);

            // Add in user and server as attributes
            XmlElement user = document.CreateElement("user");
            // The settings may fail to load; the report is still written, only without these
            // attributes.
            try
            {
                user.SetAttribute("user", Properties.RegistrySettings.Default.Username);
                user.SetAttribute("server", Properties.RegistrySettings.Default.Server);
            }
            catch (Exception) { }
            element.AppendChild(user);

            XmlElement exceptions = document.CreateElement("exceptions");
            element.AppendChild(exceptions);

            int counter = 0;
            // Walks the InnerException chain starting from the outermost exception at index 0; an
            // exception with one inner exception gives indices 0 and 1.
            while (e != null)
            {
                XmlElement ex = document.CreateElement("exception");
                ex.SetAttribute("index", counter.ToString());
                exceptions.AppendChild(ex);

                XmlElement value = document.CreateElement("value");
                value.InnerText = e.Message;
                ex.AppendChild(value);

                XmlElement inner = document.CreateElement("tostring");
                inner.InnerText = e.ToString();
                ex.AppendChild(inner);

                XmlElement stack = document.CreateElement("backtrace");
                stack.InnerText = e.StackTrace;
                ex.AppendChild(stack);

                ++counter;
                e = e.InnerException;
            }

            // The mutex is unnamed, so it orders writers within this process only; the null check
            // inside it opens the file just once.
            _errorMutex.WaitOne();
            try
            {
                if (_errorLog == null)
                {
                    string filename = Path.Combine(Application.UserAppDataPath, "error.xml");
                    // This constructor overwrites any existing file, so each run's log starts
                    // empty, and the writer stays open for the rest of the process.
                    _errorLog = new StreamWriter(filename);
                }
                _errorLog.Write(document.OuterXml + "\n");
                // Flushing each message writes it out of the writer's buffer, because the writer
                // is never closed.
                _errorLog.Flush();
            }
            finally
            {
                _errorMutex.ReleaseMutex();
            }
        } 
    }
}
