/*
 * Holds descriptive settings for one table as plain settable properties; nothing here validates
 * them, so each value is whatever the caller assigns.
 */
namespace MELMETIX.AX7.Core.Data.Offline
{
    internal class AxTableInfo
    {
        public string Name { get;  set; }
        public string Group { get;  set; }
        public string Type { get;  set; }
        public bool SystemTable { get;  set; }
        public bool Visible { get;  set; }
        public string Release { get;  set; }
        public bool CrossCompany { get;  set; }
        /// <summary>
        /// These audit-named members are booleans, so they hold a yes/no flag rather than an audit
        /// value.
        /// </summary>
        public bool CreatedBy { get;  set; }
        public bool CreatedDateTime { get;  set; }
        public bool CreatedTransactionId { get;  set; }
        public bool CreateRecIdIndex { get;  set; }
        public bool ModifiedBy { get;  set; }
        public bool ModifiedDateTime { get; set; }
        public bool ModifiedTime { get; set; }
    }
}
