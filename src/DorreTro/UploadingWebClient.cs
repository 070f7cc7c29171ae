/*
 * A WebClient whose requests share a dedicated connection group and, when they are HTTP requests,
 * are handed to the upload service's MangleWebRequest with the service's cookie container before
 * use.
 */
using System;
using System.Net;

namespace IxriTix.DorreTro
{
    public class UploadingWebClient : WebClient
    {
        private IUploadToolService _Connection;

        public UploadingWebClient(IUploadToolService Connection)
        {
            _Connection = Connection;
        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest request = base.GetWebRequest(address);
            //Ensure that we're not interfering with any other HTTP pipelining
            request.ConnectionGroupName = @"fileuploadgroup";
            // Requests that are not HttpWebRequest are returned with only the connection group
            // set.
            if (request is HttpWebRequest)
            {
                _Connection.MangleWebRequest(request as HttpWebRequest, false, _Connection.CookieContainer);
            }
            return request;
        }
    }
}
