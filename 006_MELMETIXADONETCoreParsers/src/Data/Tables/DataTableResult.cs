/*
 * Carries the DataTable that a reader serves its rows from.
 */
using System.Data;

namespace MELMETIX.ADONET.Core.Data.Tables
{
    public class DataTableResult
    {
        public DataTable Table { get; set; }
    }
}
