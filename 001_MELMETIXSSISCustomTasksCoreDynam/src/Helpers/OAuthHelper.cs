/*
 * Produces values for the Authorization header. Two overloads get an Azure AD token through ADAL,
 * one with client id and secret and one with username and password, and then turn the result into
 * a header. A third method builds a Basic header from the Base64 of the UTF-8 text
 * "user:password". Both token paths set TLS 1.2 process-wide before requesting a token and block
 * until the token arrives.
 */
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using System;
using System.Net;
using System.Text;
using MELMETIX.ADONET.Core.Extensions;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Helpers
{
    class OAuthHelper
    {
        /// <summary>
        /// Name of the HTTP header that carries each value built here.
        /// </summary>
        public const string OAuthHeader = "Authorization";
        /// <summary>
        /// Client-credentials flow. Each of the four inputs is checked for blank first, and the
        /// first blank one throws before any network call.
        /// </summary>
        public static string GetAuthenticationHeader(string aadTenant, string aadResource, string aadClientAppId, string aadClientAppSecret)
        {
            if (aadTenant.IsNullOrEmptyOrWhitespace())
            {
                throw new Exception("Please, specify the correct value for a \"Active Directory Tenant\" (e.g. https://acme.dynamics.com)!");
            }
            if (aadResource.IsNullOrEmptyOrWhitespace())
            {
                throw new Exception("Please, specify the correct value for a \"Active Directory Resource\" (e.g. https://login.windows.net/33333333-4444-5555-6666-777777777777)!");
            }
            if (aadClientAppId.IsNullOrEmptyOrWhitespace())
            {
                throw new Exception("Please, specify the correct value for a \"Active Directory App Id\" (e.g. 11111111-2222-3333-4444-555555555555)!");
            }
            if (aadClientAppSecret.IsNullOrEmptyOrWhitespace())
            {
                throw new Exception("Please, specify the correct value for a \"Active Directory App Secret\" (e.g. AbcDeFgHigklmNO234pQrStuvw952=)!");
            }
            // ServicePointManager.SecurityProtocol applies to the whole process, so this
            // assignment replaces any other protocol setting for all later connections.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            var authContext = new AuthenticationContext(aadTenant);
            var clientCreds = new ClientCredential(aadClientAppId, aadClientAppSecret);
            // .Result blocks the calling thread until the token arrives. A failed request surfaces
            // as an AggregateException that wraps the ADAL error.
            var authenticationResult = authContext.AcquireTokenAsync(aadResource, clientCreds).Result;
            var header = authenticationResult.CreateAuthorizationHeader();
            return header;
        }
        /// <summary>
        /// Username/password flow for the given client app id. Unlike the client-secret overload,
        /// it does not check its inputs before making the request.
        /// </summary>
        public static string GetAuthenticationHeader(string aadTenant, string aadResource, string aadClientAppId, string username, string password)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            var authContext = new AuthenticationContext(aadTenant);
            var cred = new UserPasswordCredential(username, password);
            var authenticationResult = authContext.AcquireTokenAsync(aadResource, aadClientAppId, cred).Result;
            var header = authenticationResult.CreateAuthorizationHeader();
            return header;
        }
        /// <summary>
        /// For example, user "a" and password "b" give "a:b", which becomes the bytes 61 3A 62,
        /// then "YTpi", then "Basic YTpi".
        /// </summary>
        public static string GetBasicAuthenticationHeader(string username, string password)
        {
            return $"Basic {LoginCredentials(username, password)}";
        }
        /// <summary>
        /// A colon inside the username cannot be told apart from the separator once encoded, so
        /// usernames must not contain one.
        /// </summary>
        public static string LoginCredentials(string Username, string Password)
        {
            return GetBase64String($"{Username}:{Password}");
        }
        private static string GetBase64String(string s)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(s));
        }

    }
}
