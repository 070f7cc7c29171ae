/*
 * Exception with a fixed message that there is no media server site at the given address.
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class NoIMSSiteException : UserVisableException
    {
        public NoIMSSiteException() : base("There is no media server site at this address.")
        {
        }
    }
}
