/*
 * Connection manager for Business Central. Each AcquireConnection copies the designer-edited
 * properties into a new D365BCConnectionDetails and builds a D365BCDataProvider from it. That
 * provider is cached and reused while the details' hash stays the same. ReleaseConnection hands a
 * provider back to its own ReleaseConnection.
 */
using System;
using Microsoft.SqlServer.Dts.Runtime;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.API;

namespace MELMETIX.SSIS.CustomTasks.ConnectionDynamics365BC
{
    /// <summary>
    /// The BC data reader's editor lists connection managers by this ConnectionType.
    /// </summary>
    [DtsConnection(
        ConnectionType = "MELMETIX - Dynamics 365 BC",
        DisplayName = "MELMETIX Connection for Dynamics 365 BC",
        Description = "MELMETIX Connection for Dynamics 365 BC",
        UITypeName = "MELMETIX.SSIS.CustomTasks.ConnectionDynamics365BC.D365BCConnectionUI,MELMETIX.SSIS.CustomTasks.ConnectionDynamics365BC"
    )]
    public class D365BCConnectionManager : ConnectionManagerBase
    {
        /// <summary>
        /// The form reads and writes these public properties by name through
        /// ConnectionManager.Properties.
        /// </summary>
        public string Company { get; set; }
        public string AosUri { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Tenant { get; set; }
        public string RecIdBatchSize { get; set; }
        public string MELMETIXServer { get; set; }
        /// <summary>
        /// Hash of the details the cached provider was built from, compared on every acquire.
        /// </summary>
        private int _dataProviderHash;
        private D365BCDataProvider _dataProvider;

        /// <summary>
        /// Reuses the cached provider while the hash of the current details equals the stored one.
        /// </summary>
        public override object AcquireConnection(object transaction)
        {
            D365BCConnectionDetails connectionDetails = GetConnectionDetails();
            var hashCode = connectionDetails.GetHashCode();
            if (_dataProvider == null || _dataProviderHash != hashCode)
            {
                // Hash and provider are replaced together so they always describe the same
                // details.
                _dataProviderHash = hashCode;
                _dataProvider = new D365BCDataProvider(connectionDetails);
            }
            return _dataProvider;
        }

        public override void ReleaseConnection(object connection)
        {
            var dataProvider = connection as D365BCDataProvider;
            // Anything that is not a D365BCDataProvider, including null, is ignored.
            dataProvider?.ReleaseConnection();
        }

        private D365BCConnectionDetails GetConnectionDetails()
        {
            // A new details object on every call, so property edits made between acquires are
            // picked up.
            return new D365BCConnectionDetails
            {
                Company = this.Company,
                AosUri = this.AosUri,
                Username = this.Username,
                Password = this.Password,
                Tenant = this.Tenant,
                RecIdBatchSize = this.RecIdBatchSize,
                MELMETIXServer = this.MELMETIXServer
            };
        }
    }
}
