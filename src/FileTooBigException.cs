/*
 * Exception whose message reports the maximum file size, formatted by FormatFileSize.Format.
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class FileTooBigException : UserVisableException
    {
        public FileTooBigException(long maxFileSize) : base(String.Format("File is too large. (Maximum {0})", FormatFileSize.Format(maxFileSize)))
        {
        }
    }
}
