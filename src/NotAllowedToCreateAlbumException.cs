/*
 * Permission refusal, derived from ActionNotPermittedException, with a fixed message about
 * creating top-level albums.
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class NotAllowedToCreateAlbumException : ActionNotPermittedException
    {
        public NotAllowedToCreateAlbumException() : base("You are not permitted to create top-level albums.")
        {
        }
    }
}
