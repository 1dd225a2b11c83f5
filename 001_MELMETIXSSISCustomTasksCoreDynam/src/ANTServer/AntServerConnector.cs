/*
 * Fetches the license options of a named group from an ANTserver over HTTPS and reports whether
 * any of them is enabled. AntServerUri lazily turns the constructor's address into a base URI, and
 * each request reads it first. TrySendAntServerRequest sends a GET relative to that URI and hands
 * the response text to a callback. TryGetLicenseOptions parses that text into LicenseOption
 * objects, and TryGetLicenseModuleEnabled checks them.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.ANTServer
{
    public class AntServerConnector : IAntServerConnector
    {
        private readonly string _antServerAddress;
        /// <summary>
        /// Cached result of AntServerUri; it stays null until an address has been parsed without an
        /// exception.
        /// </summary>
        private Uri _antServerUri;

        /// <summary>
        /// Used whenever the parsed URI is on the HTTPS default port 443, whether that port was
        /// written out or left off.
        /// </summary>
        private const int DEFAULT_ANTERVER_SERVICE_PORT = 1301;
        public Uri AntServerUri
        {
            get
            {
                // A failed parse leaves the cache null, so the next read tries again; a successful
                // parse is kept and never rebuilt.
                if (_antServerUri == null && !string.IsNullOrEmpty(_antServerAddress) && !string.IsNullOrWhiteSpace(_antServerAddress))
                {
                    try
                    {
                        UriBuilder builder;
                        Uri uri;

                        if (_antServerAddress.StartsWith(Uri.UriSchemeHttps))
                        {
                            uri = new Uri(_antServerAddress);
                            builder = new UriBuilder(_antServerAddress);
                        }
                        else
                        {
                            var uriString = Uri.UriSchemeHttps + Uri.SchemeDelimiter + _antServerAddress;
                            uri = new Uri(uriString);
                            builder = new UriBuilder(uriString);
                        }

                        if (uri.IsDefaultPort)
                        {
                            builder.Port = DEFAULT_ANTERVER_SERVICE_PORT;
                        }

                        _antServerUri = builder.Uri;
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine($"Cannot detect ANTserver address at {_antServerAddress}", ex);
                    }
                }

                return _antServerUri;
            }
        }

        public AntServerConnector(string antServerAddress)
        {
            _antServerAddress = antServerAddress;
        }

   
        public bool TryGetLicenseOptions(string groupName, out LicenseOption[] licenseOptions)
        {
            LicenseOption[] tempLicenseOptions = null;
            // Requests license/group/{groupName} relative to the base URI; an empty response body
            // deserializes to null.
            if (TrySendAntServerRequest($"license/group/{groupName}", responseString =>
            {
                tempLicenseOptions = JsonHelper.Deserialize<LicenseOption[]>(responseString);
            }))
            {
                licenseOptions = tempLicenseOptions;
                return true;
            }

            licenseOptions = null;
            return false;
        }
        /// <summary>
        /// The return value is moduleEnabled itself, so false means either no answer for the group
        /// or no option with Enabled set.
        /// </summary>
        public bool TryGetLicenseModuleEnabled(string groupName, out bool moduleEnabled)
        {
            moduleEnabled = false;
            if (TryGetLicenseOptions(groupName, out var licenseOptions))
            {
                moduleEnabled = licenseOptions.Any(licenseOption => licenseOption.Enabled);
            }

            return moduleEnabled;
        }

        private bool TrySendAntServerRequest(string apiUri, Action<string> requestProcessor)
        {
            try
            {
                if (AntServerUri == null)
                    return false;

                // These ServicePointManager settings are process-wide and are set again before
                // every request, so they also reach other HTTP calls in the same process.
                ServicePointManager.Expect100Continue = true;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls |
                                                       SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                var httpRequest = (HttpWebRequest)WebRequest.Create(new Uri(AntServerUri, apiUri));
                httpRequest.Timeout = 60_000;
                httpRequest.Method = "GET";

                using (var httpResponse = (HttpWebResponse)httpRequest.GetResponse())
                using (var responseStream = httpResponse.GetResponseStream())
                {
                    string responseString = null;
                    if (responseStream != null)
                    {
                         responseString = new StreamReader(responseStream, Encoding.UTF8).ReadToEnd();
                    }

                    requestProcessor(responseString);
                }
            }
            catch(WebException ex)
            {
                // Only a 404 becomes a false result; every other WebException, and any exception
                // of another type, reaches the caller.
                if((ex.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.NotFound)
                {
                    return false;
                }
                throw;
            }

            return true;
        }


    }
}
