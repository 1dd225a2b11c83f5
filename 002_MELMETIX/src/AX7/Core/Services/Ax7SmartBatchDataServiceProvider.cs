/*
 * Runs a table read as a series of RecId-keyed batch requests to the data manager service. One
 * mapper, built from the RecIdBatchSize setting, lives as long as the provider and carries the
 * batch state. RequestData and PostProcessRequestedData must therefore alternate for the same
 * query.
 */
using System;
using System.Collections.Generic;
using MELMETIX.ADONET.Core.Models.SqlParser;
using MELMETIX.AX7.Core.Readers;
using MELMETIX.AX7.GARDATIADataManagerService;

namespace MELMETIX.AX7.Core.Services
{
    public class Ax7SmartBatchDataServiceProvider : BaseAx7DataServiceProvider
    {
        private readonly Ax7SmartBatchDataServiceContractMapper _ax7DataServiceContractMapper;

        public Ax7SmartBatchDataServiceProvider(AX7Settings ax7Settings) : base(ax7Settings)
        {
            _ax7DataServiceContractMapper = new Ax7SmartBatchDataServiceContractMapper(ax7Settings.RecIdBatchSize);
        }

        public override Ax7DataServiceResponse RequestData(SelectClause selectClause, AX7Settings settings)
        {
            // Mapping happens outside the retry wrapper, so a retry resends the same batch and the
            // mapper's counters advance only once per RequestData call.
            var mappedSelectClause = _ax7DataServiceContractMapper.GetSelectClause(selectClause, settings);

            return ExecuteRetryableByTimeoutAxServiceOperation(service =>
            {
                // 'mappedSelectClause' should be null only when we searched for all batches in AX and we find it.
                if(mappedSelectClause == null)
                {
                    // No service call is made here; the response carries no result and true.
                    return new Ax7DataServiceResponse(null, true);
                }

                var resultData = service.getData(new getData(
                    new CallContext() { Company = _ax7Settings.Company, PartitionKey = _ax7Settings.PartitionKey },
                    mappedSelectClause));

                return new Ax7DataServiceResponse(resultData.result, false);
            });
        }

        public override void PostProcessRequestedData(Ax7Data fullDataSet, List<object[]> retrievedDataSet, SelectClause requestQuery)
        {
            // This must run before the next RequestData so that the following request's recid
            // bound starts after this batch.
            _ax7DataServiceContractMapper.GetMaxRecIdValue(fullDataSet, retrievedDataSet, requestQuery);

            Console.WriteLine($"Current batch for [{requestQuery.From.Tables[0].TableName}] - records retrieved : {retrievedDataSet?.Count}");
            Console.WriteLine($"Current batch for [{requestQuery.From.Tables[0].TableName}] - {DateTime.Now}");
            Console.WriteLine();
        }
    }
}
