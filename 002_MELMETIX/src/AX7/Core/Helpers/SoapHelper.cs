/*
 * Builds the endpoint address and HTTPS binding used to reach the AOS SOAP services.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace MELMETIX.AX7.Core.Helpers
{
    public class SoapHelper
    {
        public static string GetSoapServiceUriString(string serviceName, string aosUriString)
        {
            return $"{aosUriString.TrimEnd('/')}/soap/services/{serviceName}";
        }

        public static Binding GetBinding()
        {
            // Transport security means HTTPS. Reader quotas and message size are raised to
            // int.MaxValue so large results are not rejected. Timeouts of int.MaxValue ms (about
            // 24.8 days) apply unless the caller overrides them.
            var b = new BasicHttpBinding(BasicHttpSecurityMode.Transport)
            {
                ReaderQuotas =
                {
                    MaxStringContentLength = int.MaxValue,
                    MaxArrayLength = int.MaxValue,
                    MaxNameTableCharCount = int.MaxValue
                },
                ReceiveTimeout = TimeSpan.FromMilliseconds(int.MaxValue),
                SendTimeout = TimeSpan.FromMilliseconds(int.MaxValue),
                MaxReceivedMessageSize = 2147483647
            };

            return b;
        }
    }
}
