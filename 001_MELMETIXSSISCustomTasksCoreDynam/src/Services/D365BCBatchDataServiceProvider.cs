/*
 * The paged provider that the factory picks when BatchSize is positive. One batch mapper lives as
 * long as the provider, so successive RequestData calls on the same query step through the pages.
 * Once the mapper signals that the limit is reached, an empty result is returned and TableData is
 * not called.
 */
using MELMETIX.ADONET.Core.Models.SqlParser;
using MELMETIX.ADONET.Core.Models.SqlParser.Expressions;
using MELMETIX.ADONET.Core.Models.SqlParser.Tables;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Helpers;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Tools;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core;
using System.ServiceModel;
using System.ServiceModel.Channels;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.D365BCDataManagerService;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Constants;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models;
using MELMETIX.ADONET.Core.Interfaces;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Processors;


namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Services
{
    public class D365BCBatchDataServiceProvider : BaseD365BCDataServiceProvider
    {
        /// <summary>
        /// Stateful: it holds the paging position, so one provider instance serves one paged read.
        /// </summary>
        private readonly D365BCBatchDataServiceContractMapper d365BCBatchDataServiceContractMapper;

        public D365BCBatchDataServiceProvider(D365BCConnectionDetails settings) : base(settings)
        {
            d365BCBatchDataServiceContractMapper = new D365BCBatchDataServiceContractMapper(settings.BatchSize);            
        }   

        public override D365BCResultData RequestData(SelectClause selectClause, D365BCConnectionDetails settings)
        {
            // The page is mapped once, outside the retry, so a retried attempt sends the same page
            // again instead of moving the offset forward.
            var tableDataRequest = d365BCBatchDataServiceContractMapper.GetSelectClause(selectClause, settings);
            return ExecuteRetryableByTimeoutAxServiceOperation(service =>
            {
                // A null request means a null clause or a fully read Limit. It yields an empty
                // D365BCResultData without calling TableData.
                if (tableDataRequest == null)
                {
                    return new D365BCResultData();
                }
                else
                {
                    var response = service.TableData(tableDataRequest).return_value;
                    // The service returns JSON text, which is deserialised into the result model.
                    return response.FromJson<D365BCResultData>();
                }
            });
        }
    }
}
