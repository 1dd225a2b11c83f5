/*
 * Pairs an array of column metadata with a growable list of rows, one object array per row,
 * starting empty.
 */
using System.Collections.Generic;
using MELMETIX.ADONET.Core.Models;

namespace MELMETIX.AX7.Core.Readers
{
    public class Ax7Data
    {
        public Ax7Data(ColumnMetadata[] metadata)
        {
            Metadata = metadata;
            Data = new List<object[]>();
        }

        public ColumnMetadata[] Metadata { get; }

        public List<object[]> Data { get; }
    }
}
