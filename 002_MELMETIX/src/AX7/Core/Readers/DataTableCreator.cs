/*
 * Chooses which field names the shared table creator should request for an AX query, with three
 * cases. A select-all query requests every field; otherwise names come from the returned column
 * metadata when any exists, and else from the query's own field list. All names are lower-cased.
 */
using MELMETIX.ADONET.Core.Data.Tables;
using MELMETIX.ADONET.Core.Data.Tables.TableConverters;
using MELMETIX.ADONET.Core.Extensions;
using MELMETIX.ADONET.Core.Models;
using MELMETIX.ADONET.Core.Models.SqlParser;

using Field = MELMETIX.ADONET.Core.Models.SqlParser.Fields.Field;
using System.Linq;

namespace MELMETIX.AX7.Core.Readers
{
    public class DataTableCreator
    {
        public static ADONET.Core.Data.Tables.DataTableCreator CreateFromQueryLightForAX(SelectClause query, ColumnMetadata[] metadata)
        {
            var table = new ADONET.Core.Data.Tables.DataTableCreator();
            //select all
            if (query.Fields.IsSelectAll)
            {
                // Null means no filter, so every column is kept.
                table.RequestableFieldNames = null;
            }
            //if specified metadata & metadata has at least 1 field
            else if (!metadata.IsNullOrEmpty())
            {
                // Metadata takes priority over the query's field list, and null or blank names are
                // dropped. For example, metadata names "AccountNum", null and " " give
                // ["accountnum"].
                table.RequestableFieldNames = metadata.Select(f => f?.Name?.ToLower()).Where(f => !f.IsNullOrEmptyOrWhitespace()).ToList();
            }
            //select 1 or more fields from query (ex.: select firstname ...)
            else
            {
                // Every field in the query must have a non-null Name, or this throws.
                table.RequestableFieldNames = query.Fields.Select(f => f.Name.ToLower()).ToList();
            }
            return table;
        }
    }
}
