/*
 * Reads rows from a Dynamics 365 BC connection into the single output of an SSIS data flow. The
 * query is kept as XML in the "Query" custom property. ReinitializeMetaData turns it into output
 * columns using the table's column metadata. PreExecute caches each output column's buffer index.
 * PrimeOutput puts package variable values into the where conditions, fetches a DataTable from the
 * provider, and copies each cell into the buffer by column name. PrimeOutput needs _service from
 * AcquireConnections and _query and _columnInformation from PreExecute, so those must run first.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.API;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Mapping;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models;

namespace MELMETIX.SSIS.CustomTasks.DataReaderDynamics365BC
{
    /// <summary>
    /// The designer finds the editor through the assembly-qualified name in UITypeName, so the
    /// version and public key token there have to agree with the built assembly.
    /// </summary>
    [DtsPipelineComponent(
        DisplayName = "MELMETIX DataReader for Dynamics 365 BC",
        Description = "MELMETIX DataReader Source for Microsoft Dynamics 365 BC",
        ComponentType = ComponentType.SourceAdapter,
        IconResource = "MELMETIX.SSIS.CustomTasks.DataReaderDynamics365BC.Resources.SSIS.ico",
        UITypeName = "MELMETIX.SSIS.CustomTasks.DataReaderDynamics365BC.D365BCDataReaderEditorUI,MELMETIX.SSIS.CustomTasks.DataReaderDynamics365BC,Version=1.0.0.0,Culture=neutral,PublicKeyToken=34d4c1b5a99369f4")]
    public class D365BCDataReader : PipelineComponent
    {
        /// <summary>
        /// Used as the subcomponent label in informational messages, on its own or joined with the
        /// component's name.
        /// </summary>
        readonly string componentDescriptveName = "MELMETIX DataReader for Dynamics 365 BC";

        /// <summary>
        /// Set from the XML in the "Query" property by both PreExecute and ReinitializeMetaData,
        /// and changed in place by FillInVariableValues.
        /// </summary>
        private D365BCQuery _query;
        /// <summary>
        /// Set only by AcquireConnections; it stays null when no connection manager is assigned.
        /// </summary>
        private D365BCDataProvider _service;
        /// <summary>
        /// Holds ColumnInfo entries in the same order as the output's columns, which
        /// FindOutputColumnIndex depends on when it counts positions.
        /// </summary>
        private ArrayList _columnInformation;
        private D365BCDataReaderData readerData;

        private string ComponentDescriptionsPlusName
        {
            get
            {
                return componentDescriptveName + ": " + this.ComponentMetaData.Name;
            }
        }
        /// <summary>
        /// Creates one output, one runtime connection and an empty "Query" property; the other
        /// methods read index 0 of these collections, so they depend on this layout.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            this.RemoveAllInputsOutputsAndCustomProperties();
            ComponentMetaData.RuntimeConnectionCollection.RemoveAll();

            ComponentMetaData.OutputCollection.New().Name = "Output";
            ComponentMetaData.RuntimeConnectionCollection.New().Name = "IDbConnection";
            IDTSCustomProperty100 prop = this.ComponentMetaData.CustomPropertyCollection.New();
            prop.Name = "Query";
            prop.Value = "";
        }
        public override void AcquireConnections(object transaction)
        {
            if (this.ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManager != null)
            {
                ConnectionManager cm = DtsConvert.GetWrapper(this.ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManager);
                // Only the base type is checked here; the as cast further down leaves _service
                // null if the returned object is not a D365BCDataProvider.
                ConnectionManagerBase inner = cm.InnerObject as ConnectionManagerBase;

                if (inner == null)
                {
                    throw new System.Exception("The ConnectionManager " + cm.Name + " is not a Dynamics 365 BC connection.");
                }

                bool fireAgain = true;
                this.ComponentMetaData.FireInformation(0, ComponentDescriptionsPlusName, "AcquireConnection in AcquireConnections", "", 0, ref fireAgain);

                _service = inner.AcquireConnection(null) as D365BCDataProvider;
            }
        }
        public override void ReleaseConnections()
        {
        }
        public override void PreExecute()
        {
            bool fireAgain = true;
            this.ComponentMetaData.FireInformation(0, ComponentDescriptionsPlusName, "Preexecute", "", 0, ref fireAgain);

            string xml = this.ComponentMetaData.CustomPropertyCollection["Query"].Value.ToString();

            QueryMapper m = new QueryMapper();
            _query = m.Deserialize(xml);

            this._columnInformation = new ArrayList();
            IDTSOutput100 masterOutput = ComponentMetaData.OutputCollection[0];

            // Walks the output columns in collection order, so entry n of _columnInformation
            // belongs to the nth output column.
            foreach (IDTSOutputColumn100 outColumn in masterOutput.OutputColumnCollection)
            {

                ColumnInfo colInfo = new ColumnInfo
                {
                    BufferColumnIndex = BufferManager.FindColumnByLineageID(masterOutput.Buffer, outColumn.LineageID),
                    ColumnName = outColumn.Name
                };               
                var column = _query.TryGetColumn(outColumn.Name);

                // The type comes from the deserialized query's column of the same name, not from
                // the SSIS column metadata.
                colInfo.ColumnType = D365BCDataReaderData.GetDataType(column.Type);
                
                this._columnInformation.Add(colInfo);
            }
        }

        /// <summary>
        /// Locks the variable for reading, copies its value and unlocks it in a finally block, so
        /// the lock is released even if reading the value throws. It returns true whenever it gets
        /// that far; failures reach the caller as exceptions.
        /// </summary>
        private bool TryReadVariable(string varName, out Object valueObject)
        {
            valueObject = null;
            try
            {
                VariableDispenser.LockForRead(varName);
                Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariables100 vars;
                VariableDispenser.GetVariables(out vars);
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
            // Only the first buffer is filled, matching the single output set up in
            // ProvideComponentProperties.
            PipelineBuffer buffer = buffers[0];
            bool fireAgain = true;
            this.ComponentMetaData.FireInformation(0, ComponentDescriptionsPlusName, "AcquireConnection in PrimeOutput ", "", 0, ref fireAgain);

            // This must come before GetData, because it writes the variables' current values into
            // _query's conditions, and those values are what get sent.
            FillInVariableValues(_query);

            var resultTable = _service.GetData(_query);

            // Cells are matched to output columns by result column name. A result column with no
            // output column of that name gets index -1 and is skipped, so the provider may return
            // more columns than the output holds.
            foreach (DataRow row in resultTable.Rows)
            {
                buffer.AddRow();
                for (int x = 0; x < row.ItemArray.Length; x++)
                {
                    var value = row.ItemArray[x];

                    string resultColumn = resultTable.Columns[x].ColumnName;

                    // Searches the output columns again for every cell, so the work grows with
                    // rows times result columns times output columns.
                    ColumnInfo colInfo = FindOutputColumnIndex(resultColumn);

                    int bufferIndex = colInfo.BufferColumnIndex;

                    if (bufferIndex != -1)
                    {
                        try
                        {
                            var x3 = value;

                            // A DataTable holds a missing value as DBNull.
                            if (x3 == null || x3 is DBNull)
                            {
                                buffer.SetNull(bufferIndex);
                            }
                            else
                            {
                                // The buffer converts the value to the column's type; if that
                                // fails, the catch below logs the value and stores null so the
                                // rest of the row still loads.
                                buffer[bufferIndex] = x3;
                            }
                        }
                        catch
                        {
                            this.ComponentMetaData.FireInformation(0, componentDescriptveName, resultColumn + ": " + value, "", 0, ref fireAgain);
                            this.ComponentMetaData.FireInformation(0, componentDescriptveName, "Error converting column: " + resultColumn, "", 0, ref fireAgain);

                            buffer.SetNull(bufferIndex);
                        }
                    }
                }
            }
            // Tells downstream components that no more rows will follow from this output.
            buffer.SetEndOfRowset();
        }

        /// <summary>
        /// Returns early when there is no query or no where condition. Otherwise only conditions
        /// marked IsVariableCondition get their ColumnValue replaced, with the named variable's
        /// value as a string.
        /// </summary>
        private void FillInVariableValues(D365BCQuery query)
        {
            if ((query == null)
                || ((query.WhereConditions == null)
                || !query.WhereConditions.Any()))
            {
                return;
            }
            foreach (var item in query.WhereConditions.Where(f => f.IsVariableCondition))
            {
                string resolvedParamValue;
                if (this.TryReadVariableAsString(item.VariableQualifiedName, out resolvedParamValue))
                {
                    item.ColumnValue = resolvedParamValue;
                }
            }
        }

        private bool TryReadVariableAsString(string variableName, out string variableValueString)
        {
            variableValueString = null;
            Object variableValueObject;
            if (this.TryReadVariable(variableName, out variableValueObject))
            {
                // DateTime values get a fixed, culture-independent format with seconds, no
                // fraction and no time zone. Other values use ToString.
                if (variableValueObject is DateTime)
                {
                    var variableValue = (DateTime)variableValueObject;
                    
                    variableValueString = variableValue.ToString("yyyy-MM-ddTHH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {

                    // A null variable value stays null and still counts as success, so the
                    // condition's ColumnValue becomes null.
                    variableValueString = variableValueObject != null ? variableValueObject.ToString() : null;


                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Holds, per output column, its buffer index, name, type and length; as a struct it is
        /// passed and returned by copy.
        /// </summary>
        private struct ColumnInfo
        {
            public int BufferColumnIndex;
            public string ColumnName;
            public Type ColumnType;
            public int Length;
        }

        /// <summary>
        /// Counts each output column's position until a name matches exactly, case included, then
        /// takes the buffer index cached at that position. For example, with output columns A, B
        /// and C, asking for "C" reaches position 2 and returns
        /// _columnInformation[2].BufferColumnIndex. With no match the index is -1.
        /// </summary>
        private ColumnInfo FindOutputColumnIndex(string columnName)
        {
            int bufferColumnIndex = 0;
            var colInfo = new ColumnInfo();

            bool found = false;
            
            // The counted position finds the column's entry that PreExecute cached, which holds
            // its buffer index found by lineage ID.
            foreach (IDTSOutputColumn100 column in ComponentMetaData.OutputCollection[0].OutputColumnCollection)
            {
                if (column.Name == columnName)
                {
                    colInfo.BufferColumnIndex = ((ColumnInfo)_columnInformation[bufferColumnIndex]).BufferColumnIndex;
                    colInfo.ColumnName = column.Name;
                    colInfo.Length = column.Length;
                    colInfo.ColumnType = D365BCDataReaderData.GetDataType(_query.TryGetColumn(column.Name).Type);
                    found = true;
                    break;
                }
                bufferColumnIndex++;
            }

            if(!found)
            {
                colInfo.BufferColumnIndex = -1;
                colInfo.ColumnName = columnName;
            }

            
            return colInfo;
        }


        /// <summary>
        /// Connects through the runtime connection's manager directly, without AcquireConnections,
        /// to read the table's column metadata. readerData then builds output columns from that
        /// metadata, limited to the columns listed in the query.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            string xml = this.ComponentMetaData.CustomPropertyCollection["Query"].Value.ToString();
            QueryMapper m = new QueryMapper();
            _query = m.Deserialize(xml);

            var service = (D365BCDataProvider)DtsConvert
                .GetWrapper(this.ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManager)
                .AcquireConnection(null);

            var metaData = service.GetTableColumns(_query.TableName);


            IDTSOutput100 masterOutput = ComponentMetaData.OutputCollection[0];
            readerData = new D365BCDataReaderData();
            readerData.CreateColumnsFromDataTable(masterOutput, metaData, _query.Columns);
        }
        /// <summary>
        /// Reports the component as valid without checking the query property or the connection.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            return DTSValidationStatus.VS_ISVALID;
        }
    }
}
