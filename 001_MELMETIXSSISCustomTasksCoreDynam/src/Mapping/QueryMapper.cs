/*
 * Turns a D365BCQuery into one line of text and back. The table name, the column list and the
 * filter list are joined by the base Separator, and the items inside each list are joined by "  &&
 * ". Each item is passed to TableColumnMapper or FilterMapper, so item text must not contain
 * either separator, or the split goes wrong.
 */
using System;
using System.Linq;
using MELMETIX.ADONET.Core.Extensions;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Mapping
{
    public class QueryMapper : BaseMapper, IMapper<D365BCQuery>
    {
        /// <summary>
        /// Both list separators hold the same text, and Deserialize splits filters on the column
        /// one. The two constants must stay equal for filter lists to read back.
        /// </summary>
        private const string COLUMN_NAME_SEPARATOR = "  &&  ";
        private const string FILTER_SEPARATOR = "  &&  ";

        private readonly FilterMapper _filterMapper;
        private readonly TableColumnMapper _columnMapper;

        public QueryMapper()
        {
            _filterMapper = new FilterMapper();
            _columnMapper = new TableColumnMapper();
        }

        public D365BCQuery Deserialize(string value)
        {
            if (value.IsNullOrEmptyOrWhitespace())
            {
                return null;
            }

            // Text beyond the third section is ignored, and fewer than three sections gives null.
            var parts = value.Split(new[] { Separator }, System.StringSplitOptions.None);
            if (parts.Length < 3)
            {
                return null;
            }

            // Items the item mapper rejects come back null and are dropped. An empty section
            // splits into one empty item, which is rejected for having fewer than three fields, so
            // it gives an empty list.
            var columnsParts = parts[1].Split(new[] { COLUMN_NAME_SEPARATOR }, System.StringSplitOptions.None);
            var filterParts = parts[2].Split(new[] { COLUMN_NAME_SEPARATOR }, System.StringSplitOptions.None);

            var query = new D365BCQuery()
            {
                TableName = parts[0],
                Columns = columnsParts.Select(c => _columnMapper.Deserialize(c)).Where(c => c != null).ToList(),
                WhereConditions = filterParts.Select(f => _filterMapper.Deserialize(f)).Where(f => f != null).ToList()
            };

            return query;
        }

        public string Serialize(D365BCQuery value)
        {
            if (value == null)
            {
                return null;
            }

            var columnPart = this.SerializeColumns(value);
            var filterPart = this.SerializeFilters(value);

            // Null lists leave their section empty. For example, table "Customer" with one column
            // and no filters gives "Customer   |||   No  |  Code  |  20  |  0   |||   ".
            return value?.TableName + this.Separator + columnPart + Separator + filterPart;
        }

        private string SerializeFilters(D365BCQuery value)
        {
            if (value?.WhereConditions == null)
            {
                return null;
            }

            return string.Join(FILTER_SEPARATOR, value.WhereConditions.Select(c => this._filterMapper.Serialize(c)));
        }

        private string SerializeColumns(D365BCQuery value)
        {
            if (value?.Columns == null)
            {
                return null;
            }

            return string.Join(COLUMN_NAME_SEPARATOR, value.Columns.Select(c => this._columnMapper.Serialize(c)));
        }
    }
}
