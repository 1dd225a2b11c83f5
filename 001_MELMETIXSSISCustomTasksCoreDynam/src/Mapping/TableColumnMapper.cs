/*
 * Converts a TableColumn to and from text holding name, type, string length and id, joined by a
 * pipe padded with two spaces, as used inside QueryMapper's column list.
 */
using MELMETIX.ADONET.Core.Extensions;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Mapping
{
    public class TableColumnMapper : BaseMapper, IMapper<TableColumn>
    {
        private const string COLUMN_FIELD_SEPARATOR = "  |  ";

        public TableColumn Deserialize(string value)
        {
            if (value.IsNullOrEmptyOrWhitespace())
            {
                return null;
            }

            var parts = value.Split(new[] { COLUMN_FIELD_SEPARATOR }, System.StringSplitOptions.None);
            if (parts.Length < 3)
            {
                return null;
            }

            string name = parts[0];
            string type = parts[1];
            // The length field is required and must be an integer, or int.Parse throws and the
            // exception reaches the caller.
            int stringLength = int.Parse(parts[2]);
            int id = 0;

            // The id is optional: a missing or unreadable fourth field leaves it 0. For example,
            // "No  |  Code  |  20" gives id 0.
            if (parts.Length > 3)
            {
                try
                {
                    id = int.Parse(parts[3]);
                }
                catch { }
            }

            return new TableColumn(name, type, stringLength, id);
        }

        public string Serialize(TableColumn value)
        {
            if (value == null)
            {
                return null;
            }

            return $"{value.Name}" +
                $"{COLUMN_FIELD_SEPARATOR}" +
                $"{value.Type}" +
                $"{COLUMN_FIELD_SEPARATOR}" +
                $"{value.StringLength}" +
                $"{COLUMN_FIELD_SEPARATOR}" +
                $"{value.Id}";
        }
    }
}
