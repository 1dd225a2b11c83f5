/*
 * The unpaged provider that the factory picks when BatchSize is zero or negative. Each RequestData
 * call maps the clause into a single TableData request with a stateless mapper, sends it through
 * the retrying SOAP call, and deserialises the JSON reply into D365BCResultData.
 */
using MELMETIX.ADONET.Core.Models.SqlParser;
using MELMETIX.ADONET.Core.Models.SqlParser.Expressions;
using MELMETIX.ADONET.Core.Models.SqlParser.Tables;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Helpers;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Tools;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core;
using System.ServiceModel;
using System.ServiceModel.Channels;
using MELMETIX.ADONET.Core.Interfaces;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Processors;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.D365BCDataManagerService;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Services
{
    internal class D365BCDataServiceProvider : BaseD365BCDataServiceProvider
    {
        /// <summary>
        /// Stateless, so one instance serves any number of queries.
        /// </summary>
        private readonly D365BCDataServiceContractMapper d365BCDataServiceContractMapper;

        public D365BCDataServiceProvider(D365BCConnectionDetails settings) : base(settings)
        {
            d365BCDataServiceContractMapper = new D365BCDataServiceContractMapper();            
        }

        public override D365BCResultData RequestData(SelectClause selectClause, D365BCConnectionDetails settings)
        {
            return ExecuteRetryableByTimeoutAxServiceOperation(service =>
            {
                // Mapping happens inside the retry lambda, so it is repeated on each attempt. The
                // mapper keeps no state, so every attempt builds the request from the same clause.
                var tableDataRequest = d365BCDataServiceContractMapper.GetSelectClause(selectClause, settings);                
                var response = service.TableData(tableDataRequest).return_value;
                // return_value is JSON text, deserialised into the result model.
                return response.FromJson<D365BCResultData>();
            });
        }
    }
}
