/*
 * Turns a D365Query into one string and back, handing each column, filter and valid-time state to
 * its own mapper. The top level has four fields (table name, columns, filters, valid-time state)
 * split by Separator from BaseMapper. Columns and filters are each joined by "  &&  " within their
 * field. Deserialize needs at least three fields and drops any column or filter its mapper
 * rejects.
 */
using System.Linq;
using MELMETIX.ADONET.Core.Extensions;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365FO.Models;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365FO.Mapping
{
    public class QueryMapper : BaseMapper, IMapper<D365Query>
    {
        /// <summary>
        /// Both lists share "  &amp;&amp;  ", which differs from the "  |  " used inside each
        /// column and filter, so splitting one level leaves the inner fields whole.
        /// </summary>
        private const string COLUMN_NAME_SEPARATOR = "  &&  ";
        private const string FILTER_SEPARATOR = "  &&  ";
        private readonly FilterMapper _filterMapper;
        private readonly TableColumnMapper _columnMapper;
        private readonly ValidTimeStateMapper _validTimeStateMapper;

        public QueryMapper()
        {
            _filterMapper = new FilterMapper();
            _columnMapper = new TableColumnMapper();
            _validTimeStateMapper = new ValidTimeStateMapper();
        }
        public D365Query Deserialize(string value)
        {
            if (value.IsNullOrEmptyOrWhitespace())
            {
                return null;
            }

            // parts[0] holds the table, parts[1] the columns, parts[2] the filters, and the
            // optional parts[3] the valid-time state. Any fields after the fourth are ignored.
            var parts = value.Split(new[] { Separator }, System.StringSplitOptions.None);
            if (parts.Length < 3)
            {
                return null;
            }

            // An empty field splits into a single "" element. The item mapper returns null for it
            // and the Where drops it, so the result is an empty list, not null.
            var columns = parts[1].Split(new[] { COLUMN_NAME_SEPARATOR }, System.StringSplitOptions.None);
            var filters = parts[2].Split(new[] { FILTER_SEPARATOR }, System.StringSplitOptions.None);
            var query = new D365Query()
            {
                TableName = parts[0],
                Columns = columns.Select(c => _columnMapper.Deserialize(c)).Where(c => c != null).ToList(),
                WhereConditions = filters.Select(f => _filterMapper.Deserialize(f)).Where(f => f != null).ToList()
            };
            // A three-field string leaves ValidTimeState unset.
            if (parts.Length == 3)
            {
                return query;
            }

            if (parts.Length > 3)
            {
                query.ValidTimeState = _validTimeStateMapper.Deserialize(parts[3]);
            }

            return query;
        }

        public string Serialize(D365Query value)
        {
            if (value == null)
            {
                return null;
            }

            var columns = SerializeColumns(value);
            var filters = SerializeFilters(value);
            var validTimeStates = SerializeValidTimeState(value);
            // Null parts become empty text. A query without a valid-time state still ends with
            // Separator and an empty fourth field, which ValidTimeStateMapper turns back into
            // null.
            return $"{value.TableName}{Separator}{columns}{Separator}{filters}{Separator}{validTimeStates}";
        }

        private string SerializeValidTimeState(D365Query value)
        {
            if (value?.ValidTimeState == null)
            {
                return null;
            }

            return _validTimeStateMapper.Serialize(value.ValidTimeState);
        }

        private string SerializeFilters(D365Query value)
        {
            if (value?.WhereConditions == null)
            {
                return null;
            }

            // A null condition serializes to null and becomes an empty segment between separators,
            // which Deserialize later drops.
            return string.Join(FILTER_SEPARATOR, value.WhereConditions.Select(c => _filterMapper.Serialize(c)));
        }

        private string SerializeColumns(D365Query value)
        {
            if (value?.Columns == null)
            {
                return null;
            }

            return string.Join(COLUMN_NAME_SEPARATOR, value.Columns.Select(c => _columnMapper.Serialize(c)));
        }
    }
}
