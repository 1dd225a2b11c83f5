/*
 * Reads an AX7 query result through a data service provider built from the command settings.
 * LoadResult sends the same query repeatedly and parses each response into column metadata and
 * rows. It appends the rows and lets the provider post-process each batch, stopping once a
 * response is flagged fully loaded or brings no rows. The accumulated rows are then loaded into a
 * table whose requested fields come from the last parsed column metadata, using
 * MetadataDataConverter.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using MELMETIX.ADONET.Core.Data.Tables;
using MELMETIX.AX7.Core.Services;

namespace MELMETIX.AX7.Core.Readers
{
    public class AX7Reader : DataTableReader<AX7Connection>
    {
        private readonly IAx7DataServiceProvider _dataProvider;
        private readonly AX7Settings _ax7Settings;

        public AX7Reader(DataTableRequest request, AX7Command command) : base(request, command.Connection)
        {
            _ax7Settings = command.CommandSettings;
            Logger = new Utilities.AX7Logger<AX7Reader>();
            _dataProvider = Ax7DataServiceProviderFactory.Create(_ax7Settings);
        }

        protected override DataTableResult LoadResult()
        {
            var stopWatch = new Stopwatch();
            try
            {
                Ax7DataServiceResponse readerResponse = null;
                Ax7Data data = null;
                stopWatch.Start();
                ADONET.Core.Models.ColumnMetadata[] columns = null;
                do
                {
                    // The request is identical on every pass, so the loop ends only through
                    // IsFullyLoaded or a pass that yields no rows.
                    readerResponse = _dataProvider.RequestData(Request.Query, _ax7Settings);

                    List<object[]> moreData = null;
                    if (readerResponse.Data != null)
                    {
                        // When a response has no data, Parse is skipped and columns keeps its
                        // value from the previous pass, while moreData stays null.
                        Services.Ax7DataServiceResultParser.Parse(readerResponse.Data, out columns, out moreData);
                    }
                    if (data == null)
                    {
                        // Ax7Data is created once, with the first pass's columns, which are null
                        // if the first response carried no data.
                        data = new Ax7Data(columns);
                    }

                    if (moreData != null && moreData.Count > 0)
                    {
                        data.Data.AddRange(moreData);
                        // The provider receives both the accumulated data and just the newly added
                        // batch.
                        _dataProvider.PostProcessRequestedData(data, moreData, Request.Query);
                    }
                    else
                    {
                        // An empty batch ends the loop even if the provider did not flag the
                        // response as complete.
                        readerResponse.IsFullyLoaded = true;
                    }
                }
                while (!readerResponse.IsFullyLoaded);

                // The requested field names come from the columns of the last parsed response, not
                // necessarily those stored in data.Metadata.
                ADONET.Core.Data.Tables.DataTableCreator table = DataTableCreator.CreateFromQueryLightForAX(Request.Query, columns);
                table.Load(new MetadataDataConverter(data.Metadata, data.Data));
                var result = table.ToDataTableResult();
                stopWatch.Stop();

                Console.WriteLine("Elapsed time: " + stopWatch.Elapsed);
                return result;
            }
            catch (AggregateException ex)
            {
                // Only the first inner exception is logged and rethrown, and the rest are dropped;
                // throwing it this way restarts its stack trace. Exceptions other than
                // AggregateException pass through unlogged.
                Logger.Error(ex.InnerExceptions[0].Message, ex.InnerExceptions[0]);
                throw ex.InnerExceptions[0];
            }
        }

        public bool HasDataOrMetadata()
        {
            try
            {
                // Any exception from HasRows or Metadata, for example before anything has loaded,
                // is treated as having no data.
                return HasRows || (Metadata.Count > 0);
            }
            catch
            { }
            return false;
        }
        public DataTableResult GetResult()
        {
            return Result;
        }
    }
}
