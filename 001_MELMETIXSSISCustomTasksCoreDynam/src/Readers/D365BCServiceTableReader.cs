/*
 * Lists the available tables. GetTables sends the request's query to a newly created provider and
 * converts the reply into D365BCTableInfo objects. The base class turns those into one row per
 * table.
 */
using System.Collections.Generic;
using MELMETIX.ADONET.Core.Data.Tables;
using MELMETIX.ADONET.Core.Data.Tables.InitializationStrategies;
using MELMETIX.ADONET.Core.Data.Tables.TableConverters;
using MELMETIX.ADONET.Core.Data.Tables.TypeResolvers;
using MELMETIX.ADONET.Core.Models;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Connection;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Services;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Tables;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Utilities;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Readers
{
    class D365BCServiceTableReader : D365BCServiceBaseTablesReader
    {
        public D365BCServiceTableReader(DataTableRequest request, D365BCConnection connection) : base(request, connection)
        {
            Logger = new D365BCLogger<D365BCServiceTableReader>();
        }

        /// <summary>
        /// Gives code in the same assembly the raw table list without building a result table.
        /// </summary>
        internal List<D365BCTableInfo> GetTablesInternal() => GetTables();

        protected override List<D365BCTableInfo> GetTables()
        {
            // The provider is created for each call and disposed when the using block exits, even
            // if the request throws.
            using (var provider = D365BCDataServiceProviderFactory.Create(Settings))
            {
                return D365BCDataServiceProviderFactory.GetTablesInfos(provider.RequestTablesData(Request.Query));
            }
        }
    }
}
