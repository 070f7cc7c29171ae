/*
 * Permission refusal, derived from ActionNotPermittedException, with a fixed message about
 * renaming this sub-album.
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class NotAllowedToRenameSubAlbumException : ActionNotPermittedException
    {
        public NotAllowedToRenameSubAlbumException() : base("You are not permitted to rename this sub-album.")
        {
        }
    }
}
