/*
 * Permission refusal, derived from ActionNotPermittedException, with a fixed message about
 * deleting this file.
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class NotAllowedToDeleteAssetException : ActionNotPermittedException
    {
        public NotAllowedToDeleteAssetException() : base("You are not permitted to delete this file.")
        {
        }
    }
}
