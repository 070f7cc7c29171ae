/*
 * Permission refusal, derived from ActionNotPermittedException, with a fixed message about
 * renaming this file.
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class NotAllowedToRenameAssetException : ActionNotPermittedException
    {
        public NotAllowedToRenameAssetException() : base("You are not permitted to rename this file.")
        {
        }
    }
}
