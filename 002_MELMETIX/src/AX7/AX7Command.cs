/*
 * Splits an optional options suffix off the command text, lays its key/value pairs over the
 * connection's AX7Settings to form CommandSettings, and passes only the remaining query text to
 * the base request builder. ExecuteReader then hands the parsed request and this command to
 * ReaderFactory, which picks the reader from the first table in the FROM clause.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using MELMETIX.ADONET.Core.Data.Tables;
using MELMETIX.AX7.Core.Readers;

namespace MELMETIX.AX7
{
    public class AX7Command : DataTableCommand<AX7Connection>
    {
        /// <summary>
        /// A trailing " (OPTIONS:Key=Value;...;)" on the command text, e.g.
        /// " (OPTIONS:ValidTimeStateQueryType=asOf;ValidTimeStateAsOfDate=2020-01-31;)".
        /// </summary>
        private static readonly Regex OptionsSuffix = new Regex(@"\s*\(OPTIONS:([^)]*)\)\s*$");

        /// <summary>
        /// The connection's settings with this command's options applied; set when the command
        /// runs.
        /// </summary>
        public AX7Settings CommandSettings { get; private set; }

        protected override DataTableRequest CreateRequest(string commandText)
        {
            // Keys are matched in any case, so "asofdate" and "AsOfDate" name one option; when a
            // key repeats, the last value wins.
            var options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var match = OptionsSuffix.Match(commandText ?? string.Empty);
            if (match.Success)
            {
                // Empty entries are dropped, so the trailing ';' in "A=1;B=2;" yields just two
                // options.
                foreach (var option in match.Groups[1].Value.Split(new[] {';'}, StringSplitOptions.RemoveEmptyEntries))
                {
                    // Only the first '=' separates key from value, so "Key=a=b" gives key "Key"
                    // and value "a=b".
                    var separator = option.IndexOf('=');
                    if (separator < 0)
                    {
                        throw new ArgumentException($"Command option '{option}' is not in the form key=value.");
                    }
                    options[option.Substring(0, separator).Trim()] = option.Substring(separator + 1).Trim();
                }
                // match.Index is where the whitespace before "(OPTIONS" begins, so the parser
                // receives the query with the suffix and its leading spaces removed.
                commandText = commandText.Substring(0, match.Index);
            }

            // With returns a new settings object, so these options apply to this command only and
            // the connection's Ax7Settings stay unchanged.
            CommandSettings = Connection.Ax7Settings.With(options);
            return base.CreateRequest(commandText);
        }

        protected override IDataReader ExecuteReader(DataTableRequest request)
        {
            return ReaderFactory.GetReader(request, this);
        }
    }
}
