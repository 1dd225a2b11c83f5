using System.Collections.Generic;

namespace MELMETIX.ADONET.Core.Models.SqlParser.Tables
{
    /// <summary>
    /// A table of the FROM clause, names without brackets: [SYS].[COLUMNS] gives DatabaseName
    /// "SYS" and TableName "COLUMNS"; a table without a prefix has no DatabaseName.
    /// </summary>
    public class TableRef
    {
        public string DatabaseName { get; set; }

        public string TableName { get; set; }
    }

    public class FromClause
    {
        public List<TableRef> Tables { get; set; } = new List<TableRef>();
    }
}
