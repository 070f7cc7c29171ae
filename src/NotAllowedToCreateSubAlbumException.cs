/*
 * Permission refusal, derived from ActionNotPermittedException, with a fixed message about
 * creating an album at this place.
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class NotAllowedToCreateSubAlbumException : ActionNotPermittedException
    {
        public NotAllowedToCreateSubAlbumException() : base("You are not permitted to create an album here.")
        {
        }
    }
}
