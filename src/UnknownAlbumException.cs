/*
 * Exception with a fixed internal-error message about accessing an unknown album.
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class UnknownAlbumException : UserVisableException
    {
        public UnknownAlbumException() : base("Internal error - attempted to access an unknown album.")
        {
        }
    }
}
