using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Tools;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Constants;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Services
{
    // #### WebService
    // The SOAP client
    public class WebService : IDisposable
    {
        // the URL to the SOAP WebService end point
        public string Url { get; private set; }

        // the method that will be called
        public string Method { get; private set; }

        // the user to be used when invoking the WebService
        public string User { get; private set; }

        // the password to be used when invoking the WebService
        public string Password { get; private set; }

        // the parameters of the request
        public List<ServiceRequestParam> Params = new List<ServiceRequestParam>();

        // the complete SOAP response
        public XDocument ResponseSOAP = XDocument.Parse(@"<root/>");

        // the extracted XML result
        public XDocument ResultXML = XDocument.Parse(@"<root/>");

        // for backward compatibility purposes, provide the result as string
        public string ResultStringWithXmlRoot = string.Empty;

        // provide the result as string without xml root
        public string ResultString = string.Empty;

        /// <summary>
        /// Constructor that sets the credentials and the service end point.
        /// </summary>
        /// <param name="user">the username</param>
        /// <param name="password">the password</param>
        /// <param name="url">the service end point</param>
        public WebService(string user, string password, string url)
        {
            this.Url = url;
            this.User = user;
            this.Password = password;
        }

        /// <summary>
        /// reset service url to point at diff web svs.
        /// </summary>
        /// <param name="url">the service end point</param>
        public void ResetUrl(string url)
        {
            this.Url = url;
        }

        /// <summary>
        /// Add a parameter to the method call
        /// </summary>
        /// <param name="name">the name of the parameter</param>
        /// <param name="value">the value of the parameter</param>
        public void AddParameter(string name, string value)
        {
            // Params may have been set to null through the public field, so the list is rebuilt
            // before the add.
            Params = Params ?? new List<ServiceRequestParam>();
            Params.Add(new ServiceRequestParam(name, value));
        }

        /// <summary>
        /// Invokes the SOAP WebService. All parameters must have been attributed
        /// previously.
        /// </summary>
        public void Invoke()
        {
            // Uses the Method property. The constructor never sets it, and CleanLastInvoke sets it
            // to empty, so AssertCanInvoke then throws while it is null or empty.
            Invoke(Method, true);
        }

        /// <summary>
        /// Invokes the SOAP WebService. All parameters must have been attributed
        /// previously.
        /// </summary>
        /// <param name="methodName">the method that should be called</param>
        public void Invoke(string methodName)
        {
            Invoke(methodName, true);
        }

        // reset the state left by the last invocation
        public void CleanLastInvoke()
        {
            // ResponseSOAP and ResultXML become null here, not empty documents, so reading them
            // before the next Invoke returns null.
            ResponseSOAP = ResultXML = null;
            ResultStringWithXmlRoot = Method = string.Empty;
            ResultString = string.Empty;
            Params = new List<ServiceRequestParam>();
        }

        // assert that there is enough data to call a service
        void AssertCanInvoke(string methodName = "")
        {
            // Only the empty string is rejected. A null Url gets past this check and fails later
            // in WebRequest.Create.
            if (this.Url == string.Empty)
            {
                throw new ArgumentNullException("You tried to invoke a webservice without specifying the WebService's URL.");
            }

            // Passing an explicit method name skips the check on the Method property.
            if (string.IsNullOrEmpty(methodName) && string.IsNullOrEmpty(this.Method))
            {
                throw new ArgumentNullException("You tried to invoke a webservice without specifying the WebMethod.");
            }
        }

        // extract the expected result from the SOAP response
        void ExtractResult(string methodName)
        {
            // The "foo" prefix points at the codeunit namespace, so the result element is matched
            // only when the reply uses that namespace.
            XmlNamespaceManager manager = new XmlNamespaceManager(new NameTable());
            manager.AddNamespace("foo", D365BCConstants.MelmetixCodeUnitServiceURMPath);
            manager.AddNamespace("soap", "http://schemas.xmlsoap.org/soap/envelope/");

            // get the element that has the RESULT from the method itself
            var node = ResponseSOAP.XPathSelectElement("//soap:Envelope/soap:Body/foo:" + methodName + "_Result", manager);

            // if there is a "return_value" is inside the result, than use that value
            node = ResponseSOAP.XPathSelectElement("//soap:Envelope/soap:Body/foo:" + methodName + "_Result/foo:return_value", manager) ?? node;
            

            // making sure that expectet result was found

            if (node != null)
            {
                // When the first child is an element, it is parsed as its own document and its
                // namespaces are removed. Text content goes through the else branch instead.
                if (node.FirstNode != null && node.FirstNode.NodeType == System.Xml.XmlNodeType.Element)
                {
                    // the result is well-formed xml
                    this.ResultXML = XDocument.Parse(node.FirstNode.ToString());
                    this.ResultXML = this.ResultXML.RemoveNamespaces();
                    this.ResultStringWithXmlRoot = this.ResultXML.ToString();
                }
                else
                {
                    // return the result as is
                    this.ResultStringWithXmlRoot = node.FirstNode != null ? node.FirstNode.ToString() : string.Empty;

                    // make sure that it is well formed xml. If it is not, than set a xml root
                    this.ResultStringWithXmlRoot = !this.ResultStringWithXmlRoot.ToLower().Contains("<root>") ? "<root>" + this.ResultStringWithXmlRoot + "</root>" : this.ResultStringWithXmlRoot;

                    // This throws when the wrapped text is still not well-formed XML.
                    this.ResultXML = XDocument.Parse(this.ResultStringWithXmlRoot);
                }

                // normalize the string result itself as well
                this.ResultString = this.ResultStringWithXmlRoot.Replace("<root>", "").Replace("</root>", "");
            }
        }

        // assemble and invoke the SOAP request
        void Invoke(string methodName, bool encode)
        {
            AssertCanInvoke(methodName);

            string soapFormat = @"<?xml version=""1.0"" encoding=""utf-8""?>
                <soap:Envelope xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance""
                   xmlns:xsd=""http://www.w3.org/2001/XMLSchema""
                   xmlns:soap=""http://schemas.xmlsoap.org/soap/envelope/"">
                  <soap:Body>
                    <{0} xmlns=""{2}"">
                      {1}
                    </{0}>
                  </soap:Body>
                </soap:Envelope>";

            var request = (HttpWebRequest)System.Net.WebRequest.Create(Url);

            // currently only support basic authentication
            request.Credentials = new NetworkCredential(User, Password);

            // The SOAPAction header is the codeunit namespace plus "/" plus the method name,
            // wrapped in double quotes.
            request.Headers.Add("SOAPAction", "\"" + D365BCConstants.MelmetixCodeUnitServiceURMPath + "/" + methodName + "\"");
            request.ContentType = "text/xml" + ";charset=\"utf-8\"";
            request.Accept = "text/xml";
            request.Method = "POST";

            using (var stm = request.GetRequestStream())
            {
                // craft the parameter node
                string paramNode = "";
                if (Params != null)
                {
                    foreach (var param in Params)
                    {
                        if(encode)
                        {
                            // Names and values are HTML-encoded, so "<" becomes "&lt;" and cannot
                            // break the envelope. The public Invoke overloads always encode.
                            paramNode += string.Format("<{0}>{1}</{0}>", System.Web.HttpUtility.HtmlEncode(param.Name), System.Web.HttpUtility.HtmlEncode(param.Value));
                        }
                        else
                        {
                            paramNode += string.Format("<{0}>{1}</{0}>", param.Name, param.Value);
                        }
                    }
                }

                // get the final SOAP string
                // using internal format
                soapFormat = string.Format(soapFormat, methodName, paramNode, D365BCConstants.MelmetixCodeUnitServiceURMPath);

                // send the SOAP request
                using (StreamWriter stmw = new StreamWriter(stm))
                {
                    stmw.Write(soapFormat);
                }
            }

            // Response
            using (StreamReader responseReader = new StreamReader(request.GetResponse().GetResponseStream()))
            {
                var responseString = responseReader.ReadToEnd();

                // provide backwards compatibility with a string of the full SOAP response
                this.ResultStringWithXmlRoot = responseString;

                try
                {
                    // The reply is parsed unescaped first. If that fails, the raw text is parsed.
                    // If both fail, the second exception propagates.
                    this.ResponseSOAP = XDocument.Parse(responseString.UnescapeString());
                }
                catch
                {
                    try
                    {
                        this.ResponseSOAP = XDocument.Parse(responseString);
                    }
                    catch (Exception e)
                    {
                        throw e;
                    }
                }

                // get the final result as inner xml and as string, all without the method result tag
                ExtractResult(methodName);
            }
        }

        internal void PreInvoke()
        {
            this.CleanLastInvoke();
        }

        internal void PosInvoke()
        {

        }

        #region IDisposable Members

        /// <summary>
        /// The class holds no unmanaged resources, so Dispose does nothing beyond the standard
        /// pattern.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Dispose(bool disposing)
        {
            if (!disposing)
                return;
        }

        #endregion
    }
}
