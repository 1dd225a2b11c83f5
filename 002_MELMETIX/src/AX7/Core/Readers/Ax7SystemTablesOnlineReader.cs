/*
 * Fetches the AX table list live from the AX7 data service and supplies it to
 * BaseAx7SystemTablesReader, which turns it into table rows. The raw response is split into rows
 * by the result parser, and each row is mapped by position into an AxTableInfo.
 */
using System.Collections.Generic;

using MELMETIX.ADONET.Core.Data.Tables;

namespace MELMETIX.AX7.Core.Readers
{
    internal class Ax7SystemTablesOnlineReader : BaseAx7SystemTablesReader
    {
        public Ax7SystemTablesOnlineReader(DataTableRequest request, AX7Command command) : base(request, command)
        {
            this.Logger = new Utilities.AX7Logger<Ax7SystemTablesOnlineReader>();
        }

        /// <summary>
        /// Gives code in the same assembly the table list without going through the base reader's
        /// LoadResult.
        /// </summary>
        internal List<AxTableInfo> GetTablesInternal()
        {
            return GetTables();
        }

        protected override List<AxTableInfo> GetTables()
        {
            // A new data service provider is created from the command settings on each call.
            var tablesData = Services.Ax7DataServiceProviderFactory
                .Create(Command.CommandSettings)
                .RequestTablesData(Request.Query);

            // The parsed columns are not used; the mapping below relies on fixed positions only.
            Services.Ax7DataServiceResultParser.ParseTableInfo(tablesData, out var columns, out var tablesInfo);

            var resTablesInfo = new List<AxTableInfo>();
            foreach (var tblData in tablesInfo)
            {
                // Positions 0 to 2 and 13 must hold strings, and positions 3 to 12 must hold
                // booleans. A shorter row, a null flag or a value of another type throws, and
                // because nothing here catches it, the whole list fails.
                var tableInfo = new AxTableInfo
                {
                    Name = (string)tblData[0],
                    Group = (string)tblData[1],
                    Type = (string)tblData[2],
                    SystemTable = (bool)tblData[3],
                    Visible = (bool)tblData[4],
                    CrossCompany = (bool)tblData[5],
                    CreatedBy = (bool)tblData[6],
                    CreatedDateTime = (bool)tblData[7],
                    CreatedTransactionId = (bool)tblData[8],
                    CreateRecIdIndex = (bool)tblData[9],
                    ModifiedBy = (bool)tblData[10],
                    ModifiedDateTime = (bool)tblData[11],
                    ModifiedTime = (bool)tblData[12],
                    Release = (string)tblData[13]
                };
                // The fifteenth value is optional; when it is absent, IsValidTimeStateTable keeps
                // its default.
                if (tblData.Length >= 15)
                {
                    tableInfo.IsValidTimeStateTable = (bool)tblData[14];
                }
                resTablesInfo.Add(tableInfo);
            }
            return resTablesInfo;
        }
    }
}
