/*
 * Chooses the paged or unpaged provider from the settings, and turns the raw JSON metadata strings
 * into lists of tables and columns. GetTablesInfos and GetColumnsInfos each deserialise the text
 * and let DataServiceResultParser split it into metadata and rows. They load the rows into a
 * D365BCServiceData, then read each row by position into a model object.
 */
using System.Collections.Generic;
using MELMETIX.ADONET.Core.Manager;
using MELMETIX.ADONET.Core.Models;
using MELMETIX.ADONET.Core.Models.Reader;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Helpers;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Readers;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Tools;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Services
{
    public static class D365BCDataServiceProviderFactory
    {
        public static ID365BCDataServiceProvider Create(D365BCConnectionDetails settings)
        {        
            // BatchSize 0 or less gives the unpaged provider. A positive size such as 500 gives
            // the paged provider, which asks for 500 rows per call.
            return settings.BatchSize <= 0
                ? new D365BCDataServiceProvider(settings) as ID365BCDataServiceProvider
                : new D365BCBatchDataServiceProvider(settings);
        }

        public static List<D365BCTableInfo> GetTablesInfos(string rawData)
        {
            DataServiceResultParser.ParseTableInfo(rawData.FromJson<D365BCResultData>(), out var metaData,
                out var data);
            
            var dtReader = new D365BCServiceData(metaData);
            dtReader.Data.AddRange(data);

            var results = new List<D365BCTableInfo>();

            if (dtReader != null)
                foreach (var objects in dtReader.Data)
                    results.Add(new D365BCTableInfo {ID = (int) objects[0], Name = (string) objects[1]});

            return results;
        }

        public static List<D365BCColumn> GetColumnsInfos(string rawData)
        {
            DataServiceResultParser.ParseColumnInfo(rawData.FromJson<D365BCResultData>(), out var metaData,
                out var data);
         
            var dtReader = new D365BCServiceData(metaData);
            dtReader.Data.AddRange(data);

            var results = new List<D365BCColumn>();

            // Each row must hold at least four values in this order: ID (int), Name (string),
            // DataType (string), DataSize (int). The casts are exact unboxing conversions.
            if (dtReader != null)
                foreach (var objects in dtReader.Data)
                    results.Add(new D365BCColumn
                    {
                        ID = (int) objects[0], Name = (string) objects[1], DataType = (string) objects[2], DataSize = (int) objects[3]
                    });


            // Without rows, the list is empty rather than null.
            return results;
        }
    }
}
