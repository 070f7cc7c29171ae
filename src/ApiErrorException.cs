/*
 * Thrown when the server reports that it could not handle a request.
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class ApiErrorException : UserVisableException
    {
        public ApiErrorException() : base("The server could not handle the request.")
        {
        }
    }
}
