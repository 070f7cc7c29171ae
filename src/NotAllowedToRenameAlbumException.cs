/*
 * Permission refusal, derived from ActionNotPermittedException, with a fixed message about
 * renaming this album.
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class NotAllowedToRenameAlbumException : ActionNotPermittedException
    {
        public NotAllowedToRenameAlbumException() : base("You are not permitted to rename this album.")
        {
        }
    }
}
