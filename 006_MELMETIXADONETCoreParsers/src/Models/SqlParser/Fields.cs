using System.Collections.Generic;

namespace MELMETIX.ADONET.Core.Models.SqlParser.Fields
{
    public enum FieldType
    {
        Column
    }

    public class Field
    {
        /// <summary>
        /// The column name without brackets.
        /// </summary>
        public string Name { get; set; }

        public FieldType Type { get; set; }
    }

    /// <summary>
    /// The select list; for SELECT * it is empty and IsSelectAll is set.
    /// </summary>
    public class FieldList : List<Field>
    {
        public bool IsSelectAll { get; set; }
    }
}
