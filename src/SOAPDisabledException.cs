/*
 * Exception with a fixed message that the server's upload service is switched off.
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class SOAPDisabledException : UserVisableException
    {
        public SOAPDisabledException() : base("The upload service is switched off on this server.")
        {
        }
    }
}
