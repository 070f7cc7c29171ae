/*
 * Supplies credentials for HTTP authentication challenges, choosing a source by the requested
 * scheme. The constructor records the target URI and the system proxy's URI for it, so
 * GetCredential can tell host challenges from proxy challenges. For basic and digest, user info
 * embedded in the challenged URI wins; otherwise an environment variable is read, one for the host
 * and one for the proxy. Integrated schemes get the process's default credentials, and anything
 * unresolved falls through to a fixed fallback credential.
 */
using System;
using System.Net;

namespace IxriTix.DorreTro
{
    public class CredentialsProvider : ICredentials
    {
        Uri _Uri;
        Uri _UriProxy;
        bool _AuthRequired;

        public CredentialsProvider(Uri uri)
        {
            _Uri = uri;

            IWebProxy proxy = WebRequest.GetSystemWebProxy();
            if (proxy != null)
            {
                // The proxy URI is kept only for the equality test in GetCredential that selects
                // the proxy environment variable.
                _UriProxy = proxy.GetProxy(uri);
            }
        }

        public bool AuthRequired
        {
            get { return _AuthRequired; }
        }

        public NetworkCredential GetCredential(Uri uri, string authType)
        {
            // Set on every challenge, including ones that end in the fallback, so callers can
            // learn afterwards that the server asked for authentication.
            _AuthRequired = true;

            switch (authType.ToLower())
            {
                case "basic":
                case "digest":
                    NetworkCredential nwcred = null;
                    //Check for explicit credentials in the URL
                    if (uri.UserInfo != "")
                    {
                        nwcred = _FormAuth(uri.UserInfo);
                    }
                    else
                    {

                        // See if explicit credentials exist in default proxy/host interface
                        if (uri == _Uri)
                        {
                            nwcred = _GetCredential("IMS_HTTP_AUTH");
                        }
                        else if (uri == _UriProxy)
                        {
                            nwcred = _GetCredential("IMS_PROXY_AUTH");
                        }
                    }

                    // A null here (no colon in the user info, unset variable, or an unmatched URI)
                    // breaks out to the fallback below.
                    if (nwcred != null)
                    {
                        return nwcred;
                    }
                    break;
                case "ntlm":
                case "negotiate":
                case "kerberos":
                    return CredentialCache.DefaultNetworkCredentials;
            }

            // Fall back to backup credentials
            return new NetworkCredential("uploadTool", "BACKUP_PASSWORD_PLACEHOLDER");
        }

        static NetworkCredential _GetCredential(string strEnvVar)
        {
            string env = System.Environment.GetEnvironmentVariable(strEnvVar);

            if (env != null)
            {
                return _FormAuth(env);
            }

            return null;
        }

        static NetworkCredential _FormAuth(string strAuth)
        {
            // Splitting into at most two parts keeps later colons in the password, so "user:pa:ss"
            // gives user "user" and password "pa:ss"; input with no colon gives null.
            string[] credentials = strAuth.Split(new char[] { ':' }, 2);

            if (credentials.Length == 2)
            {
                return new NetworkCredential(credentials[0], credentials[1]);
            }

            return null;
        }
    }
}
