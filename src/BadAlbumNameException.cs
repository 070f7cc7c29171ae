/*
 * Thrown when the server rejects an album name; the message is fixed.
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class BadAlbumNameException : UserVisableException
    {
        public BadAlbumNameException() : base("The server does not accept this album name.")
        {
        }
    }
}
