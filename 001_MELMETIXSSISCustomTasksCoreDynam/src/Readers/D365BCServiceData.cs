/*
 * Accumulates rows for one read: column metadata fixed at construction plus a row list, created
 * empty, that callers append to.
 */
using System.Collections.Generic;
using MELMETIX.ADONET.Core.Models;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Readers
{
    public class D365BCServiceData
    {
        public D365BCServiceData(ColumnMetadata[] metadata)
        {
            Metadata = metadata;
            Data = new List<object[]>();
        }

        public ColumnMetadata[] Metadata { get; }

        public List<object[]> Data { get; }
    }
}
