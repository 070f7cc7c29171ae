/*
 * Permission refusal, derived from ActionNotPermittedException, with a fixed message about
 * deleting this album.
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class NotAllowedToDeleteAlbumException : ActionNotPermittedException
    {
        public NotAllowedToDeleteAlbumException() : base("You are not permitted to delete this album.")
        {
        }
    }
}
