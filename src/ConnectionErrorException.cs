/*
 * Connection failure exception that passes the action text to its base and records whether a proxy
 * was used.
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class ConnectionErrorException : UserVisableException
    {
        public bool UsingProxy
        {
            get { return _usingProxy; }
        }

        public ConnectionErrorException(string action, bool usingProxy) : base(action)
        {
            _usingProxy = usingProxy;
        }

        private bool _usingProxy;
    }

}
