/*
 * Permission refusal, derived from ActionNotPermittedException, with a fixed message about
 * uploading to this place.
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class NotAllowedToUploadHereException : ActionNotPermittedException
    {
        public NotAllowedToUploadHereException() : base("You are not permitted to upload to this place.")
        {
        }
    }
}
