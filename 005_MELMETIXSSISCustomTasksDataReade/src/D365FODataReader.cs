/*
 * Reads rows from Dynamics 365 FO into an SSIS data flow as a source component that works through
 * a data provider taken from a connection manager. At design time, ProvideComponentProperties
 * creates one output, one runtime connection slot and a "Query" property holding a serialized
 * query, and ReinitializeMetaData turns that query into matching output columns. At run time,
 * AcquireConnections stores the provider in _service and PreExecute deserializes the query into
 * _query and records each output column's buffer index. PrimeOutput then writes current variable
 * values into _query, fetches a DataTable and copies its cells into the buffer by column name.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

using MELMETIX.SSIS.CustomTasks.CoreDynamics365FO.Mapping;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365FO.Models;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365FO.API;

namespace MELMETIX.SSIS.CustomTasks.DataReaderDynamics365FO
{
    [DtsPipelineComponent
        (
        DisplayName = "MELMETIX DataReader for Dynamics 365 FO"
        , Description = "MELMETIX DataReader Source for Microsoft Dynamics 365 FO"
        , ComponentType = ComponentType.SourceAdapter
        , IconResource = "MELMETIX.SSIS.CustomTasks.DataReaderDynamics365FO.Resources.SSIS.ico"
        , UITypeName = "MELMETIX.SSIS.CustomTasks.DataReaderDynamics365FO.D365FODataReaderEditorUI," +
            "MELMETIX.SSIS.CustomTasks.DataReaderDynamics365FO,Version=1.0.0.0,Culture=neutral,PublicKeyToken=467c0a490a367c0c"
        )]
    public class D365FODataReader : PipelineComponent
    {
        /// <summary>
        /// Deserialized from the "Query" property in PreExecute and ReinitializeMetaData;
        /// PrimeOutput overwrites its filter and valid-time values in place before sending it to
        /// the provider.
        /// </summary>
        private D365Query _query;
        /// <summary>
        /// Set only by AcquireConnections, and only when a connection manager is attached;
        /// PrimeOutput calls GetData on it, so it must be set before execution starts.
        /// </summary>
        private D365DataProvider _service;

        /// <summary>
        /// Holds one ColumnInfo per output column, in the same order as the output column
        /// collection, so FindOutputColumnIndex can index it by position.
        /// </summary>
        private ArrayList _columnInformation;

        public override void ProvideComponentProperties()
        {
            //reset the component.
            RemoveAllInputsOutputsAndCustomProperties();

            // Runtime connections are a separate collection, so they are cleared here too, which
            // leaves exactly the one slot created below.
            ComponentMetaData.RuntimeConnectionCollection.RemoveAll();

            IDTSOutput100 output = ComponentMetaData.OutputCollection.New();
            output.Name = "Output";

            // Slot 0 is the one read by AcquireConnections and ReinitializeMetaData.
            ComponentMetaData.RuntimeConnectionCollection.New().Name = "IDbConnection";

            var colQuery = ComponentMetaData.CustomPropertyCollection.New();
            colQuery.Name = "Query";
            // Starts empty until the editor stores a serialized query; both PreExecute and
            // ReinitializeMetaData deserialize whatever string is held here.
            colQuery.Value = "";

        }

        public override void AcquireConnections(Object transaction)
        {
            // With no connection manager assigned, nothing happens and _service keeps its earlier
            // value.
            if (ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManager != null)
            {
                ConnectionManager cm = DtsConvert.ToConnectionManager(ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManager);
                
                // The inner object must derive from ConnectionManagerBase, otherwise the component
                // stops with the exception below.
                ConnectionManagerBase baseCM = cm.InnerObject as ConnectionManagerBase;
                if (baseCM == null) { throw new Exception("The ConnectionManager " + cm.Name + " is not a Dynamics 365 FO connection."); }

                bool fireAgain = true;
                ComponentMetaData.FireInformation(0, "MELMETIX Data Reader for Dynamics 365 FO: " + ComponentMetaData.Name,
                        "AcquireConnection in AcquireConnections", String.Empty, 0, ref fireAgain);

                // The "as" cast yields null instead of throwing when the connection object is not
                // a D365DataProvider.
                this._service = baseCM.AcquireConnection(null) as D365DataProvider;
            }
        }

        /// <summary>
        /// Nothing is released, so _service stays set after execution.
        /// </summary>
        public override void ReleaseConnections()
        {
        }

        public override void PreExecute()
        {
            bool fireAgain = true;
            ComponentMetaData.FireInformation(0, "MELMETIX Data Reader for Dynamics 365 FO: " + ComponentMetaData.Name,"Preexecute",String.Empty,0, ref fireAgain);

            string queryString = ComponentMetaData.CustomPropertyCollection["Query"].Value.ToString();
            var serializer = new QueryMapper();
            // Deserialized again here so the run uses the query as saved in the property, not any
            // copy left by design-time calls.
            this._query = serializer.Deserialize(queryString);

            this._columnInformation = new ArrayList();
            IDTSOutput100 output = ComponentMetaData.OutputCollection[0];
            
            foreach (IDTSOutputColumn100 column in output.OutputColumnCollection)
            {
                var columnInfo = new ColumnInfo();
                // Maps the column's lineage ID to its position in the runtime buffer, which can
                // differ from its position in the output collection.
                columnInfo.BufferColumnIndex = BufferManager.FindColumnByLineageID(output.Buffer, column.LineageID);
                columnInfo.ColumnName = column.Name;

                // The selected column with the same name supplies the type name that GetDataType
                // resolves.
                TableColumn dynamicsColumn = this._query.TryGetColumn(column.Name);
                Type type = GetDataType(dynamicsColumn.Type);

                columnInfo.ColumnType = type;
                this._columnInformation.Add(columnInfo);
            }
        }

        /// <summary>
        /// Locks the variable for read, fetches it, reads its value and unlocks it in a finally
        /// block so the lock is released even if the read throws. Any failure leaves as an
        /// exception, so the method only ever returns true.
        /// </summary>
        private bool TryReadVariable(string varName, out object valueObject)
        {
            valueObject = null;
            try
            {
                this.VariableDispenser.LockForRead(varName);

                IDTSVariables100 vars = null;
                this.VariableDispenser.GetVariables(out vars);
                try
                {
                    valueObject = vars[varName].Value;
                }
                finally
                {
                    vars.Unlock();
                }

                return true;
            }
            catch (Exception e)
            {
                throw e;
            }            
        }

        public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
        {
            // The component has a single output, so only the first buffer is filled.
            PipelineBuffer buffer = buffers[0];

            bool fireAgain = true;
            ComponentMetaData.FireInformation(0, "MELMETIX Data Reader for Dynamics 365 FO: " + ComponentMetaData.Name,
                        "AcquireConnection in PrimeOutput ", String.Empty, 0, ref fireAgain);

            // refresh all variable values
            FillInVariableValues(this._query);

            // Done immediately before the request, like the filter values above, so variables
            // changed earlier in the package run are picked up.
            FillInValidTimeStateVariableValues(this._query);

            DataTable dataTable = this._service.GetData(this._query);

            foreach (DataRow row in dataTable.Rows)
            {
                buffer.AddRow();
                // Cells are walked by DataTable position but placed by column name, so the
                // DataTable's column order does not have to match the output's.
                for (int counter = 0; counter < row.ItemArray.Length; counter++)
                {
                    object item = row.ItemArray[counter];
                    string colName = dataTable.Columns[counter].ColumnName;

                    // Scans every output column for each cell, so the work grows with rows times
                    // returned columns times output columns.
                    ColumnInfo colInfo = FindOutputColumnIndex(colName);

                    // -1 means the returned column has no output column of that name, and the cell
                    // is skipped.
                    if (colInfo.BufferColumnIndex != -1)
                    {
                        object itemValue = item;
                        // A DataTable holds a missing value as DBNull.
                        if (itemValue == null || itemValue is DBNull)
                            buffer.SetNull(colInfo.BufferColumnIndex);
                        else
                            buffer[colInfo.BufferColumnIndex] = itemValue;
                    }
                }
            }
            // Called even when the DataTable is empty, so downstream components still see the end
            // of the rowset.
            buffer.SetEndOfRowset();
        }

        /// <summary>
        /// Each of the three valid-time dates whose variable flag is set is replaced by the
        /// variable's current value as a string; dates without the flag keep the value stored in
        /// the query. DateTime variables are formatted by TryReadVariableAsString.
        /// </summary>
        private void FillInValidTimeStateVariableValues(D365Query query)
        {
            if (query == null || query.ValidTimeState == null)
                return;

            ValidTimeState validTimeState = query.ValidTimeState;

            string variableValueString;

            if (validTimeState.AsOfIsVariable && TryReadVariableAsString(validTimeState.AsOfVariableQualifiedName, out variableValueString))
            {
                validTimeState.AsOfDate = variableValueString;
            }

            if (validTimeState.RangeFromIsVariable && TryReadVariableAsString(validTimeState.RangeFromVariableQualifiedName, out variableValueString))
            {
                validTimeState.RangeFromDate = variableValueString;
            }

            if (validTimeState.RangeToIsVariable && TryReadVariableAsString(validTimeState.RangeToVariableQualifiedName, out variableValueString))
            {
                validTimeState.RangeToDate = variableValueString;
            }
        }

        private void FillInVariableValues(D365Query query)
        {
            // D365 query isn't ready
            if (query == null || query.WhereConditions == null || !query.WhereConditions.Any())
                return;

            // Here we will iterate over all variable conditions, and read the values for them, immediately before sending the query over the API.
            IEnumerable<FilterCondition> filterConditions = query.WhereConditions.Where(f => f.isVariableCondition);
            // Only conditions flagged as variable conditions are touched; the others keep the
            // literal value stored in the query.
            foreach (FilterCondition condition in filterConditions)
            {
                string variableValueString;
                if (TryReadVariableAsString(condition.VariableQualifiedName, out variableValueString))
                {
                    condition.ColumnValue = variableValueString; //this is passed to the data provider, which knows how to deal with escaping and quotes etc. since it's not the actual value of the field.
                }
            }
        }

        /// <summary>
        /// Converts a variable's value to text for the query. A DateTime becomes invariant
        /// year-month-day, a "T", then hours, minutes and seconds, with no fractional seconds or
        /// offset. Any other value uses ToString, and a null value gives a null string while still
        /// returning true.
        /// </summary>
        private bool TryReadVariableAsString(string variableName, out string variableValueString)
        {
            variableValueString = null;
            object variableValueObject;
            if (TryReadVariable(variableName, out variableValueObject))
            {
                if (variableValueObject is DateTime)
                {
                    var variableValueDateTime = (DateTime)variableValueObject;
                    variableValueString = variableValueDateTime.ToString("yyyy-MM-ddTHH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    variableValueString = variableValueObject?.ToString();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// The returned index is the buffer index that PreExecute found by lineage for the column
        /// at this position of the output column collection, and -1 means no output column has
        /// this name.
        /// </summary>
        private ColumnInfo FindOutputColumnIndex(string columnName)
        {
            // Counts the position in the output column collection, which is also the position in
            // _columnInformation because PreExecute filled it in the same order.
            int colDestIndex = 0;
            ColumnInfo colInfo = new ColumnInfo();
            bool columnFound = false;
            foreach (IDTSOutputColumn100 column in ComponentMetaData.OutputCollection[0].OutputColumnCollection)
            {
                if (column.Name == columnName)
                {
                    colInfo.BufferColumnIndex = ((ColumnInfo)_columnInformation[colDestIndex]).BufferColumnIndex;
                    colInfo.ColumnName = column.Name;
                    // Length is filled only here; PreExecute leaves it at zero.
                    colInfo.Length = column.Length;
                    // Resolved again from the query for each lookup, so a column missing from the
                    // query would fail here as well as in PreExecute.
                    colInfo.ColumnType = GetDataType(_query.TryGetColumn(column.Name).Type);

                    columnFound = true;
                    break;
                }
                colDestIndex++;
            }

            if (!columnFound)
            {
                colInfo.BufferColumnIndex = -1;
                colInfo.ColumnName = columnName;
            }

            return colInfo;
        }

        /// <summary>
        /// Rebuilds the output columns at design time from the saved query. It acquires its own
        /// connection, and the explicit cast throws if the connection object is not a
        /// D365DataProvider. Only the query's selected columns decide which output columns exist.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            string queryString = ComponentMetaData.CustomPropertyCollection["Query"].Value.ToString();
            var serializer = new QueryMapper();
            this._query = serializer.Deserialize(queryString);

            // Get the metadata of the newly selected data object
            var connManager = DtsConvert.ToConnectionManager(ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManager);
            var svc = (D365DataProvider)connManager.AcquireConnection(null);
            List<TableColumn> columnMetadata = svc.GetTableColumns(this._query.TableName);
            
            // Recreate the Output(s) and Output Column(s) good to go.
            CreateColumnsFromDataTable(ComponentMetaData.OutputCollection[0], columnMetadata, this._query.Columns);
        }
        /// <summary>
        /// No checks are made, so a missing connection or an empty query only shows up when the
        /// package runs.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            return DTSValidationStatus.VS_ISVALID;
        }

        #region Helper Functions
        /// <summary>
        /// Makes the output columns match the selected columns in three passes. Existing columns
        /// with a matching name get their type properties updated, missing ones are created with a
        /// linked external metadata column, and output columns whose name is not selected are
        /// removed along with their external metadata column. Removal is collected first and done
        /// in a separate loop so the collection is not changed while it is being enumerated.
        /// </summary>
        public static void CreateColumnsFromDataTable(IDTSOutput100 output, List<TableColumn> attributesMetaData, List<TableColumn> selectedAttributes)
        {
            List<string> attributeNames = new List<string>();

            // Create output columns from the source metadata.
            foreach (TableColumn column in selectedAttributes)
            {
                attributeNames.Add(column.Name);

                // Convert the attribute source type to an integration services data type.
                bool bForceComplexConversion = false;
                // The column's type name becomes a .NET type, then a buffer type, which is then
                // adjusted to a type that managed components can handle.
                Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType = PipelineComponent.DataRecordTypeToBufferType(GetDataType(column.Type));
                dataType = PipelineComponent.ConvertBufferDataTypeToFitManaged(dataType, ref bForceComplexConversion);

                int outputLength = 0;
                // These starting values only survive in the branches that leave them alone:
                // DT_NUMERIC keeps precision 38, and DT_DECIMAL keeps scale 8.
                int outputPrecision = 38;
                int outputScale = 8;
                int codePage = 0;
                switch (dataType)
                {
                    // Binary Data (defaults to Varbinary)
                    case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_BYTES:
                        // Length 0 for binary data leaves no fixed size on the column.
                        outputLength = 0;
                        outputPrecision = 0;
                        outputScale = 0;
                        codePage = 0;
                        break;

                    // String Data (defaults to String)
                    case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_STR:
                    case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR:
                    case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_TEXT:
                        // Strings take their length from the column's StringLength, while the code
                        // page stays 0.
                        outputLength = column.StringLength;
                        outputPrecision = 0;
                        outputScale = 0;
                        break;

                    // Floating-point Data (defaults to Decimal)
                    case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NUMERIC:
                        outputLength = 0;
                        codePage = 0;
                        // Precision starts at 38 and scale at 8, which the cap lowers, so
                        // DT_NUMERIC columns always get precision 38 and scale 6.
                        if (outputPrecision > 38)
                            outputPrecision = 38;
                        if (outputScale > 6)
                            outputScale = 6;
                        break;

                    // Decimal Data
                    case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DECIMAL:
                        // Precision is cleared while scale stays at its starting value of 8.
                        outputLength = 0;
                        outputPrecision = 0;
                        codePage = 0;
                        break;

                    // Catch all
                    default:
                        // Every other type, such as integers and dates, gets all size properties
                        // cleared.
                        outputLength = 0;
                        outputPrecision = 0;
                        codePage = 0;
                        outputScale = 0;
                        break;

                }

                    // Find the attribute in the output columns.
                    bool bFound = false;
                // Matching is by name, so renaming a column in the query drops the old output
                // column and creates a new one.
                foreach (IDTSOutputColumn100 outputColumn in output.OutputColumnCollection)
                {
                    if (outputColumn.Name == column.Name)
                    {
                        bFound = true;

                        // Check if the output column needs updating.
                        if (outputColumn.DataType != dataType
                            || outputColumn.Length != outputLength
                            || outputColumn.Precision != outputPrecision
                            || outputColumn.Scale != outputScale
                            || outputColumn.CodePage != codePage)
                        {
                            // Update the data type properties of the output column.
                            outputColumn.SetDataTypeProperties(dataType, outputLength, outputPrecision, outputScale, codePage);
                            // The linked external metadata column is found by the ID stored on the
                            // output column and is updated to mirror it.
                            IDTSExternalMetadataColumn100 srcColumn = output.ExternalMetadataColumnCollection.FindObjectByID(outputColumn.ExternalMetadataColumnID);
                            srcColumn.Precision = outputColumn.Precision;
                            srcColumn.Length = outputColumn.Length;
                            srcColumn.DataType = outputColumn.DataType;
                            srcColumn.Scale = outputColumn.Scale;
                        }
                    }
                }

                // Create the attribute if it was not found.
                if (!bFound)
                {
                    // A new output column and a new external metadata column are created as a
                    // pair; they are linked through the ID set at the end.
                    IDTSOutputColumn100 outputColumn = output.OutputColumnCollection.New();
                    IDTSExternalMetadataColumn100 srcColumn = output.ExternalMetadataColumnCollection.New();

                    // Set it's properties.
                    outputColumn.Name = column.Name;
                    outputColumn.SetDataTypeProperties(dataType, outputLength, outputPrecision, outputScale, codePage);
                    srcColumn.Name = outputColumn.Name;
                    srcColumn.Precision = outputColumn.Precision;
                    srcColumn.Length = outputColumn.Length;
                    srcColumn.DataType = outputColumn.DataType;
                    srcColumn.Scale = outputColumn.Scale;
                    outputColumn.ExternalMetadataColumnID = srcColumn.ID;
                }
            }

            // Remove extra attribute from the build in output.
            List<IDTSOutputColumn100> outputColumnsToDelete = new List<IDTSOutputColumn100>();

            // Loop through output columns.
            foreach (IDTSOutputColumn100 outputColumn in output.OutputColumnCollection)
            {
                // Set to true when found.
                bool bFound = false;

                // Loop through all the attributes that were bound.
                foreach (string attributeName in attributeNames)
                {
                    // Check if the output matched the name.
                    if (outputColumn.Name == attributeName)
                    {
                        // Set to true when found
                        bFound = true;
                        // One match is enough to keep the column.
                        break;
                    }
                }

                // If the input column wasn't found in the attribute names.
                if (!bFound)
                {
                    // Add it to the "to delete" list.
                    outputColumnsToDelete.Add(outputColumn);
                }
            }

            // Loop through the column to delete.
            foreach (IDTSOutputColumn100 outputColumnToDelete in outputColumnsToDelete)
            {
                // Remove it from the external data column
                output.ExternalMetadataColumnCollection.RemoveObjectByID(outputColumnToDelete.ExternalMetadataColumnID);

                // Remove it from the output column collection
                output.OutputColumnCollection.RemoveObjectByID(outputColumnToDelete.ID);
            }
        }

        /// <summary>
        /// A value type, so FindOutputColumnIndex hands back a copy and changes to it never reach
        /// _columnInformation.
        /// </summary>
        private struct ColumnInfo
        {
            public int BufferColumnIndex;
            public string ColumnName;
            public Type ColumnType;
            public int Length;
        }

        private static Type GetDataType(string dataType)
        {
            // Type.GetType returns null for a name it cannot resolve, which needs an
            // assembly-qualified name unless the type lives in the core library or the calling
            // assembly.
            return System.Type.GetType(dataType);
        }
        #endregion

    }
}
