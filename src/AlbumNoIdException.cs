/*
 * Thrown when an action needs an album but none was given.
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class AlbumNoIdException : UserVisableException
    {
        public AlbumNoIdException() : base("No album was given for this action.")
        {
        }
    }
}
