/*
 * A column name, plus its type and string length when read from the system columns view.
 * D365DataProvider's query building reads only Name.
 */
namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365FO.Models
{
    public class TableColumn
    {
        public TableColumn()
        {
        }

        public TableColumn(string name)
        {
            Name = name;
        }

        public TableColumn(string name, string type, int stringLength)
        {
            Name = name;
            Type = type;
            StringLength = stringLength;
        }

        public string Name { get; set; }

        public string Type { get; set; }

        public int StringLength { get; set; }
    }

}
