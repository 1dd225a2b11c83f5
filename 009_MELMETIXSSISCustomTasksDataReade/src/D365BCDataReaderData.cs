/*
 * Builds SSIS output columns for a data-reader component from a list of selected table columns and
 * keeps them in step with it. Each column's type name is resolved to a CLR Type, mapped to an SSIS
 * buffer type and given length, precision and scale defaults for that type. Matching output
 * columns are updated, missing ones are created with a linked external metadata column, and
 * unselected ones are removed along with their external column.
 */
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System;
using System.Collections.Generic;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models;

namespace MELMETIX.SSIS.CustomTasks.DataReaderDynamics365BC
{
    public class D365BCDataReaderData
    {
        /// <summary>
        /// Matches on the CLR type's full name, so typeof(int) gives System.Int32 and maps to
        /// DT_I4. Any name not listed, such as System.Char or a nullable type, falls to DT_WSTR.
        /// Both System.Decimal and System.Double map to DT_NUMERIC.
        /// </summary>
        public DataType DataRecordTypeToBufferType(Type inputType)
        {
            DataType DT;
            switch (inputType.FullName)
            {
                case "System.String":
                    DT = DataType.DT_WSTR;
                    break;
                case "System.Byte":
                    DT = DataType.DT_UI1;
                    break;
                case "System.DateTime":
                    DT = DataType.DT_DBTIMESTAMP;
                    break;
                case "System.Decimal":
                    DT = DataType.DT_NUMERIC;
                    break;
                case "System.Guid":
                    DT = DataType.DT_GUID;
                    break;
                case "System.Int16":
                    DT = DataType.DT_I2;
                    break;
                case "System.Int32":
                    DT = DataType.DT_I4;
                    break;
                case "System.Int64":
                    DT = DataType.DT_I8;
                    break;
                case "System.Boolean":
                    DT = DataType.DT_BOOL;
                    break;
                case "System.Single":
                    DT = DataType.DT_R4;
                    break;
                case "System.Double":
                    DT = DataType.DT_NUMERIC;
                    break;
                case "System.UInt16":
                    DT = DataType.DT_UI2;
                    break;
                case "System.UInt32":
                    DT = DataType.DT_UI4;
                    break;
                case "System.UInt64":
                    DT = DataType.DT_UI8;
                    break;
                default:
                    DT = DataType.DT_WSTR;
                    break;
            }
            return DT;
        }

        /// <summary>
        /// Returns dt as given and never sets isLong, so the caller's flag keeps whatever value it
        /// passed in.
        /// </summary>
        public DataType ConvertBufferDataTypeToFitManaged(DataType dt, ref bool isLong)
        {
            return dt;
        }

        /// <summary>
        /// Reads only selectedAttributes and matches existing output columns by exact,
        /// case-sensitive name. A second run with the same selection changes nothing, because
        /// properties are reset only when one of them differs.
        /// </summary>
        public void CreateColumnsFromDataTable(IDTSOutput100 output, List<TableColumn> attributesMetaData, List<TableColumn> selectedAttributes)
        {
            // Collects every selected name so the final pass can tell which output columns to
            // drop.
            List<string> columnNames = new List<string>();
            foreach (TableColumn attribute in selectedAttributes)
            {
                columnNames.Add(attribute.Name);

                bool longData = false;
                // Type.GetType returns null for a name it cannot resolve, and
                // DataRecordTypeToBufferType then reads FullName on that null, so such a name
                // throws instead of reaching the DT_WSTR default.
                DataType dt = DataRecordTypeToBufferType(GetDataType(attribute.Type));
                dt = ConvertBufferDataTypeToFitManaged(dt, ref longData);

                int length = 0;
                int precision = 0;
                int scale = 0;
                int codePage = 0;
                // For example, a System.String attribute becomes DT_WSTR with length 100 and
                // precision, scale and code page 0. System.Decimal or System.Double becomes
                // DT_NUMERIC with precision 32 and scale 16. Other types keep all four values at
                // 0.
                switch (dt)
                {
                    case DataType.DT_STR:
                    case DataType.DT_WSTR:
                    case DataType.DT_TEXT:
                        length = 100;
                        precision = 0;
                        scale = 0;
                        codePage = 0;
                        break;

                    case DataType.DT_BYTES:
                        length = 0;
                        scale = 0;
                        precision = 0;
                        codePage = 0;
                        break;

                    case DataType.DT_NUMERIC:
                        length = 0;
                        codePage = 0;
                        precision = 32;
                        scale = 16;
                        break;

                    case DataType.DT_DECIMAL:
                        length = 0;
                        codePage = 0;
                        precision = 38;
                        scale = 6;
                        break;

                    default:
                        length = 0;
                        precision = 0;
                        scale = 0;
                        codePage = 0;
                        break;
                }

                bool found = false;
                // The loop does not stop at the first match, so every output column with this name
                // is compared and updated.
                foreach (IDTSOutputColumn100 oc in output.OutputColumnCollection)
                {
                    if (oc.Name == attribute.Name)
                    {
                        found = true;
                        // The column and its external column are reset only when some property
                        // differs, so columns that already match keep their metadata untouched.
                        if (oc.DataType != dt || oc.Length != length || oc.Precision != precision || oc.Scale != scale || oc.CodePage != codePage)
                        {
                            oc.SetDataTypeProperties(dt, length, precision, scale, codePage);
                            // Finds the external column through the ID that was stored on the
                            // output column when both were created.
                            IDTSExternalMetadataColumn100 emc = output.ExternalMetadataColumnCollection.FindObjectByID(oc.ExternalMetadataColumnID);
                            emc.Precision = oc.Precision;
                            emc.Length = oc.Length;
                            emc.DataType = oc.DataType;
                            emc.Scale = oc.Scale;
                        }
                    }
                }

                if (!found)
                {
                    IDTSOutputColumn100 oc = output.OutputColumnCollection.New();
                    IDTSExternalMetadataColumn100 emc = output.ExternalMetadataColumnCollection.New();
                    oc.Name = attribute.Name;
                    oc.SetDataTypeProperties(dt, length, precision, scale, codePage);
                    emc.Name = oc.Name;
                    emc.Precision = oc.Precision;
                    emc.Length = oc.Length;
                    emc.DataType = oc.DataType;
                    emc.Scale = oc.Scale;
                    // The update and removal passes use this link to find the external column.
                    oc.ExternalMetadataColumnID = emc.ID;
                }
            }
            // Removals are gathered first and applied after the loop, so the collection is not
            // changed while it is being enumerated.
            List<IDTSOutputColumn100> outputColumnsToRemove = new List<IDTSOutputColumn100>();
            foreach (IDTSOutputColumn100 oc in output.OutputColumnCollection)
            {
                bool found = false;
                foreach (string name in columnNames)
                {
                    if (oc.Name == name)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                    outputColumnsToRemove.Add(oc);
            }

            foreach (IDTSOutputColumn100 oc in outputColumnsToRemove)
            {
                // Each dropped output column takes its linked external metadata column with it, so
                // no external column is left behind.
                output.ExternalMetadataColumnCollection.RemoveObjectByID(oc.ExternalMetadataColumnID);
                output.OutputColumnCollection.RemoveObjectByID(oc.ID);
            }
        }

        /// <summary>
        /// Expects a name that Type.GetType can resolve, such as System.Int32, and returns null
        /// otherwise.
        /// </summary>
        public static Type GetDataType(string dataType)
        {
            return System.Type.GetType(dataType);
        }
    }
}
