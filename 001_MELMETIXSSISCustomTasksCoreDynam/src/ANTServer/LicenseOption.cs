/*
 * One license option from an ANTserver group; Json.NET honours the DataMember names, so the JSON
 * field Value fills the Enabled property.
 */
using System.Diagnostics;
using System.Runtime.Serialization;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.ANTServer
{
    [DataContract()]
    [DebuggerDisplay("{Caption} - {Name} - {Enabled}")]
    public class LicenseOption
    {
        [DataMember(Name = "Caption")]
        public string Caption { get; set; }

        [DataMember(Name = "Name")]
        public string Name { get; set; }

        [DataMember(Name = "Value")]
        public bool Enabled { get; set; }
    }
}
