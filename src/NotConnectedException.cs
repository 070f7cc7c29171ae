/*
 * Exception with a fixed message that no server connection exists.
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class NotConnectedException : UserVisableException
    {
        public NotConnectedException() : base("Not connected to a server.")
        {
        }
    }
}
