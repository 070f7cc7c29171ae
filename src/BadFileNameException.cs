/*
 * Thrown when the server rejects a file name; the message is fixed.
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class BadFileNameException : UserVisableException
    {
        public BadFileNameException() : base("The server does not accept this file name.")
        {
        }
    }
}
