/*
 * User-visible error with a fixed message for a server that could not store an uploaded file.
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class UploadFailedException : UserVisableException
    {
        public UploadFailedException() : base("The server could not store the uploaded file.")
        {
        }
    }
}
