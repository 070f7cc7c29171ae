/*
 * Exception with a fixed message passing on an internal error reported by the server.
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class InternalErrorException : UserVisableException
    {
        public InternalErrorException() : base("The server reported an internal error.")
        {
        }
    }
}
