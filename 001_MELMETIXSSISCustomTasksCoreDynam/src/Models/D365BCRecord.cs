/*
 * A single name and value pair, bound by the data contract names "Name" and "Value".
 */
using System.Runtime.Serialization;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models
{
    [DataContract]
    public class D365BCRecord
    {
        [DataMember(Name = "Name")]
        public string Name { get; set; }

        [DataMember(Name = "Value")]
        public string Value { get; set; }
    }
}
