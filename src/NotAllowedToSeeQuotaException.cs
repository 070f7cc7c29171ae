/*
 * Permission refusal, derived from ActionNotPermittedException, with a fixed message about seeing
 * the quota.
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class NotAllowedToSeeQuotaException : ActionNotPermittedException
    {
        public NotAllowedToSeeQuotaException() : base("You are not permitted to see the quota.")
        {
        }
    }
}
