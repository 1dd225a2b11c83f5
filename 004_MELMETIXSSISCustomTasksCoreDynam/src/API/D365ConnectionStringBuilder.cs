/*
 * Turns a D365ConnectionDetails into a connection string for the AX7 driver, as Key=Value; pairs
 * in a fixed key order, with no separator beyond the trailing semicolons.
 */
using System;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365FO.Models;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365FO.API
{
    public class D365ConnectionStringBuilder
    {
        /// <summary>
        /// Construct connection string for D365 driver using service connection parameters.
        /// </summary>
        public string BuildConnectionString(D365ConnectionDetails connectionDetails)
        {
            // Null details give an empty string, and D365DataProvider passes that string on to the
            // driver as it is.
            string strReturn = string.Empty;
            
            if (connectionDetails == null)
            {
                return strReturn;
            }
            
            // Every key is written even when its value is null, because null interpolates as empty
            // text. A null Company gives Company=;. Example: Company X with every other property
            // null gives Company=X;AosUri=;ActiveDirectoryResource=; and so on, ending in
            // Antserver=;.
            strReturn = strReturn +
                        (TryAddConnectionStringParameter(connectionDetails.Company,
                            ConnectionStringParameterName.Company));
            
            strReturn = strReturn +
                        (TryAddConnectionStringParameter(connectionDetails.AosUri,
                            ConnectionStringParameterName.AosUri));
            
            strReturn = strReturn + (TryAddConnectionStringParameter(connectionDetails.AdResource,
                ConnectionStringParameterName.AdResource));
            
            strReturn = strReturn +
                        (TryAddConnectionStringParameter(connectionDetails.AdTenant, 
                            ConnectionStringParameterName.AdTenant));
            
            strReturn = strReturn +
                        (TryAddConnectionStringParameter(connectionDetails.AdClientAppId,
                            ConnectionStringParameterName.AdClientAppId));
            
            strReturn = strReturn + (TryAddConnectionStringParameter(connectionDetails.AdClientAppSecret,
                ConnectionStringParameterName.AdClientAppSecret));

            // RecIdBatchSize is written before AntServer, which is the reverse of their order in
            // D365ConnectionDetails.
            strReturn = strReturn +
                        (TryAddConnectionStringParameter(connectionDetails.RecIdBatchSize,
                            ConnectionStringParameterName.RecIdBatchSize));

            strReturn = strReturn + (TryAddConnectionStringParameter(connectionDetails.AntServer,
                ConnectionStringParameterName.AntServer));

            return strReturn;
        }

        /// <summary>
        /// Only an empty key drops the pair, and every key passed in is a non-empty constant. The
        /// value goes in as its interpolated text, with no quoting.
        /// </summary>
        private string TryAddConnectionStringParameter(Object connectionParameterValue, string connectionParameterKey)
        {
            if (String.IsNullOrEmpty(connectionParameterKey))
            {
                return string.Empty;
            }
            
            return $"{connectionParameterKey}={connectionParameterValue};";
        }
    }
}
