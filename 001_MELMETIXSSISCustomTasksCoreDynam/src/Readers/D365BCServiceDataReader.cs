/*
 * Reads table data page by page. LoadResult requests data repeatedly and parses each reply into
 * metadata and rows. All rows are appended to one D365BCServiceData. The result table is then
 * built from the first reply's metadata and every collected row.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using MELMETIX.ADONET.Core.Data.Tables;
using MELMETIX.ADONET.Core.Data.Tables.TableConverters;
using MELMETIX.ADONET.Core.Models;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Connection;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Models;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Services;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Tables;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Utilities;
using MetadataDataConverter = MELMETIX.AX7.Core.Readers.MetadataDataConverter;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Readers
{
    public class D365BCServiceDataReader : D365BCServiceBaseReader
    {
        protected readonly ID365BCDataServiceProvider DataProvider;

        public D365BCServiceDataReader(DataTableRequest request, D365BCConnection connection)
            : base(request, connection)
        {
            Logger = new D365BCLogger<D365BCServiceDataReader>();

            DataProvider = D365BCDataServiceProviderFactory.Create(Settings);
        }

        protected override DataTableResult LoadResult()
        {
            bool isLastPage = false;
            var stopWatch = new Stopwatch();
            stopWatch.Start();
            D365BCServiceData serviceData = null;
            try
            {
                do
                {
                    ColumnMetadata[] columnMetadataarray = null;
                    // The same query and settings objects are passed on every pass of the loop.
                    D365BCResultData resultData = DataProvider.RequestData(Request.Query, Settings);
                    List<object[]> values = null;

                    // A reply with null Values is not parsed, which leaves both metadata and rows
                    // null. The loop then ends, as it does for an empty page.
                    if (resultData.Values!=null)
                    {
                        DataServiceResultParser.Parse(resultData, out columnMetadataarray, out values);
                    }
                    
                    // Metadata is taken only from the first reply, and later replies' metadata is
                    // ignored. If that first reply had null Values, Metadata stays null for the
                    // whole read.
                    if (serviceData == null)
                    {
                        serviceData = new D365BCServiceData(columnMetadataarray);
                    }
                    // An empty page ends the loop, whatever the reply's IsLastPage flag says: no
                    // rows follow it, and a single-request provider would ask for it again.
                    if (values != null && values.Count > 0)
                    {
                        serviceData.Data.AddRange(values);

                        // Called only for pages that yielded rows, after those rows are stored,
                        // with the raw reply and the query.
                        DataProvider.PostProcessRequestedData(resultData, Request.Query);
                    }
                    else
                    {
                        isLastPage = true;
                    }

                    // Otherwise the server's IsLastPage flag decides whether more pages follow.
                    isLastPage = isLastPage || (resultData.Values != null && resultData.IsLastPage);
                } while (!isLastPage);

                var dataTableCreator = D365BCDataTableCreator.CreateFromQueryLightForD365BCData();
                dataTableCreator.Load(new MetadataDataConverter(serviceData.Metadata, serviceData.Data));

                return dataTableCreator.ToDataTableResult();
            }
            catch (AggregateException ex)
            {
                // Only the first inner exception of the AggregateException is logged and thrown;
                // any further inner exceptions are neither logged nor thrown.
                Logger.Error(ex.InnerExceptions[0].Message, ex.InnerExceptions[0]);
                throw ex.InnerExceptions[0];
            }
        }
    }
}
