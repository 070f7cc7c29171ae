/*
 * Exception with a fixed message that the user is not logged in.
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class NoLoginException : UserVisableException
    {
        public NoLoginException() : base("You are not logged in to the server.")
        {
        }
    }
}
