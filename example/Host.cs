// Example host: plays the part of SSIS for this project's plug-ins, and no more. It builds a
// package (a connection manager, package variables and one source component) from settings.json,
// runs the component's data flow into a buffer and prints the rows, or opens a dialog the way the
// designer does (the UI class named by the attribute's UITypeName, Initialize, then Edit).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Newtonsoft.Json.Linq;
using MELMETIX.SSIS.CustomTasks.ConnectionDynamics365BC;
using MELMETIX.SSIS.CustomTasks.ConnectionDynamics365FO;
using MELMETIX.SSIS.CustomTasks.DataReaderDynamics365BC;
using MELMETIX.SSIS.CustomTasks.DataReaderDynamics365FO;
using BC = MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core;
using FO = MELMETIX.SSIS.CustomTasks.CoreDynamics365FO;

namespace MELMETIX.ExampleHost
{
    /// <summary>
    /// What the host builds for one run: the package's connections and variables and one source
    /// component wired to the connection manager.
    /// </summary>
    public class Package
    {
        public Connections Connections = new Connections();
        public Variables Variables = new Variables();
        public ConnectionManager Connection;
        public PipelineComponent Component;
        public ComponentMetaData100 MetaData;
    }

    public static class Host
    {
        public static int Main(string[] args)
        {
            var settingsFile = args.Length > 2 ? args[2] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings.json");
            if (args.Length < 2 || (args[1] != "fo" && args[1] != "bc"))
            {
                Console.WriteLine("usage: MELMETIX.ExampleHost.exe flow|connection|reader fo|bc [settings.json]");
                return 2;
            }
            var settings = JObject.Parse(File.ReadAllText(settingsFile));
            var package = CreatePackage(settings, args[1]);
            switch (args[0])
            {
                case "flow":
                    SetQuery(package, BuildQuery(package, (JObject)settings[args[1]]));
                    PrintRows(package, RunDataFlow(package));
                    break;
                case "connection":
                    Console.WriteLine("Edit returned " + EditConnection(package));
                    foreach (var property in package.Connection.InnerObject.GetType().GetProperties())
                    {
                        Console.WriteLine(property.Name + " = " + property.GetValue(package.Connection.InnerObject));
                    }
                    break;
                case "reader":
                    SetQuery(package, BuildQuery(package, (JObject)settings[args[1]]));
                    Console.WriteLine("Edit returned " + EditComponent(package));
                    Console.WriteLine("Query = " + package.MetaData.CustomPropertyCollection["Query"].Value);
                    PrintRows(package, RunDataFlow(package));
                    break;
                default:
                    Console.WriteLine("unknown command " + args[0]);
                    return 2;
            }
            return 0;
        }

        /// <summary>
        /// The connection manager gets the properties under [kind].connection, the package the
        /// variables under "variables", and the component its properties and runtime connection.
        /// </summary>
        public static Package CreatePackage(JObject settings, string kind)
        {
            var package = new Package();
            ConnectionManagerBase inner = kind == "fo" ? (ConnectionManagerBase)new D365FOConnectionManager() : new D365BCConnectionManager();
            package.Connection = new ConnectionManager(inner, "Dynamics 365 " + kind.ToUpperInvariant());
            foreach (var property in ((JObject)settings[kind]["connection"]).Properties())
            {
                package.Connection.Properties[property.Name].SetValue(package.Connection, (string)property.Value);
            }
            package.Connections.Add(package.Connection);
            foreach (var variable in ((JObject)settings["variables"] ?? new JObject()).Properties())
            {
                package.Variables.Add(variable.Name, ((JValue)variable.Value).Value);
            }

            package.Component = kind == "fo" ? (PipelineComponent)new D365FODataReader() : new D365BCDataReader();
            package.MetaData = new ComponentMetaData100 { Name = "Source", Connections = package.Connections };
            package.Component.ComponentMetaData = package.MetaData;
            package.Component.BufferManager = new BufferManager(package.MetaData);
            package.Component.VariableDispenser = new VariableDispenser(package.Variables);
            package.Component.ProvideComponentProperties();
            package.MetaData.RuntimeConnectionCollection[0].ConnectionManagerID = package.Connection.ID;
            return package;
        }

