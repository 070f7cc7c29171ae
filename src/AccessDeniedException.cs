/*
 * Thrown when login fails; passes a fixed message to UserVisableException.
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class AccessDeniedException : UserVisableException
    {
        public AccessDeniedException() : base("The password is incorrect, or this account may not log in.")
        {
        }
    }
}
