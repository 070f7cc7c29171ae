/*
 * Exception with a fixed message shown to the user, refusing an upload because of its file type.
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class FileTypeNotAllowedException : UserVisableException
    {
        public FileTypeNotAllowedException() : base("Files of this type may not be uploaded.")
        {
        }
    }
}
