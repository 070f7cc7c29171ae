/*
 * Exception with a fixed message that a blocked image cannot be deleted.
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class ImageIsBlockedException : UserVisableException
    {
        public ImageIsBlockedException() : base("The image is blocked, so it cannot be deleted.")
        {
        }
    }
}
