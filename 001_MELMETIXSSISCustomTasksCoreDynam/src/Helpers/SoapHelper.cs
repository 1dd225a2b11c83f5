/*
 * Builds the per-company SOAP endpoint address and a WCF BasicHttpBinding for a given server
 * address. Size limits and timeouts are raised to their maximum so that large responses and slow
 * calls are not cut off.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Helpers
{
    public class SoapHelper
    {
        public static string GetSoapServiceUriString(string aosUriString, string companyName, string serviceName)
        {
            string escapedCompanyName = Uri.EscapeDataString(Uri.UnescapeDataString(companyName));
            return $"{aosUriString.TrimEnd('/')}/WS/{escapedCompanyName}/{serviceName}";
        }
        /// <summary>
        /// Uses transport security unless the address scheme is http, in which case security is
        /// off. Timeouts of int.MaxValue milliseconds come to about 24.8 days.
        /// </summary>
        public static Binding GetBinding(string aosUriString)
        {
            var binding = new BasicHttpBinding(BasicHttpSecurityMode.Transport);
            var uri = new Uri(aosUriString);
            if (uri.Scheme == Uri.UriSchemeHttp)
            {
                binding = new BasicHttpBinding(BasicHttpSecurityMode.None);
            }
            binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            binding.ReaderQuotas.MaxNameTableCharCount = int.MaxValue;
            binding.ReceiveTimeout = TimeSpan.FromMilliseconds(int.MaxValue);
            binding.SendTimeout = TimeSpan.FromMilliseconds(int.MaxValue);
            binding.MaxReceivedMessageSize = int.MaxValue;
            return binding;
        }
    }
}
