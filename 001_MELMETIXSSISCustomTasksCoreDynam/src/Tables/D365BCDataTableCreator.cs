using MELMETIX.ADONET.Core.Data.Tables;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Tables
{
    public static class D365BCDataTableCreator
    {
        /// <summary>
        /// Keeps every column the converter gives: the service has already reduced the reply to
        /// the requested columns.
        /// </summary>
        public static DataTableCreator CreateFromQueryLightForD365BCData()
        {
            return new DataTableCreator { RequestableFieldNames = null };
        }
    }
}
