/*
 * Exception with a fixed message saying the connection-settings registry key could not be created
 * or opened.
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class RegistryException : UserVisableException
    {
        public RegistryException() : base("Unable to create/open registry key:\nHKCU\\Software\\DorreTro\\Upload Tool\n for connection settings.\nPlease contact your system administrator for assistance.")
        {
        }
    }
}
