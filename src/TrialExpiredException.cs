/*
 * User-visible error with a fixed message reporting that the site's trial period has expired.
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class TrialExpiredException : UserVisableException
    {
        public TrialExpiredException() : base("The trial period of this site has expired.")
        {
        }
    }
}
