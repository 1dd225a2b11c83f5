using System.Linq;
using System.Collections.Generic;
using System.Data;
using MELMETIX.ADONET.Core.Data.Tables.TableConverters;
using MELMETIX.ADONET.Core.Models.SqlParser;

namespace MELMETIX.ADONET.Core.Data.Tables
{
    /// <summary>
    /// Builds a reader's result table through a converter, passing it the columns the query asks
    /// for.
    /// </summary>
    public class DataTableCreator
    {
        private DataTable _table;

        /// <summary>
        /// Lower-case names of the requested columns; null means all columns.
        /// </summary>
        public List<string> RequestableFieldNames { get; set; }

        /// <summary>
        /// SELECT * requests all columns, otherwise the selected field names.
        /// </summary>
        public static DataTableCreator CreateFromQueryLight(SelectClause query)
        {
            return new DataTableCreator
            {
                RequestableFieldNames = query.Fields.IsSelectAll
                    ? null
                    : query.Fields.Select(f => f.Name.ToLower()).ToList()
            };
        }

        public void Load(IDataTableConverter converter)
        {
            _table = converter.GetDataTable(RequestableFieldNames);
        }

        public DataTableResult ToDataTableResult()
        {
            return new DataTableResult {Table = _table};
        }
    }
}
