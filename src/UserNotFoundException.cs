/*
 * User-visible error with a fixed message for a user name that the server did not recognise.
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class UserNotFoundException : UserVisableException
    {
        public UserNotFoundException() : base("The user name was not recognised by the server.")
        {
        }
    }
}
