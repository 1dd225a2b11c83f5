/*
 * Metadata for one table, copied field by field from the driver's system-tables record by
 * GetAllTables. GetTableInfo looks entries up by Name, ignoring case.
 */
namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365FO.Models
{
    public class AxTableInfo
    {
        public string Name { get; set; }

        public string Group { get; set; }

        public string Type { get; set; }

        public bool SystemTable { get; set; }

        public bool Visible { get; set; }

        public string Release { get; set; }

        public bool CrossCompany { get; set; }

        public bool CreatedBy { get; set; }

        public bool CreatedDateTime { get; set; }

        public bool CreatedTransactionId { get; set; }

        public bool CreateRecIdIndex { get; set; }

        public bool ModifiedBy { get; set; }

        public bool ModifiedDateTime { get; set; }

        public bool ModifiedTime { get; set; }

        public bool IsValidTimeStateTable { get; set; }
    }
}
