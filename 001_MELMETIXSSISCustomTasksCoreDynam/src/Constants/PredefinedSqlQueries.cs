/*
 * Provides the query texts sent to the service: lookups of table and column metadata, a one-row
 * Company probe, and string.Format templates for selecting rows.
 */
namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Constants
{
    class PredefinedSqlQueries
    {
        public const string CompanyTableName = "Company";
        public const string CompanyTableColumnNameField = "Name";


        public const string PingD365Instance = "SELECT * FROM Company LIMIT 1";

        public const string SelectFromTableFormat = "SELECT {0} FROM {1} LIMIT {2} OFFSET {3}";
        public const string SelectFromTableFormatNoLimits = "SELECT {0} FROM {1}";
        /// <summary>
        /// Placeholders keep fixed positions across templates: {2} and {3} are always limit and
        /// offset, so here the WHERE clause takes {4}. Only in the no-limits WHERE template does
        /// the clause use {2}.
        /// </summary>
        public const string SelectFromTableFormatWithWhere = "SELECT {0} FROM {1} WHERE {4} LIMIT {2} OFFSET {3}";
        public const string SelectFromTableFormatWithWhereNoLimits = "SELECT {0} FROM {1} WHERE {2}";

        public const string SelectTables = "SELECT * FROM SYS.TABLES";

        /// <summary>
        /// The table name is placed between single quotes to filter the column metadata of one
        /// table.
        /// </summary>
        public const string SelectColumnsFormat = "SELECT * FROM [SYS].[COLUMNS] WHERE TABLE_NAME = '{0}'";

        public const string TableNameField = "TABLE_NAME";
    }
}
