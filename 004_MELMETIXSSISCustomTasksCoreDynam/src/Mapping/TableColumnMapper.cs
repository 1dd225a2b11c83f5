/*
 * Converts a TableColumn to and from the text "name  |  type  |  length". Deserialize returns null
 * for blank text or fewer than three fields, and ignores any extra fields.
 */
using System;
using MELMETIX.ADONET.Core.Extensions;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365FO.Models;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365FO.Mapping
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

            var parts = value.Split(new[] { COLUMN_FIELD_SEPARATOR }, StringSplitOptions.None);
            if (parts.Length < 3)
            {
                return null;
            }

            var name = parts[0];
            var type = parts[1];
            // int.Parse throws FormatException on empty or non-numeric length text instead of
            // returning null, so a malformed length stops the whole QueryMapper.Deserialize call.
            var length = int.Parse(parts[2]);
            return new TableColumn(name, type, length);
        }

        public string Serialize(TableColumn value)
        {
            if (value == null)
            {
                return null;
            }

            // StringLength is written as the third field, the one Deserialize reads back as the
            // length.
            return $"{value.Name}" +
                   $"{COLUMN_FIELD_SEPARATOR}" +
                   $"{value.Type}" +
                   $"{COLUMN_FIELD_SEPARATOR}" +
                   $"{value.StringLength}";
        }
    }
}
