/*
 * Permission refusal, derived from ActionNotPermittedException, with a fixed message about
 * deleting this sub-album.
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class NotAllowedToDeleteSubAlbumException : ActionNotPermittedException
    {
        public NotAllowedToDeleteSubAlbumException() : base("You are not permitted to delete this sub-album.")
        {
        }
    }
}
