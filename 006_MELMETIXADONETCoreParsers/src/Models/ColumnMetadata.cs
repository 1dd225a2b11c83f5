using System;

namespace MELMETIX.ADONET.Core.Models
{
    public class ColumnMetadata
    {
        public ColumnMetadata()
        {
        }

        public ColumnMetadata(string name, Type type)
        {
            Name = name;
            Type = type;
        }

        public string Name { get; set; }

        public Type Type { get; set; }

        /// <summary>
        /// The position of the column in the service's reply.
        /// </summary>
        public int OriginalIndex { get; set; }

        public int StringLength { get; set; }

        /// <summary>
        /// A value the source attaches to the column, such as its id.
        /// </summary>
        public object Value { get; set; }
    }
}
