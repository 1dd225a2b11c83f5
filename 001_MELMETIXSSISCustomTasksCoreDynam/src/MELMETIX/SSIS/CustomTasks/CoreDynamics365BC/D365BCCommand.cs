/*
 * Command type bound to D365BCConnection through DataTableCommand; reading a table is delegated to
 * ReaderFactory, which receives both the request and this command.
 */
using System.Data;
using MELMETIX.ADONET.Core.Data.Tables;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC
{
    public class D365BCCommand : DataTableCommand<D365BCConnection>
    {
        public D365BCCommand()
        {

        }

        protected override IDataReader ExecuteReader(DataTableRequest request)
        {   
            return ReaderFactory.GetReader(request, this);
        }
    }
}
