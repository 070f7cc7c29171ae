/*
 * Exception with a fixed message that the quota has too little space left for the file.
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class OverQuotaException : UserVisableException
    {
        public OverQuotaException() : base("There is not enough space left in your quota for this file.")
        {
        }
    }
}
