/*
 * Thrown when the server cannot find the requested album; the message is fixed.
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class AlbumNotFoundException : UserVisableException
    {
        public AlbumNotFoundException() : base("The album could not be found on the server.")
        {
        }
    }
}
