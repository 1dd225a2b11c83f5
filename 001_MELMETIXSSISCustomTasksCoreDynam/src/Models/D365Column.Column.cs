/*
 * A column chosen for a query: its name, service type name, string length and numeric id.
 * QueryMapper stores it as text through TableColumnMapper.
 */
using System;
namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models
{
    public class TableColumn: ICloneable
    {
        public TableColumn() { }
        public TableColumn(string name) { this.Name = name; }

        public TableColumn(string name, string type, int stringLength)
        {
            this.Name = name;
            this.Type = type;
            this.StringLength = stringLength;
        }
        
        /// <summary>
        /// Used by TableColumnMapper.Deserialize, which passes id 0 when the text carries none.
        /// </summary>
        public TableColumn(string name, string type, int stringLength, int id)
        {
            this.Name = name;
            this.Type = type;
            this.StringLength = stringLength;
            this.Id = id;
        }

        public string Name { get; set; }
        public string Type { get; set; }
        public int StringLength { get; set; }
        public int Id { get; set; }

        /// <summary>
        /// Returns a new instance with the same four values, so later edits to the copy leave the
        /// original unchanged.
        /// </summary>
        public object Clone()
        {
            return new TableColumn(this.Name, this.Type, this.StringLength, this.Id);
        }
    }
}
