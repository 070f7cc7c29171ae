// Stand-in for the IMS media server (not the real server): reads the file out of a
// multipart/form-data post, as WebClient.UploadFile sends it.
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace ImsServer
{
    public static class Multipart
    {
        /// <summary>
        /// The bytes of the first part, and its file name; null when the body is not multipart.
        /// </summary>
        public static byte[] FirstFile(string contentType, byte[] body, out string fileName)
        {
            fileName = null;
            Match boundary = Regex.Match(contentType ?? "", "boundary=\"?([^\";]+)\"?");
            if (!boundary.Success)
                return null;
            byte[] delimiter = Encoding.ASCII.GetBytes("--" + boundary.Groups[1].Value);
            byte[] closing = Encoding.ASCII.GetBytes("\r\n--" + boundary.Groups[1].Value);
            byte[] headerEnd = Encoding.ASCII.GetBytes("\r\n\r\n");

            int start = IndexOf(body, delimiter, 0);
            int dataStart = start < 0 ? -1 : IndexOf(body, headerEnd, start);
            if (dataStart < 0)
                return null;
            string headers = Encoding.UTF8.GetString(body, start, dataStart - start);
            dataStart += headerEnd.Length;
            int dataEnd = IndexOf(body, closing, dataStart);
            if (dataEnd < 0)
                return null;

            Match name = Regex.Match(headers, "filename=\"([^\"]*)\"");
            if (name.Success)
                fileName = name.Groups[1].Value;
            byte[] data = new byte[dataEnd - dataStart];
            Array.Copy(body, dataStart, data, 0, data.Length);
            return data;
        }

        private static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = from; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                    j++;
                if (j == pattern.Length)
                    return i;
            }
            return -1;
        }
    }
}
