/*
 * Exception with a fixed message that the server could not start its upload service.
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class InitialisationErrorException : UserVisableException
    {
        public InitialisationErrorException() : base("The server could not start the upload service. Please try again later.")
        {
        }
    }
}
