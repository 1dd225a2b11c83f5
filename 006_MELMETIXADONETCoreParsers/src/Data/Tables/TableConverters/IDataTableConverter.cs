using System.Collections.Generic;
using System.Data;

namespace MELMETIX.ADONET.Core.Data.Tables.TableConverters
{
    public interface IDataTableConverter
    {
        /// <param name="requestableFieldNames">Lower-case names of the requested columns; null for all.</param>
        DataTable GetDataTable(List<string> requestableFieldNames);
    }
}
