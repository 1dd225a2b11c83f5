// Replacement of the Business Central MelmetixService SOAP codeunit for this project's runs and tests, on loopback.
// The tables it serves (read from data.json) and the three operations the client calls: Tables, Columns and
// TableData, each answered with the JSON text the codeunit puts in return_value.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace BcService
{
    public sealed class BcField
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public int Size { get; set; }
    }

    public sealed class BcTable
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public List<BcField> Fields { get; set; }
        public List<Dictionary<string, string>> Rows { get; set; }
    }

    /// <summary>
    /// An error the codeunit reports to the caller; the server sends its message as a SOAP fault.
    /// </summary>
    public sealed class BcServiceException : Exception
    {
        public BcServiceException(string message) : base(message)
        {
        }
    }

    public sealed class BcStore
    {
        private sealed class DataFile
        {
            public List<BcTable> Tables { get; set; }
        }

        private static readonly string[] Operators = { "<>", ">=", "<=", "=", ">", "<" };

        private readonly List<BcTable> _tables;

        private BcStore(List<BcTable> tables)
        {
            _tables = tables;
        }

        public static BcStore Load(string path)
        {
            var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
            var file = JsonSerializer.Deserialize<DataFile>(File.ReadAllText(path), options);
            return new BcStore(file.Tables);
        }

        /// <summary>
        /// A company exists when the Company table has a row of that name.
        /// </summary>
        public bool CompanyExists(string company)
        {
            var companies = FindTable("Company");
            return companies != null && companies.Rows.Any(r => r.TryGetValue("Name", out var name) && name == company);
        }

        public string Tables()
        {
            var columns = new List<BcField>
            {
                new BcField { Id = 1, Name = "ID", Type = "Integer", Size = 4 },
                new BcField { Id = 2, Name = "Name", Type = "Text", Size = 30 }
            };
            var rows = _tables.OrderBy(t => t.Id)
                .Select(t => new Dictionary<string, string> { ["ID"] = t.Id.ToString(CultureInfo.InvariantCulture), ["Name"] = t.Name })
                .ToList();
            return Page(columns, rows, 0, 0, rows.Count);
        }

        public string Columns(string tableName)
        {
            var table = FindTable(tableName) ?? throw new BcServiceException($"The table '{tableName}' does not exist.");
            var columns = new List<BcField>
            {
                new BcField { Id = 1, Name = "ID", Type = "Integer", Size = 4 },
                new BcField { Id = 2, Name = "Name", Type = "Text", Size = 30 },
                new BcField { Id = 3, Name = "DataType", Type = "Text", Size = 30 },
                new BcField { Id = 4, Name = "DataSize", Type = "Integer", Size = 4 }
            };
            var rows = table.Fields
                .Select(f => new Dictionary<string, string>
                {
                    ["ID"] = f.Id.ToString(CultureInfo.InvariantCulture),
                    ["Name"] = f.Name,
                    ["DataType"] = f.Type,
                    ["DataSize"] = f.Size.ToString(CultureInfo.InvariantCulture)
                })
                .ToList();
            return Page(columns, rows, 0, 0, rows.Count);
        }

        /// <summary>
        /// Rows of the table with the given id that pass every filter (all must hold), reduced to the
        /// requested field ids (none: every field), from the 0-based row start, at most limit rows
        /// (0: all). isLastPage is "Yes" when no matching row lies after the page.
        /// </summary>
        public string TableData(int tableId, IReadOnlyList<int> columnIds, int start, int limit, IReadOnlyList<string> filters)
        {
            var table = _tables.FirstOrDefault(t => t.Id == tableId)
                ?? throw new BcServiceException($"The table with ID {tableId} does not exist.");
            var fields = columnIds.Count == 0
                ? table.Fields
                : columnIds.Select(id => FindField(table, id)).ToList();
            var predicates = filters.Where(f => !string.IsNullOrWhiteSpace(f)).Select(f => ParseFilter(table, f)).ToList();

            var matching = table.Rows.Where(r => predicates.All(p => p(r))).ToList();
            var page = matching.Skip(Math.Max(start, 0));
            if (limit > 0)
            {
                page = page.Take(limit);
            }

            var rows = page
                .Select(r => fields.ToDictionary(f => f.Name, f => r.TryGetValue(f.Name, out var v) ? v : ""))
                .ToList();
            return Page(fields, rows, start, limit, matching.Count);
        }

        private static string Page(List<BcField> fields, List<Dictionary<string, string>> rows, int start, int limit, int total)
        {
            var isLastPage = limit <= 0 || start + limit >= total;
            return JsonSerializer.Serialize(new
            {
                isLastPage = isLastPage ? "Yes" : "No",
                total,
                size = rows.Count,
                limit,
                start,
                columns = fields.Select(f => new { ID = f.Id, Name = f.Name, DataType = f.Type, DataSize = f.Size }),
                values = rows
            });
        }

        private BcTable FindTable(string name)
        {
            return _tables.FirstOrDefault(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        private static BcField FindField(BcTable table, int id)
        {
            return table.Fields.FirstOrDefault(f => f.Id == id)
                ?? throw new BcServiceException($"The field with ID {id} does not exist in table '{table.Name}'.");
        }

        /// <summary>
        /// A filter is "fieldId;expression". The expression is an operator (=, &lt;&gt;, &lt;, &lt;=, &gt;, &gt;=)
        /// and a value, or a bare value that must match the whole field, where * stands for any text
        /// and ? for one character. A value may be enclosed in single quotes.
        /// </summary>
        private static Func<Dictionary<string, string>, bool> ParseFilter(BcTable table, string filter)
        {
            var separator = filter.IndexOf(';');
            if (separator < 0 || !int.TryParse(filter.Substring(0, separator).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var fieldId))
            {
                throw new BcServiceException($"The filter '{filter}' is not valid.");
            }

            var field = FindField(table, fieldId);
            var expression = filter.Substring(separator + 1).Trim();
            var @operator = Operators.FirstOrDefault(o => expression.StartsWith(o, StringComparison.Ordinal));
            var value = Unquote(expression.Substring(@operator?.Length ?? 0).Trim());

            if (@operator == null)
            {
                var pattern = new Regex("^" + Regex.Escape(value).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.Singleline);
                return row => pattern.IsMatch(Cell(row, field));
            }

            var expected = ToComparable(field, value, filter);
            return row =>
            {
                var actual = ToComparable(field, Cell(row, field), filter);
                var comparison = actual is string text ? string.CompareOrdinal(text, (string)expected) : ((IComparable)actual).CompareTo(expected);
                switch (@operator)
                {
                    case "=": return comparison == 0;
                    case "<>": return comparison != 0;
                    case "<": return comparison < 0;
                    case "<=": return comparison <= 0;
                    case ">": return comparison > 0;
                    default: return comparison >= 0;
                }
            };
        }

        private static string Cell(Dictionary<string, string> row, BcField field)
        {
            return row.TryGetValue(field.Name, out var value) ? value : "";
        }

        private static string Unquote(string value)
        {
            return value.Length >= 2 && value.StartsWith("'") && value.EndsWith("'")
                ? value.Substring(1, value.Length - 2).Replace("''", "'")
                : value;
        }

        /// <summary>
        /// Text as the field's type compares: numbers by value, dates by date (ISO text or yyyyMMdd),
        /// booleans by value, anything else as text.
        /// </summary>
        private static object ToComparable(BcField field, string text, string filter)
        {
            switch (field.Type.ToLowerInvariant())
            {
                case "integer":
                case "biginteger":
                case "decimal":
                    if (decimal.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var number))
                    {
                        return number;
                    }
                    break;
                case "date":
                case "datetime":
                    if (DateTime.TryParseExact(text, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var day)
                        || DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out day))
                    {
                        return field.Type.Equals("date", StringComparison.OrdinalIgnoreCase) ? day.Date : day;
                    }
                    break;
                case "boolean":
                    if (bool.TryParse(text, out var flag))
                    {
                        return flag;
                    }
                    break;
                default:
                    return text;
            }

            throw new BcServiceException($"The value '{text}' in filter '{filter}' is not valid for field '{field.Name}' of type {field.Type}.");
        }
    }
}
