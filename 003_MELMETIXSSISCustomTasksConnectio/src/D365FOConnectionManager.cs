/*
 * Stores a connection's settings as string properties and hands out a data provider built from
 * them. The package persists these properties, and the editor form sets them by name.
 * AcquireConnection copies the properties into a details object and keeps one provider per hash of
 * those details, so repeated acquires reuse it until the hash changes. ReleaseConnection passes
 * the object back to that provider.
 */
using System;
using Microsoft.SqlServer.Dts.Runtime;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365FO.Models;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365FO.API;

namespace MELMETIX.SSIS.CustomTasks.ConnectionDynamics365FO
{
    [DtsConnection(
        ConnectionType = "MELMETIX - Dynamics 365 FO",
        DisplayName = "MELMETIX Connection for Dynamics 365 FO",
        Description = "MELMETIX Connection for Dynamics 365 FO",
        UITypeName = "MELMETIX.SSIS.CustomTasks.ConnectionDynamics365FO.D365FOConnectionUI,MELMETIX.SSIS.CustomTasks.ConnectionDynamics365FO,Version=1.0.0.0,Culture=neutral,PublicKeyToken=0e44e76a537ab611"
    )]
    public class D365FOConnectionManager : ConnectionManagerBase
    {
        public string Company { get; set; }
        public string AosUri { get; set; }
        public string AdResource { get; set; }
        public string AdTenant { get; set; }
        public string AdClientAppId { get; set; }
        public string AdClientAppSecret { get; set; }
        public string AntServer { get; set; }
        public string RecIdBatchSize { get; set; }
        /// <summary>
        /// Hash of the details the cached provider was built from; it starts at zero, when there is
        /// no provider yet.
        /// </summary>
        private int _dataProviderHash;
        private D365DataProvider _dataProvider;

        public override object AcquireConnection(object transaction)
        {
            // Built anew on every call, so edits to the properties are seen by the next acquire.
            D365ConnectionDetails d365ConnectionDetails = GetConnectionDetails();
            var hashCode = d365ConnectionDetails.GetHashCode();
            if(_dataProviderHash != hashCode)
            {
                _dataProviderHash = hashCode;
                _dataProvider = new D365DataProvider(d365ConnectionDetails);
            }
            return _dataProvider;
        }

        public override void ReleaseConnection(object connection)
        {
            var dataProvider = connection as D365DataProvider;
            // Anything that is not a D365DataProvider, null included, is ignored, and the cache
            // fields are left as they are.
            dataProvider?.ReleaseConnection();
        }
        private D365ConnectionDetails GetConnectionDetails()
        {
            var connectionDetails = new D365ConnectionDetails()
            {
                Company = this.Company,
                AosUri = this.AosUri,
                AdResource = this.AdResource,
                AdTenant = this.AdTenant,
                AdClientAppId = this.AdClientAppId,
                AdClientAppSecret = this.AdClientAppSecret,
                AntServer  = this.AntServer,
                RecIdBatchSize = this.RecIdBatchSize
            };
            return connectionDetails;
        }
    }
}
