/*
 * Thrown when an album cannot be deleted because it holds blocked images.
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class AlbumHasBlockedImagesException : UserVisableException
    {
        public AlbumHasBlockedImagesException() : base("The album holds blocked images, so it cannot be deleted.")
        {
        }
    }
}
