using System;

namespace MELMETIX.AX7.Core.Readers
{
    /// <summary>
    /// Metadata for one AX table as listed by the tables readers; the flag properties say whether
    /// the table has the named system field or feature.
    /// </summary>
    public class AxTableInfo
    {
        /// <summary>
        /// Gets or set the AX table name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the table group (e.g "Periodic data", "Shared data", or "Group based data").
        /// </summary>
        public string Group { get; set; }

        /// <summary>
        /// Displays the table type (e.g. RegularTable, TempDBTable, MapTable).
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a table is a system table.
        /// </summary>
        public bool SystemTable { get; set; }

        /// <summary>
        /// Gets or set a value indicating a table is visible.
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// Shows the table is added to the release
        /// </summary>
        public string Release { get; set; }

        /// <summary>
        /// Gets or sets a value indicating that a table is allowed to cross companies.
        /// </summary>
        public bool CrossCompany { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the table contains the CreatedBy field.
        /// </summary>
        public bool CreatedBy { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the table contains the CreatedDateTime field.
        /// </summary>
        public bool CreatedDateTime { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the table contains the CreatedTransactionId field.
        /// </summary>
        public bool CreatedTransactionId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the table contains the CreatedRecIdIndex field.
        /// </summary>
        public bool CreateRecIdIndex { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the table contains the ModifiedBy field.
        /// </summary>
        public bool ModifiedBy { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the table contains the ModifiedDateTime field.
        /// </summary>
        public bool ModifiedDateTime { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the table contains the ModifiedTime field.
        /// </summary>
        public bool ModifiedTime { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the table has the Valid Time State (History) feature implemented.
        /// </summary>
        public bool IsValidTimeStateTable { get; set; }
    }
}
