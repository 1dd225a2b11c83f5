using MELMETIX.ADONET.Core.Models.SqlParser;

namespace MELMETIX.ADONET.Core.Data.Tables
{
    /// <summary>
    /// What a command asks its reader for: the parsed statement.
    /// </summary>
    public class DataTableRequest
    {
        public SelectClause Query { get; set; }
    }
}
