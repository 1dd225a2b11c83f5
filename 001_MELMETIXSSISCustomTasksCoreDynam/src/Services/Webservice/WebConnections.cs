/*
 * Plain data holders with public fields. WSColumns names one table; WSData carries a table, its
 * columns, a start, a limit and filters; WSTables has no members.
 */
using MELMETIX.ADONET.Core.Models;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Services.Webservice
{
    public class WSColumns
    {
        public string tableName;


        public WSColumns()
        {

        }

        public WSColumns(string tableName)
        {
            this.tableName = tableName;
        }
    }

    public class WSData
    {
        public string tableName;
        public string[] columns;
        public int start;
        public int limit;
        public string[] filters;

        public WSData()
        {
        }


        /// <summary>
        /// Stores the arrays as given, without copying, so later changes to them show here.
        /// </summary>
        public WSData(string tableName, string[] columns, int start, int limit, string[] filters)
        {
            this.tableName = tableName;
            this.columns = columns;
            this.start = start;
            this.limit = limit;
            this.filters = filters;
        }

    }

    public class WSTables
    {
        public WSTables()
        {

        }
    }
}
