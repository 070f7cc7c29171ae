using System;

namespace IxriTix
{
    /// <summary>
    /// Base of every NotAllowedTo... exception, so one catch shows the message of each.
    /// </summary>
    [Serializable]
    public class ActionNotPermittedException : UserVisableException
    {
        public ActionNotPermittedException() : base("You are not permitted to do that.")
        {
        }

        protected ActionNotPermittedException(string message) : base(message)
        {
        }
    }
}
