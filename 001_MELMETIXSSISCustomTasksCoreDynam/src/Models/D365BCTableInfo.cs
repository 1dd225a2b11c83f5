/*
 * Plain holder for a table's numeric ID and its name.
 */
namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models
{
    public class D365BCTableInfo
    {
        public int ID { get; set; }

        public string Name { get; set; }
    }
}
