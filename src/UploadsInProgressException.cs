/*
 * User-visible error with a fixed message asking the user to wait until the uploads to this album
 * have finished.
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class UploadsInProgressException : UserVisableException
    {
        public UploadsInProgressException() : base("Uploads to this album are still in progress. Please try again when they have finished.")
        {
        }
    }
}
