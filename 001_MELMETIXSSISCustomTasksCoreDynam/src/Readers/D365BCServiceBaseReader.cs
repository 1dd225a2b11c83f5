/*
 * Base for the service readers: it keeps the connection's settings for subclasses and exposes the
 * loaded result and a check for whether anything was read.
 */
using MELMETIX.ADONET.Core.Exceptions;
using MELMETIX.ADONET.Core.Data.Tables;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Connection;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Readers
{
    public abstract class D365BCServiceBaseReader : DataTableReader<D365BCConnection>
    {
        protected readonly D365BCConnectionDetails Settings;
        protected D365BCServiceBaseReader(DataTableRequest request, D365BCConnection connection)
            : base(request, connection)
        {
            // Captured once here; subclass constructors pass it on to create their data service
            // providers.
            Settings = Connection.Dynamics365bcsSettings;
        }

        public bool HasDataOrMetadata()
        {
            try
            {
                // Any exception while reading HasRows or Metadata yields false instead of
                // propagating.
                return HasRows || Metadata.Count > 0;
            }
            catch
            {
                return false;
            }
        }

        public DataTableResult GetResult()
        {
            return Result;
        }
    }
}
