/*
 * Describes a column read from service data through data contract names. ToString returns the
 * column name, so any string conversion of the object shows that name.
 */
using System.Runtime.Serialization;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models
{
    [DataContract]
    public class D365BCColumn
    {
        [DataMember(Name = "ID")]
        public int ID { get; set; }

        [DataMember(Name = "Name")]
        public string Name { get; set; }

        [DataMember(Name = "DataType")]
        public string DataType { get; set; }

        [DataMember(Name = "DataSize")]
        public int DataSize { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
