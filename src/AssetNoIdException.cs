/*
 * Thrown when an action needs a file but none was given.
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class AssetNoIdException : UserVisableException
    {
        public AssetNoIdException() : base("No file was given for this action.")
        {
        }
    }
}
