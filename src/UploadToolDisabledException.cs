/*
 * User-visible error with a fixed message saying the server has its upload tool switched off.
 */
using System;

namespace IxriTix
{
    [Serializable]
    public class UploadToolDisabledException : UserVisableException
    {
        public UploadToolDisabledException() : base("The upload tool is switched off on this server.")
        {
        }
    }
}
