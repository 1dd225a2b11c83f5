using System;
using System.Collections;
using System.Data;
using System.Linq;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.API;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Extensions;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Mapping;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace MELMETIX.SSIS.CustomTasks.DataReaderDynamics365BC
{
    [DtsPipelineComponent(
    DisplayName = "MELMETIX DataReader for Dynamics 365 BC",
    Description = "MELMETIX DataReader Source for Microsoft Dynamics 365 BC",
    ComponentType = ComponentType.SourceAdapter,
    IconResource = "MELMETIX.SSIS.CustomTasks.DataReaderDynamics365BC.Resources.SSIS.ico",
    UITypeName = "MELMETIX.SSIS.CustomTasks.DataReaderDynamics365BC.D365BCDataReaderEditorUI,MELMETIX.SSIS.CustomTasks.DataReaderDynamics365BC,Version=1.0.0.0,Culture=neutral,PublicKeyToken=34d4c1b5a99369f4")]
    public partial class D365BCDataReader : PipelineComponent
    {
        public D365BCDataReader()
        {
            this.componentDescriptveName = "MELMETIX DataReader for Dynamics 365 BC";
        }

        private string ComponentDescriptionsPlusName
        {
            get
            {
                return componentDescriptveName + ": " + ComponentMetaData.Name;
            }
        }

        /// <summary>
        /// The existing inputs, outputs, connections and properties are cleared first, so calling
        /// this method again leaves exactly one output, one connection and the "Query" property.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            //Clear any initial connections/ outputs/ custom properties
            RemoveAllInputsOutputsAndCustomProperties();

            // user Removeall to clean up the collection
            ComponentMetaData.RuntimeConnectionCollection.RemoveAll();

            //Set up component with the default Output (Index 0)
            ComponentMetaData.OutputCollection.New().Name = "Output";

            //Create the Runtime Adapter Connection Collection Element
            ComponentMetaData.RuntimeConnectionCollection.New().Name = "IDbConnection";

            //Create the Custom Properties

            //Query
            IDTSCustomProperty90 customProperty;
            customProperty = ComponentMetaData.CustomPropertyCollection.New();
            customProperty.Name = "Query";
            // The Query property starts as an empty string, so PreExecute and ReinitializeMetaData
            // depend on what the mapper does with empty JSON until a query has been saved.
            customProperty.Value = "";
        }

        #region DTS Connection

        public override void AcquireConnections(Object transaction)
        {
            // The component uses only the first runtime connection, which
            // ProvideComponentProperties creates as "IDbConnection".
            object connection = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManager;

            if (connection != null)
            {
                Microsoft.SqlServer.Dts.Runtime.ConnectionManager cm =
                    Microsoft.SqlServer.Dts.Runtime.DtsConvert.ToConnectionManager(ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManager);

                Microsoft.SqlServer.Dts.Runtime.ConnectionManagerBase cmBase =
                    cm.InnerObject as Microsoft.SqlServer.Dts.Runtime.ConnectionManagerBase;

                // The cast succeeds for any ConnectionManagerBase, so this check alone does not
                // confirm that the connection is to Business Central.
                if (cmBase == null)
                {
                    throw new System.Exception("The ConnectionManager " + cm.Name + " is not a Dynamics 365 BC connection.");
                }
                else
                {
                    bool fireAgain = true;

                    // Overridden
                    ComponentMetaData.FireInformation(0, ComponentDescriptionsPlusName,
                        "AcquireConnection in AcquireConnections", "", 0, ref fireAgain);

                    // The provider is stored only when the connection manager's AcquireConnection
                    // returns a D365BCDataProvider; otherwise _service is null and PrimeOutput
                    // fails when it calls GetData.
                    _service = cmBase.AcquireConnection(null) as D365BCDataProvider;
                }
            }
        }

        public override void ReleaseConnections()
        {
            // Base does nothing so not necessary to call base.ReleaseConnections();
            // Not releasing the connection will not cause deadlocks and will close when closing the
            // UI so we will do nothing here
        }

        #endregion DTS Connection

        #region Component Runtime

        public override void PreExecute()
        {
            bool fireAgain = true;

            // Overridden
            ComponentMetaData.FireInformation(0, ComponentDescriptionsPlusName, "Preexecute", "", 0, ref fireAgain);

            // The property value is read through dynamic and turned into a string before it is
            // deserialized, so the value must not be null.
            var theJson = ((dynamic)ComponentMetaData.CustomPropertyCollection["Query"].Value).ToString();

            var mapper = new QueryMapper();

            _query = mapper.Deserialize(theJson);

            _columnInformation = new ArrayList();

            IDTSOutput90 Output = ComponentMetaData.OutputCollection[0];

            foreach (IDTSOutputColumn90 col in Output.OutputColumnCollection)
            {
                ColumnInfo columnInformation = new ColumnInfo
                {
                    BufferColumnIndex = BufferManager.FindColumnByLineageID(Output.Buffer, col.LineageID),
                    ColumnName = col.Name
                };

                // Every output column must be found in the query's columns, because the result is
                // used without a check on the next line.
                var tableColumn = _query.TryGetColumn(col.Name);

                columnInformation.ColumnType = D365BCDataReaderData.GetDataType(tableColumn.Type);

                _columnInformation.Add(columnInformation);
            }
        }

        private bool TryReadVariable(string varName, out object valueObject)
        {
            valueObject = null;

            try
            {
                VariableDispenser.LockForRead(varName);
                IDTSVariables90 variables;
                VariableDispenser.GetVariables(out variables);

                // The inner finally releases the read lock even when the variable lookup fails,
                // and the outer catch then rethrows the exception.
                try
                {
                    valueObject = variables[varName].Value;
                }
                finally
                {
                    variables.Unlock();
                }
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
        {
            PipelineBuffer buffer = buffers[0];

            bool fireAgain = true;

            // Overridden
            ComponentMetaData.FireInformation(0, ComponentDescriptionsPlusName, "AcquireConnection in PrimeOutput ", "", 0, ref fireAgain);

            // Fill in all the variable values into the query
            FillInVariableValues(_query);

            var reader = _service.GetData(_query);

            foreach (DataRow row in reader.Rows)
            {
                // A row is added for every data row, even when none of its columns match an output
                // column; such a row keeps only the buffer's default values.
                buffer.AddRow();

                for (int i = 0; i < row.ItemArray.Length; i++)
                {
                    object obj = row.ItemArray[i];
                    string columnName = reader.Columns[i].ColumnName;

                    ColumnInfo columnInfo = FindOutputColumnIndex(columnName);

                    // Columns are matched to output columns by name, not by position; a column
                    // returned by the service that has no output column of the same name gets
                    // index -1 and is skipped.
                    if (columnInfo.BufferColumnIndex != -1)
                    {
                        try
                        {
                            // Add the data to the buffer
                            object valueObject = obj;
                            // A DataTable normally holds DBNull rather than null for a missing
                            // value, so only a true null takes this branch; any other value is
                            // assigned as it stands.
                            if (valueObject == null)
                                buffer.SetNull(columnInfo.BufferColumnIndex);
                            else
                                buffer[columnInfo.BufferColumnIndex] = valueObject;
                        }
                        catch
                        {
                            // A failed conversion does not stop the load: the value and the column
                            // name are only reported as information, and the cell is set to null.
                            ComponentMetaData.FireInformation(0, componentDescriptveName, columnName + ": " + obj, "", 0, ref fireAgain);
                            ComponentMetaData.FireInformation(0, componentDescriptveName, "Error converting column: " + columnName, "", 0, ref fireAgain);
                            buffer.SetNull(columnInfo.BufferColumnIndex);
                        }
                    }
                }
            }

            // Notify the data flow task that no more records are forthcoming.
            buffer.SetEndOfRowset();
        }

        /// <summary>
        /// Fills in/ updates any [Var] variables in the query by readning the variables values with the given 'variable name'
        /// </summary>
        /// <param name="query"></param>
        void FillInVariableValues(D365BCQuery query)
        {
            if (query == null || query.WhereConditions == null || !query.WhereConditions.Any())
                return;

            // Update all properties that has variable conditions marked [Var] - ie: [Var::VarName]
            foreach (var filterCondition in query.WhereConditions.Where(f => f.IsVariableCondition))
            {
                // When the variable cannot be read the filter keeps the value it was deserialized
                // with; in practice a failed read throws out of TryReadVariable instead of
                // returning false.
                if (TryReadVariableAsString(filterCondition.VariableQualifiedName, out string columnValue))
                {
                    filterCondition.ColumnValue = columnValue;
                }
            }
        }

        /// <summary>
        /// Read a variable variable and convert it to a string
        /// Note - it formats a DateTime to a string without a 'Z'
        /// </summary>
        /// <param name="variableName"></param>
        /// <param name="variableValueString"></param>
        /// <returns></returns>
        private bool TryReadVariableAsString(string variableName, out string variableValueString)
        {
            variableValueString = null;

            if (TryReadVariable(variableName, out object variableValueObject))
            {
                // Deal witch 'Z' time-notation by removing it, as cloud sources dont use this
                if (variableValueObject is DateTime)
                {
                    // A DateTime is written with no fractional seconds and no zone suffix; for
                    // example, 2020-03-01 14:05:09.500 becomes "2020-03-01T14:05:09".
                    var dt = (DateTime)variableValueObject;
                    variableValueString = dt.ToString("yyyy-MM-ddTHH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    // A null variable value is still counted as a successful read, so the filter's
                    // ColumnValue is overwritten with null.
                    variableValueString = variableValueObject == null ? null : variableValueObject.ToString();
                }

                return true;
            }

            return false;
        }

        private ColumnInfo FindOutputColumnIndex(string columnName)
        {
            int index = 0;

            ColumnInfo columnInformation = new ColumnInfo();

            bool found = false;

            foreach (IDTSOutputColumn90 col in ComponentMetaData.OutputCollection[0].OutputColumnCollection)
            {
                if (col.Name == columnName)
                {
                    // This index is the column's position in the output column collection, not the
                    // buffer index that PreExecute gets through FindColumnByLineageID; it is used
                    // directly as a buffer index.
                    columnInformation.BufferColumnIndex = index;
                    columnInformation.ColumnName = col.Name;
                    columnInformation.Length = col.Length;

                    // TryGetColumn's result is dereferenced at once, so an output column that the
                    // stored query does not list fails here rather than being skipped.
                    columnInformation.ColumnType = D365BCDataReaderData.GetDataType(_query.TryGetColumn(col.Name)
                        .Type);

                    found = true;
                    break;
                }

                index += 1;
            }

            if (!found)
            {
                columnInformation.BufferColumnIndex = -1;
                columnInformation.ColumnName = columnName;
            }

            return columnInformation;
        }

        #endregion Component Runtime

        #region Reinitialize and Validate

        /// <summary>
        /// The stored query and the table's column list are read again, and the output columns are
        /// rebuilt from them; only the columns listed in the query are passed on for creation.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            // We need to bind the query and columns just like the PreExecute() function
            var theJson = ((dynamic)ComponentMetaData.CustomPropertyCollection["Query"].Value).ToString();

            var mapper = new QueryMapper();

            _query = mapper.Deserialize(theJson);

            // Fetch the data-table from the entity data api to list all columns
            var tableColumns = ((D365BCDataProvider)Microsoft.SqlServer.Dts.Runtime.DtsConvert
                .ToConnectionManager(ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManager)
                .AcquireConnection(null))
                .GetTableColumns(_query.TableName);

            // Columns
            var output = ComponentMetaData.OutputCollection[0];

            // Create output columns
            readerData = new D365BCDataReaderData();
            readerData.CreateColumnsFromDataTable(output, tableColumns, _query.Columns);
        }

        public override DTSValidationStatus Validate()
        {
            // Every configuration is reported as valid, so a missing query or a missing connection
            // only shows up at run time.
            return DTSValidationStatus.VS_ISVALID;
        }
        #endregion Reinitialize and Validate
    }
}
