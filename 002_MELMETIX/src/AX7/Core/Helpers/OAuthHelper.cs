/*
 * Obtains an Azure AD access token through ADAL and returns it as a bearer value for an HTTP
 * Authorization header. The token comes either from an app id and secret or from a user name and
 * password. Both overloads block until the asynchronous token request completes.
 */
using System;
using System.Net;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using MELMETIX.ADONET.Core.Extensions;

namespace MELMETIX.AX7.Core.Helpers
{
    internal class OAuthHelper
    {
        /// <summary>
        /// Header name that pairs with the value GetAuthenticationHeader returns.
        /// </summary>
        public const string OAuthHeader = "Authorization";

        /// <summary>
        /// Client-credential flow: each of the four inputs must be non-blank, otherwise a plain
        /// Exception naming that input is thrown before any network call.
        /// </summary>
        public static string GetAuthenticationHeader(string aadTenant, string aadResource, string aadClientAppId,
            string aadClientAppSecret)
        {
            if (aadTenant.IsNullOrEmptyOrWhitespace())
                throw new Exception(
                    "Please, specify the correct value for a \"Active Directory Tenant\" (e.g. https://acme.dynamics.com)!");
            if (aadResource.IsNullOrEmptyOrWhitespace())
                throw new Exception(
                    "Please, specify the correct value for a \"Active Directory Resource\" (e.g. https://login.windows.net/33333333-4444-5555-6666-777777777777)!");
            if (aadClientAppId.IsNullOrEmptyOrWhitespace())
                throw new Exception(
                    "Please, specify the correct value for a \"Active Directory App Id\" (e.g. 11111111-2222-3333-4444-555555555555)!");
            if (aadClientAppSecret.IsNullOrEmptyOrWhitespace())
                throw new Exception(
                    "Please, specify the correct value for a \"Active Directory App Secret\" (e.g. AbcDeFgHigklmNO234pQrStuvw952=)!");

            // Sets the process-wide protocol list to TLS 1.2 only, which affects every later
            // ServicePointManager connection in the AppDomain, not just this token request.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            AuthenticationContext authenticationContext = new AuthenticationContext(aadTenant);
            ClientCredential clientCredential = new ClientCredential(aadClientAppId, aadClientAppSecret);

            // Blocks on the task, so a failure from Azure AD surfaces wrapped in an
            // AggregateException rather than as the original exception.
            AuthenticationResult result = authenticationContext.AcquireTokenAsync(aadResource, clientCredential).Result;
            return result.CreateAuthorizationHeader();
        }

        /// <summary>
        /// User-password flow with the same tenant and resource meaning; this overload checks none
        /// of its inputs, so blank values reach ADAL as they are.
        /// </summary>
        public static string GetAuthenticationHeader(string aadTenant, string aadResource, string aadClientAppId,
            string username, string password)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            AuthenticationContext authenticationContext = new AuthenticationContext(aadTenant);
            UserPasswordCredential userPasswordCredential = new UserPasswordCredential(username, password);

            AuthenticationResult result = authenticationContext.AcquireTokenAsync(aadResource, aadClientAppId,
                userPasswordCredential).Result;
            return result.CreateAuthorizationHeader();
        }
    }
}
