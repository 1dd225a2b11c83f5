/*
 * Talks to an ANTserver over HTTPS GET requests. AntServerUri turns the configured address into a
 * base URI once. TrySendAntServerRequest resolves an API path against that base and hands the
 * UTF-8 response body to a callback. TryGetLicenseOptions uses that to deserialize a JSON array of
 * LicenseOption, and TryGetLicenseModuleEnabled reduces the array to whether any option is
 * enabled. A 404 reply is reported as false, while other web errors propagate to the caller.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Linq;
using MELMETIX.ADONET.Shared.Helpers;

namespace MELMETIX.AX7.Core.Data.AntServer
{
    public class AntServerConnector : IAntServerConnector
    {
        private readonly string _antServerAddress;
        /// <summary>
        /// Lazily built base URI; it stays null while the address is empty or cannot be parsed, and
        /// building is retried on each access until it succeeds.
        /// </summary>
        private Uri _antServerUri;
        /// <summary>
        /// Port used when the address gives no port, or gives the scheme's default port.
        /// </summary>
        private const int DEFAULT_ANTERVER_SERVICE_PORT=1301;

        public Uri AntServerUri
        {
            get
            {
                if (_antServerUri == null
                    && !string.IsNullOrEmpty(_antServerAddress) && !string.IsNullOrWhiteSpace(_antServerAddress))
                {
                    try
                    {
                        UriBuilder antServerUriBuilder;
                        Uri tempAntServerUri;

                        if (_antServerAddress.StartsWith(Uri.UriSchemeHttps))
                        {
                            tempAntServerUri = new Uri(_antServerAddress);
                            antServerUriBuilder = new UriBuilder(_antServerAddress);
                        }
                        else
                        {
                            var tempAntServerInnerUri = Uri.UriSchemeHttps + Uri.SchemeDelimiter + _antServerAddress;
                            tempAntServerUri = new Uri(tempAntServerInnerUri);
                            antServerUriBuilder = new UriBuilder(tempAntServerInnerUri);
                        }

                        if (tempAntServerUri.IsDefaultPort)
                        {
                            antServerUriBuilder.Port = DEFAULT_ANTERVER_SERVICE_PORT;
                        }
                        _antServerUri = antServerUriBuilder.Uri;
                    }
                    catch (Exception ex)
                    {
                        // Parse failures are only logged, so the property returns null and
                        // requests report false instead of throwing.
                        Console.WriteLine("Cannot detect ANTserver address at " + _antServerAddress, ex);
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

            // Captured by the callback and assigned only if the request reaches it.
            LicenseOption[] tempLicenseOptions = null;
            if (TrySendAntServerRequest("license/group/" + groupName,
                (responseString) =>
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

        public bool TryGetLicenseModuleEnabled(string groupName, out bool moduleEnabled)
        {
            moduleEnabled = false;
            // The method returns moduleEnabled rather than the request outcome. It is therefore
            // true only when the request succeeded and at least one option has Enabled set; an
            // empty array gives false.
            if (TryGetLicenseOptions(groupName, out LicenseOption[] licenseOptions))
            {
                moduleEnabled = licenseOptions.Any(licenseOption => licenseOption.Enabled);
            }
            return moduleEnabled;
        }

        private bool TrySendAntServerRequest(string apiUri, Action<string> requestProcessor)
        {
            try
            {
                // Without a usable base URI, no network call is made.
                if (AntServerUri == null)
                {
                    return false;
                }

                // ServicePointManager settings are process-wide, so these protocol choices also
                // apply to every other HttpWebRequest in the process.
                ServicePointManager.Expect100Continue = true;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 |
                                                       SecurityProtocolType.Tls |
                                                       SecurityProtocolType.Tls11 |
                                                       SecurityProtocolType.Tls12;

                var request = (HttpWebRequest)HttpWebRequest.Create(new Uri(AntServerUri, apiUri));

                // The timeout is 60000 ms, which is 60 seconds.
                request.Timeout = 60000;
                request.Method = "GET";
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    using (var stream = response.GetResponseStream())
                    {
                        string responseString = null;
                        // If the response has no stream, the callback receives null.
                        if (stream != null)
                        {
                            using (StreamReader sr = new StreamReader(stream, Encoding.UTF8))
                            {
                                responseString = sr.ReadToEnd();
                            }
                        }

                        // Only WebException is caught below, so an exception from the callback,
                        // such as a deserialization error, reaches the caller unchanged.
                        requestProcessor.Invoke(responseString);
                    }
                }
            }
            catch (WebException ex)
            {
                var httpWebResponse = ex.Response as HttpWebResponse;
                // Only an HTTP 404 response is turned into false. Timeouts, connection failures
                // and other status codes are rethrown with their original stack.
                if (httpWebResponse?.StatusCode == HttpStatusCode.NotFound)
                {
                    return false;
                }
                throw;
            }
            return true;
        }
    }

    /// <summary>
    /// Custom object returned from ANTserver license.groups endpoint. Deserialized using System.Runtime.Serialization. 
    /// </summary>
    [DataContract]
    [System.Diagnostics.DebuggerDisplay("{Caption} - {Name} - {Enabled}")]
    public class LicenseOption
    {
        /// <summary>
        /// The label or description of the license option in the ANTserver license server
        /// </summary>
        [DataMember(Name = "Caption")]
        public string Caption { get; set; }
        /// <summary>
        /// The name of license option in the ANTserver license server
        /// </summary>
        [DataMember(Name = "Name")]
        public string Name { get; set; }
        /// <summary>
        /// Whether or not ANTserver has enabled access to the licensed module or not. This value is based on the product key currently loaded in ANTserver.
        /// </summary>
        [DataMember(Name = "Value")]
        public bool Enabled { get; set; }
    }
}
