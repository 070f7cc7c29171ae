/*
 * Plain Exception subclass whose only constructor sets the fixed message "Cancelled".
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class UploadCancelledException : Exception
    {
        public UploadCancelledException() : base("Cancelled")
        {
        }
    }
}
