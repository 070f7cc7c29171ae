/*
 * Thrown when the server rejects an album's name or description, with a fixed message.
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class BadAlbumDetailsException : UserVisableException
    {
        public BadAlbumDetailsException() : base("The server does not accept this album name or description.")
        {
        }
    }
}
