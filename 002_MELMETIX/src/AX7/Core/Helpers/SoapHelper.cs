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
            // Transport security requires an https address. Quotas and sizes are set to their
            // maximum so large result sets are not rejected, and the timeouts are unlimited unless
            // the caller sets them.
            var b = new BasicHttpBinding(BasicHttpSecurityMode.Transport)
            {
                ReaderQuotas =
                {
                    MaxStringContentLength = int.MaxValue,
                    MaxArrayLength = int.MaxValue,
                    MaxNameTableCharCount = int.MaxValue
                },
                ReceiveTimeout = TimeSpan.MaxValue,
                SendTimeout = TimeSpan.MaxValue,
                MaxReceivedMessageSize = 2147483647
            };

            // Each CreateBindingElements call returns new elements, so changes made to them here
            // do not reach the returned binding.
            var elementHttps = b.CreateBindingElements().OfType<HttpsTransportBindingElement>().FirstOrDefault();
            if (elementHttps != null)
                elementHttps.MaxPendingAccepts = 10000;

            var elementHttp = b.CreateBindingElements().OfType<HttpTransportBindingElement>().FirstOrDefault();
            if (elementHttp != null)
                elementHttp.MaxPendingAccepts = 10000;

            return b;
        }
    }
}