        /// <summary>
        /// The Query property as the editor dialog would write it: the table, the chosen columns
        /// typed by the service, and the constant and variable filters, serialized with the
        /// project's QueryMapper.
        /// </summary>
        public static string BuildQuery(Package package, JObject side)
        {
            var table = (string)side["table"];
            var names = side["columns"].Select(c => (string)c).ToList();
            var filters = (side["filters"] ?? new JArray()).Cast<JObject>().ToList();
            var provider = package.Connection.AcquireConnection(null);
            if (provider is FO.API.D365DataProvider foProvider)
            {
                return new FO.Mapping.QueryMapper().Serialize(new FO.Models.D365Query
                {
                    TableName = table,
                    Columns = foProvider.GetTableColumns(table).Where(c => names.Contains(c.Name)).ToList(),
                    WhereConditions = filters.Select(f => f["variable"] != null
                        ? FO.Models.FilterCondition.CreateVariableFilterCondition((string)f["column"], (string)f["operator"], (string)f["variable"])
                        : FO.Models.FilterCondition.CreateConstFilterCondition((string)f["column"], (string)f["operator"], (string)f["value"])).ToList(),
                    ValidTimeState = side["validTimeState"]?.ToObject<FO.Models.ValidTimeState>() ?? new FO.Models.ValidTimeState { QueryType = "current" }
                });
            }
            var bcProvider = (BC.API.D365BCDataProvider)provider;
            return new BC.Mapping.QueryMapper().Serialize(new BC.Models.D365BCQuery
            {
                TableName = table,
                Columns = bcProvider.GetTableColumns(table).Where(c => names.Contains(c.Name)).ToList(),
                WhereConditions = filters.Select(f => f["variable"] != null
                    ? BC.Models.FilterCondition.CreateVariableFilterCondition((string)f["column"], (string)f["operator"], (string)f["variable"])
                    : BC.Models.FilterCondition.CreateConstFilterCondition((string)f["column"], (string)f["operator"], (string)f["value"])).ToList()
            });
        }

        public static void SetQuery(Package package, string query)
        {
            package.MetaData.Instantiate().SetComponentProperty("Query", query);
        }

        /// <summary>
        /// The data flow as SSIS runs it: output columns from the query, connections, PreExecute,
        /// then PrimeOutput into a buffer laid out for output 0.
        /// </summary>
        public static PipelineBuffer RunDataFlow(Package package)
        {
            package.Component.ReinitializeMetaData();
            package.Component.AcquireConnections(null);
            package.Component.PreExecute();
            var output = package.MetaData.OutputCollection[0];
            var buffer = ((BufferManager)package.Component.BufferManager).CreateBuffer(output.ID);
            package.Component.PrimeOutput(1, new[] { output.ID }, new[] { buffer });
            package.Component.ReleaseConnections();
            return buffer;
        }

        public static void PrintRows(Package package, PipelineBuffer buffer)
        {
            var output = package.MetaData.OutputCollection[0];
            Console.WriteLine(string.Join(" | ", output.OutputColumnCollection.Cast<IDTSOutputColumn100>().Select(c => c.Name)));
            for (int row = 0; row < buffer.RowCount; row++)
            {
                Console.WriteLine(string.Join(" | ", Enumerable.Range(0, buffer.ColumnCount).Select(c => buffer.GetValue(row, c) ?? "NULL")));
            }
            Console.WriteLine(buffer.RowCount + " rows");
        }

        /// <summary>
        /// Creates the UI class that a type's attribute names by its assembly-qualified name. Only
        /// the dialog paths come here, so a data flow runs without a display.
        /// </summary>
        public static T CreateUI<T>(string uiTypeName)
        {
            // Under Mono each new WinForms control installs a WinForms synchronization context, and
            // a blocking WCF request made from a dialog's handler then waits forever for a
            // completion posted to that context, which the waiting handler never pumps.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            var uiType = Type.GetType(uiTypeName, true);
            return (T)Activator.CreateInstance(uiType);
        }

        public static IDtsConnectionManagerUI CreateConnectionUI(Package package)
        {
            var attribute = (DtsConnectionAttribute)Attribute.GetCustomAttribute(package.Connection.InnerObject.GetType(), typeof(DtsConnectionAttribute));
            var ui = CreateUI<IDtsConnectionManagerUI>(attribute.UITypeName);
            ui.Initialize(package.Connection, null);
            return ui;
        }

        public static IDtsComponentUI CreateComponentUI(Package package)
        {
            var attribute = (DtsPipelineComponentAttribute)Attribute.GetCustomAttribute(package.Component.GetType(), typeof(DtsPipelineComponentAttribute));
            var ui = CreateUI<IDtsComponentUI>(attribute.UITypeName);
            ui.Initialize(package.MetaData, null);
            return ui;
        }

        public static bool EditConnection(Package package)
        {
            return CreateConnectionUI(package).Edit(null, package.Connections, new ConnectionManagerUIArgs());
        }

        public static bool EditComponent(Package package)
        {
            return CreateComponentUI(package).Edit(null, package.Variables, package.Connections);
        }
    }
}
