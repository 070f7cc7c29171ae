/*
 * Thrown when the server cannot find the requested file; the message is fixed.
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class AssetNotFoundException : UserVisableException
    {
        public AssetNotFoundException() : base("The file could not be found on the server.")
        {
        }
    }
}
