/*
 * Plain Exception subclass with no custom message or extra state.
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class VersionMismatchException : Exception
    {
        public VersionMismatchException()
        {
        }
    }
}
