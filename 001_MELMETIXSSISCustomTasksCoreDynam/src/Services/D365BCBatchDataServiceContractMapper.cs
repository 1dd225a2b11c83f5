/*
 * Builds a series of TableData page requests for one query. The mapper keeps a running offset and
 * a count of requested rows, so one instance must follow one paged read from start to end. Each
 * GetSelectClause call advances that state and returns null once a positive Limit has been fully
 * requested.
 */
using System;
using MELMETIX.ADONET.Core.Models.SqlParser;
using MELMETIX.ADONET.Core.Models.SqlParser.Expressions;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.D365BCDataManagerService;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Services
{
    internal class D365BCBatchDataServiceContractMapper : BaseD365BCDataServiceDataContractMapper
    {
        /// <summary>
        /// Start position of the next page; 0 means no page has been requested yet.
        /// </summary>
        private int _currentOffset;
        /// <summary>
        /// Total rows requested so far. It grows by the requested page size, not by the rows
        /// actually returned.
        /// </summary>
        private int _numberOfReadedItems;
        /// <summary>
        /// Rows per page. It can shrink permanently so that the last page stops exactly at the
        /// query's Limit.
        /// </summary>
        public int BatchSize { get; private set; }

        public D365BCBatchDataServiceContractMapper(int batchSize)
        {
            BatchSize = batchSize;
        }

        public override TableData GetSelectClause(SelectClause selectClause, D365BCConnectionDetails settings)
        {
            if (selectClause == null)
                return null;
            
            // With Limit 0 there is no cap, and this check never ends the read.
            if(selectClause.Limit.Limit > 0 && _numberOfReadedItems == selectClause.Limit.Limit)
                return null;

            var tdSelectClause = new TableData();
            AddFromClause(selectClause, tdSelectClause);
            AddFieldsClause(selectClause, tdSelectClause);
            AddWhereClause(selectClause, tdSelectClause);            
            AddBatchLimitClause(selectClause, tdSelectClause);

            Console.WriteLine(
                $"Request D365BC data with offset={tdSelectClause.start} and limit={tdSelectClause.limit}");
            return tdSelectClause;
        }
        
        protected void AddBatchLimitClause(SelectClause selectClause, TableData tdSelectClause)
        {
            // For example, with BatchSize 100 and Limit 250, the first two calls ask for 100 rows
            // each. The third call finds 100+200 > 250, sets BatchSize to 50 and asks for 50 rows.
            // The fourth call returns null because 250 rows have been read.
            if (selectClause.Limit.Limit > 0)
                if (BatchSize + _numberOfReadedItems > selectClause.Limit.Limit)
                    BatchSize = selectClause.Limit.Limit - _numberOfReadedItems;
                
            tdSelectClause.limit = BatchSize;

            // The first call starts at the query's Offset, for example 10. Later calls start at
            // 10+100=110, then 210, and so on.
            if (_currentOffset == 0)
            {
                tdSelectClause.start = selectClause.Limit.Offset;
                _currentOffset = selectClause.Limit.Offset;
            }
            else
            {
                tdSelectClause.start = _currentOffset;
            }

            _currentOffset = _currentOffset + BatchSize;
            _numberOfReadedItems = _numberOfReadedItems + BatchSize;
        }
    }
}
