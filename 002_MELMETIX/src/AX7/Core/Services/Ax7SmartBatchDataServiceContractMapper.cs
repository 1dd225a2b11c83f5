/*
 * Builds each service query for a table that is read in RecId-keyed batches. GetSelectClause
 * assembles one request from four parts: the selected fields with recid added, the caller's
 * criteria plus recid greater than the highest RecId seen so far, ascending recid order, and a
 * limit sized to the batch. Between requests, GetMaxRecIdValue must be given the rows just
 * returned so that the next request starts after them. The count of requested items and the
 * highest RecId persist on the instance, so one instance serves one query's sequence of batches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MELMETIX.ADONET.Core.Models.SqlParser;
using MELMETIX.ADONET.Core.Models.SqlParser.Criterias;
using MELMETIX.ADONET.Core.Models.SqlParser.Fields;
using MELMETIX.ADONET.Core.Models.SqlParser.Tables;
using MELMETIX.AX7.Core.Readers;
using MELMETIX.AX7.GARDATIADataManagerService;

namespace MELMETIX.AX7.Core.Services
{
    internal class Ax7SmartBatchDataServiceContractMapper : BaseAx7DataServiceContractMapper
    {
        /// <summary>
        /// The number of rows asked for per request. AddBatchLimitClause shrinks it permanently
        /// when the last batch would pass the caller's limit.
        /// </summary>
        public int BatchSize { get; private set; }

        /// <summary>
        /// Stays zero until the first batch is built, which lets the caller's offset apply to the
        /// first request only.
        /// </summary>
        private int _currentOffset;

        /// <summary>
        /// Counts rows requested, by adding BatchSize each time, not rows actually returned.
        /// </summary>
        private int _numberOfReadedItems;

        /// <summary>
        /// The highest RecId seen so far. It starts at 0, so the first request filters on recid
        /// &gt; 0.
        /// </summary>
        private long _maxRecIdValue;

        private const string REC_ID_FIELD_NAME = "recid";

        public Ax7SmartBatchDataServiceContractMapper(int batchSize)
        {
            BatchSize = batchSize;
        }

        public override GARDATIADataManagerSelectClauseDP GetSelectClause(SelectClause selectClause, AX7Settings settings)
        {
            if (selectClause == null)
            {
                return null;
            }

            // Once the requested count reaches a positive limit, null tells the provider that no
            // more batches are needed. Example: a limit of 250 with batch size 100 gives requests
            // of 100, 100 and 50, and the fourth call returns null.
            if(selectClause.Limit.Limit > 0 && this._numberOfReadedItems == selectClause.Limit.Limit)
            {
                return null;
            }

            var tdSelectClause = new GARDATIADataManagerSelectClauseDP();

            AddFromClause(selectClause, tdSelectClause);
            AddFieldsClause(selectClause, tdSelectClause);
            AddWhereClause(selectClause, tdSelectClause);
            AddSortClause(selectClause, tdSelectClause);
            // AddBatchLimitClause advances the counters, so each GetSelectClause call counts as
            // one batch however often the request is later sent.
            AddBatchLimitClause(selectClause, tdSelectClause);
            AddValidTimeStateQueryTypeParams(selectClause, tdSelectClause, settings);

            Console.WriteLine($"Requesting new batch for [{tdSelectClause.From.From.Table[0].TableName}] at {DateTime.Now}: limit={tdSelectClause.Limit.Limit} and RecId > {_maxRecIdValue}");

            return tdSelectClause;
        }

        protected override void AddWhereClause(SelectClause selectClause, GARDATIADataManagerSelectClauseDP tdSelectClause)
        {
            base.AddWhereClause(selectClause, tdSelectClause);

            // The base criteria are copied and the RecId bound is appended as the last criterion.
            // The bound comes from the previous batch via GetMaxRecIdValue: after rows with RecIds
            // up to 5000, the next request asks for recid > 5000.
            var criteriasList = new List<GARDATIADataManagerCriteriaDP>(tdSelectClause.Where.Criteria);

            GARDATIADataManagerCriteriaDP maxRecIdIdCriteria = new GARDATIADataManagerCriteriaDP();
            maxRecIdIdCriteria.LeftClause = REC_ID_FIELD_NAME;
            maxRecIdIdCriteria.Operator = CriteriaOperator.GreaterThan.ToString();
            maxRecIdIdCriteria.RightClause = _maxRecIdValue.ToString();

            criteriasList.Add(maxRecIdIdCriteria);

            tdSelectClause.Where.Criteria = criteriasList.ToArray();
        }

        /// <summary>
        /// Any caller ordering is replaced with ascending recid. The RecId bound relies on this so
        /// that each batch continues from the highest RecId of the one before.
        /// </summary>
        protected override void AddSortClause(SelectClause selectClause, GARDATIADataManagerSelectClauseDP tdSelectClause)
        {
            tdSelectClause.Order = new GARDATIADataManagerOrderDP();
            tdSelectClause.Order.Order = new GARDATIADataManagerOrderTermsDP();
            tdSelectClause.Order.Order.OrderTerm = new GARDATIADataManagerOrderTermDP[1];
            tdSelectClause.Order.Order.OrderTerm[0] = new GARDATIADataManagerOrderTermDP { TermName = REC_ID_FIELD_NAME, OrderType = "Ascending" };
        }

        protected override void AddFieldsClause(SelectClause selectClause, GARDATIADataManagerSelectClauseDP tdSelectClause)
        {
            tdSelectClause.Fields = new GARDATIADataManagerFieldsDP();

            // Null or select-all fields send "*" and skip the recid check below.
            if (selectClause.Fields == null || selectClause.Fields.IsSelectAll)
            {
                tdSelectClause.Fields.Field = new[]
                {
                    new GARDATIADataManagerFieldDP { Name = "*" }
                };

                return;
            }

            var fieldsList = new List<GARDATIADataManagerFieldDP>();

            for (int jj = 0; jj < selectClause.Fields.Count; jj++)
            {
                var outputField = selectClause.Fields[jj];

                GARDATIADataManagerFieldDP gardatiaDataManagerFieldDP = new GARDATIADataManagerFieldDP { Name = outputField.Name };

                fieldsList.Add(gardatiaDataManagerFieldDP);
            }

            // GetMaxRecIdValue cannot advance the bound without recid in the result. So recid is
            // added both to the request and to the caller's own field list, with plain or
            // bracketed names counting as already present.
            if (!fieldsList.Any(f => !string.IsNullOrEmpty(f.Name) && (f.Name.Equals(REC_ID_FIELD_NAME, StringComparison.InvariantCultureIgnoreCase) || f.Name.Equals("[recid]", StringComparison.InvariantCultureIgnoreCase))))
            {
                fieldsList.Add(new GARDATIADataManagerFieldDP { Name = REC_ID_FIELD_NAME });
                (selectClause.Fields as List<Field>).Add(new Field { Name = REC_ID_FIELD_NAME, Type = FieldType.Column });
            }

            tdSelectClause.Fields.Field = fieldsList.ToArray();
        }

        protected void AddBatchLimitClause(SelectClause selectClause, GARDATIADataManagerSelectClauseDP tdSelectClause)
        {
            tdSelectClause.Limit = new GARDATIADataManagerLimitDP();

            // If limit set but batch size is bigger than the remaining batch size -> change batch size to remaining batch size
            if (selectClause.Limit.Limit > 0 && BatchSize + _numberOfReadedItems > selectClause.Limit.Limit)
            {
                BatchSize = selectClause.Limit.Limit - _numberOfReadedItems;
            }

            // Without a positive limit, BatchSize is used unchanged for every request.
            tdSelectClause.Limit.Limit = BatchSize;

            // Only the first request should take into account the START value
            if (_currentOffset == 0)
            {
                tdSelectClause.Limit.Offset = selectClause.Limit.Offset;
                _currentOffset = selectClause.Limit.Offset;
            }
            else
            {
                // Later batches use offset 0 because the RecId bound, not an offset, skips rows
                // already read.
                tdSelectClause.Limit.Offset = 0;
            }

            _currentOffset += BatchSize;
            _numberOfReadedItems += BatchSize;
        }

        /// <summary>
        /// Called after each batch with the rows just returned. It only ever raises _maxRecIdValue,
        /// and it does nothing when the metadata has no recid column.
        /// </summary>
        public void GetMaxRecIdValue(Ax7Data ax7Data, List<object[]> retrievedDataSet, SelectClause requestQuery)
        {
            var recIdField = ax7Data.Metadata.FirstOrDefault(f => f.Name != null && f.Name.Equals(REC_ID_FIELD_NAME, StringComparison.InvariantCultureIgnoreCase));

            if (recIdField != null)
            {
                // OfType<long> keeps only cells boxed as long, which is how Parse stores Int
                // columns, and drops nulls and other types.
                var recIdAsLongCollection = retrievedDataSet.Select(data => data[recIdField.OriginalIndex]).OfType<Int64>().ToArray();

                long maxRecIdNumberFound = recIdAsLongCollection.Max();
                long minRecIdNumberFound = recIdAsLongCollection.Min();
                string tableName = requestQuery.From.Tables[0].TableName;
                Console.WriteLine("Current batch for [" + tableName + "] - min RecId : " + minRecIdNumberFound);
                Console.WriteLine("Current batch for [" + tableName + "] - max RecId : " + maxRecIdNumberFound);

                if (maxRecIdNumberFound > _maxRecIdValue)
                {
                    _maxRecIdValue = maxRecIdNumberFound;
                }
            }
        }
    }
}
