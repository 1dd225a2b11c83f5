/*
 * Supplies the system-tables listing from AxOfflineDataProvider instead of a live service, leaving
 * the rest of the reading to BaseAx7SystemTablesReader.
 */
using System.Collections.Generic;
using MELMETIX.ADONET.Core.Data.Tables;
using MELMETIX.AX7.Core.Data.Offline;
using MELMETIX.AX7.Core.Utilities;

namespace MELMETIX.AX7.Core.Readers
{
    internal class Ax7SystemTablesOfflineReader : BaseAx7SystemTablesReader
    {
        private readonly AxOfflineDataProvider _dataProvider;

        public Ax7SystemTablesOfflineReader(DataTableRequest request, AX7Command command) : base(request, command)
        {
            _dataProvider = new AxOfflineDataProvider();
            // Assigned after the base constructor runs, so it replaces any logger the base
            // assigned.
            Logger = new AX7Logger<Ax7SystemTablesOfflineReader>();
        }

        protected override List<AxTableInfo> GetTables()
        {
            return _dataProvider.GetTables();
        }
    }
}
