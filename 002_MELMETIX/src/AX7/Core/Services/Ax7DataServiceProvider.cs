/*
 * Answers a query with a single getData call: it maps the parsed select clause to the service
 * contract, sends it with a CallContext, and wraps the string result as a fully loaded response.
 */
using MELMETIX.ADONET.Core.Models.SqlParser;
using MELMETIX.AX7.GARDATIADataManagerService;

namespace MELMETIX.AX7.Core.Services
{
    /// <summary>
    /// Provider used when RecIdBatchSize is zero or negative; the full result comes back from one
    /// service call.
    /// </summary>
    internal class Ax7DataServiceProvider : BaseAx7DataServiceProvider
    {
        /// <summary>
        /// Created once and reused for every request.
        /// </summary>
        private readonly Ax7DataServiceContractMapper _ax7DataServiceContractMapper;

        public Ax7DataServiceProvider(AX7Settings ax7Settings) : base(ax7Settings)
        {
            _ax7DataServiceContractMapper = new Ax7DataServiceContractMapper();
        }

        public override Ax7DataServiceResponse RequestData(SelectClause selectClause, AX7Settings settings)
        {
            return ExecuteRetryableByTimeoutAxServiceOperation(service =>
            {
                // The mapper gets the settings passed to the call, which carry the valid-time
                // values, while the CallContext below uses the Company and PartitionKey given to
                // the constructor.
                var mappedSelectClause = _ax7DataServiceContractMapper.GetSelectClause(selectClause, settings);
                var resultData = service.getData(new getData(
                    new CallContext() { Company = _ax7Settings.Company, PartitionKey = _ax7Settings.PartitionKey },
                    mappedSelectClause));

                // True, since this single call returns the whole result.
                return new Ax7DataServiceResponse(resultData.result, true);
            });
        }
    }
}
