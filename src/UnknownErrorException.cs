/*
 * User-visible error with a fixed message for a server reply that could not be understood.
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class UnknownErrorException : UserVisableException
    {
        public UnknownErrorException() : base("The server gave an answer that was not understood.")
        {
        }
    }
}
