/*
 * Permission refusal, derived from ActionNotPermittedException, with a fixed message about
 * uploading any files.
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class NotAllowedToUploadException : ActionNotPermittedException
    {
        public NotAllowedToUploadException() : base("You are not permitted to upload files.")
        {
        }
    }
}
