/*
 * Exception with a fixed message that the server session has timed out.
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class SessionTimeOutException : UserVisableException
    {
        public SessionTimeOutException() : base("Your session on the server has timed out.")
        {
        }
    }
}
