// A replacement of the FO data service (GARDATIADataManagerService, SOAP 1.1 over HTTPS) for this
// project's runs and tests, on loopback. It accepts only bearer tokens issued by the sign-in stand-in,
// reads the request shapes declared by 002's GARDATIADataManagerService contracts, runs getTables,
// getTableColumns and getData over the tables of data.json (company, valid-time-state settings,
// fields, criteria, order, offset and limit) and answers with base64 gzip blobs in the layout that
// 002's Ax7DataServiceResultParser reads (format 102 for columns and data, 101 for tables).
using System.Globalization;
using System.IO.Compression;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace FoService;

public class DataService
{
    private const string ErrorMarker = "1769129472987451236547892131654";
    private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
    private static readonly XNamespace Services = "http://schemas.microsoft.com/dynamics/2011/01/services";
    private static readonly XNamespace DataContracts = "http://schemas.microsoft.com/dynamics/2013/01/datacontracts";
    private static readonly XNamespace Dp = "http://schemas.datacontract.org/2004/07/Dynamics.AX.Application";

    private readonly DataStore _store;
    private readonly SignIn _signIn;

    public DataService(DataStore store, SignIn signIn)
    {
        _store = store;
        _signIn = signIn;
    }

    public async Task Handle(HttpContext context)
    {
        if (!_signIn.IsValidBearer(context.Request.Headers.Authorization))
        {
            context.Response.StatusCode = 401;
            context.Response.Headers.WWWAuthenticate = "Bearer";
            return;
        }

        var envelope = await XDocument.LoadAsync(context.Request.Body, LoadOptions.None, context.RequestAborted);
        string action = context.Request.Headers["SOAPAction"].ToString().Trim('"');
        string operation = action.Substring(action.LastIndexOf('/') + 1);
        var request = envelope.Root.Element(Soap + "Body")?.Elements().FirstOrDefault();
        string company = envelope.Root.Element(Soap + "Header")?.Element(DataContracts + "CallContext")?.Element(DataContracts + "Company")?.Value;

        string result;
        try
        {
            switch (operation)
            {
                case "getTables":
                    result = GetTables();
                    break;
                case "getTableColumns":
                    result = GetTableColumns(request.Element(Services + "tableName")?.Value);
                    break;
                case "getData":
                    result = GetData(request.Element(Services + "selectClause"), company);
                    break;
                default:
                    await Reply(context, 500, new XElement(Soap + "Fault",
                        new XElement("faultcode", "s:Client"),
                        new XElement("faultstring", $"The action '{action}' is not supported.")));
                    return;
            }
        }
        catch (ServiceError e)
        {
            // Errors travel in the result text, after the marker the client looks for.
            result = ErrorMarker + e.Message;
        }

        await Reply(context, 200, new XElement(Services + $"GARDATIADataManagerService{operation}Response",
            new XElement(Services + "result", result)));
    }

    private static async Task Reply(HttpContext context, int status, XElement body)
    {
        var envelope = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap), new XElement(Soap + "Body", body));
        context.Response.StatusCode = status;
        context.Response.ContentType = "text/xml; charset=utf-8";
        await context.Response.WriteAsync(envelope.ToString(SaveOptions.DisableFormatting), Encoding.UTF8);
    }

    private Table FindTable(string name)
    {
        return _store.Find(name ?? string.Empty) ?? throw new ServiceError($"Table '{name}' does not exist.");
    }

    private string GetTables()
    {
        return Pack(101, writer =>
        {
            foreach (var t in _store.Tables)
            {
                writer.Write(t.Name);
                writer.Write(t.Group);
                writer.Write(t.Type);
                foreach (bool flag in new[]
                         {
                             t.SystemTable, t.Visible, !t.PerCompany, t.HasField("CREATEDBY"), t.HasField("CREATEDDATETIME"),
                             t.HasField("CREATEDTRANSACTIONID"), t.HasField("RECID"), t.HasField("MODIFIEDBY"),
                             t.HasField("MODIFIEDDATETIME"), t.HasField("MODIFIEDTIME"), t.ValidTimeState
                         })
                {
                    writer.Write(flag.ToString());
                }
            }
        });
    }

    private string GetTableColumns(string tableName)
    {
        var table = FindTable(tableName);
        return Pack(102, writer => WriteFields(writer, table.Fields));
    }

    private string GetData(XElement selectClause, string company)
    {
        var tables = Member(selectClause, "From", "From", "Table")?.Elements().ToList();
        if (tables == null || tables.Count != 1)
        {
            throw new ServiceError("Exactly one table must be selected.");
        }
        var table = FindTable(Member(tables[0], "TableName")?.Value);

        IEnumerable<object[]> rows = table.Rows;
        if (table.PerCompany && !string.IsNullOrEmpty(company))
        {
            var companies = FindTable("DATAAREA");
            if (!companies.Rows.Any(r => company.Equals((string)r[companies.IndexOf("ID")], StringComparison.OrdinalIgnoreCase)))
            {
                throw new ServiceError($"Company '{company}' does not exist.");
            }
            int dataAreaId = table.IndexOf("DATAAREAID");
            rows = rows.Where(r => company.Equals((string)r[dataAreaId], StringComparison.OrdinalIgnoreCase));
        }
        rows = ApplyValidTimeState(table, rows, selectClause);

        foreach (var criteria in Member(selectClause, "Where", "Criteria")?.Elements() ?? Enumerable.Empty<XElement>())
        {
            rows = ApplyCriteria(table, rows, Member(criteria, "LeftClause")?.Value, Member(criteria, "Operator")?.Value, Member(criteria, "RightClause")?.Value);
        }

        IOrderedEnumerable<object[]> ordered = null;
        foreach (var term in Member(selectClause, "Order", "Order", "OrderTerm")?.Elements() ?? Enumerable.Empty<XElement>())
        {
            int index = FieldIndex(table, Member(term, "TermName")?.Value);
            bool descending = (Member(term, "OrderType")?.Value ?? string.Empty).StartsWith("Desc", StringComparison.OrdinalIgnoreCase);
            var comparer = Comparer<object>.Create(CompareValues);
            ordered = ordered == null
                ? (descending ? rows.OrderByDescending(r => r[index], comparer) : rows.OrderBy(r => r[index], comparer))
                : (descending ? ordered.ThenByDescending(r => r[index], comparer) : ordered.ThenBy(r => r[index], comparer));
        }
        rows = ordered ?? rows;

        int offset = int.Parse(Member(selectClause, "Limit", "Offset")?.Value ?? "0", CultureInfo.InvariantCulture);
        int limit = int.Parse(Member(selectClause, "Limit", "Limit")?.Value ?? "0", CultureInfo.InvariantCulture);
        rows = rows.Skip(Math.Max(offset, 0));
        if (limit > 0)
        {
            rows = rows.Take(limit);
        }

        var requested = (Member(selectClause, "Fields", "Field")?.Elements() ?? Enumerable.Empty<XElement>())
            .Select(f => Member(f, "Name")?.Value).ToList();
        var indexes = requested.Count == 0 || requested.Contains("*")
            ? Enumerable.Range(0, table.Fields.Count).ToList()
            : requested.Select(name => FieldIndex(table, name)).ToList();
        var fields = indexes.Select(i => table.Fields[i]).ToList();
        var result = rows.ToList();

        return Pack(102, writer =>
        {
            WriteFields(writer, fields);
            foreach (var row in result)
            {
                foreach (int i in indexes)
                {
                    WriteValue(writer, table.Fields[i].Type, row[i]);
                }
            }
        });
    }

    private IEnumerable<object[]> ApplyValidTimeState(Table table, IEnumerable<object[]> rows, XElement selectClause)
    {
        if (!table.ValidTimeState)
        {
            return rows;
        }
        int from = table.IndexOf("VALIDFROM");
        int to = table.IndexOf("VALIDTO");
        string Setting(string name) => NullIfEmpty(Member(selectClause, name)?.Value);

        // No query type means the current rows, as for a plain select on such a table.
        switch ((Setting("ValidTimeStateQueryType") ?? "current").ToLowerInvariant())
        {
            case "current":
                var now = DateTime.UtcNow;
                return rows.Where(r => (DateTime)r[from] <= now && now <= (DateTime)r[to]);
            case "asof":
                if (Setting("ValidTimeStateAsOfDateTime") is string asOfDateTime)
                {
                    var at = ParseDate(asOfDateTime);
                    return rows.Where(r => (DateTime)r[from] <= at && at <= (DateTime)r[to]);
                }
                var asOf = ParseDate(Setting("ValidTimeStateAsOfDate") ?? throw new ServiceError("An as-of date is required for ValidTimeStateQueryType asOf.")).Date;
                return rows.Where(r => ((DateTime)r[from]).Date <= asOf && asOf <= ((DateTime)r[to]).Date);
            case "range":
                if (Setting("ValidTimeStateDateTimeRangeFrom") is string rangeFrom && Setting("ValidTimeStateDateTimeRangeTo") is string rangeTo)
                {
                    var start = ParseDate(rangeFrom);
                    var end = ParseDate(rangeTo);
                    return rows.Where(r => (DateTime)r[from] <= end && start <= (DateTime)r[to]);
                }
                var startDate = ParseDate(Setting("ValidTimeStateDateRangeFrom") ?? throw new ServiceError("A range start is required for ValidTimeStateQueryType range.")).Date;
                var endDate = ParseDate(Setting("ValidTimeStateDateRangeTo") ?? throw new ServiceError("A range end is required for ValidTimeStateQueryType range.")).Date;
                return rows.Where(r => ((DateTime)r[from]).Date <= endDate && startDate <= ((DateTime)r[to]).Date);
            default:
                throw new ServiceError($"Unknown ValidTimeStateQueryType '{Setting("ValidTimeStateQueryType")}'.");
        }
    }

    private static IEnumerable<object[]> ApplyCriteria(Table table, IEnumerable<object[]> rows, string left, string op, string right)
    {
        int index = FieldIndex(table, left);
        var field = table.Fields[index];
        if (op == "Like")
        {
            var pattern = new Regex("^" + Regex.Escape(right ?? string.Empty).Replace("\\*", ".*").Replace("%", ".*").Replace("\\?", ".").Replace("_", ".") + "$",
                RegexOptions.IgnoreCase | RegexOptions.Singleline);
            return rows.Where(r => pattern.IsMatch(FormatValue(field.Type, r[index])));
        }

        object value = ParseValue(field, right);
        Func<int, bool> test = op switch
        {
            "Equal" or "Equals" => c => c == 0,
            "NotEqual" => c => c != 0,
            "GreaterThan" => c => c > 0,
            "GreaterThanOrEqual" or "GreaterThanEqual" => c => c >= 0,
            "LessThan" => c => c < 0,
            "LessThanOrEqual" or "LessThanEqual" => c => c <= 0,
            _ => throw new ServiceError($"Operator '{op}' is not supported.")
        };
        return rows.Where(r => test(CompareValues(r[index], value)));
    }

    private static int FieldIndex(Table table, string name)
    {
        int index = table.IndexOf(name ?? string.Empty);
        return index >= 0 ? index : throw new ServiceError($"Field '{name}' does not exist in table '{table.Name}'.");
    }

    private static object ParseValue(Field field, string text)
    {
        try
        {
            switch (field.Type)
            {
                case FieldType.Int:
                    return long.Parse(text, CultureInfo.InvariantCulture);
                case FieldType.Float:
                    return double.Parse(text, CultureInfo.InvariantCulture);
                case FieldType.DateTime:
                    return ParseDate(text);
                default:
                    return text ?? string.Empty;
            }
        }
        catch (FormatException)
        {
            throw new ServiceError($"Value '{text}' is not valid for field '{field.Name}'.");
        }
    }

    private static DateTime ParseDate(string text)
    {
        return DateTime.ParseExact(text, new[] { "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss" }, CultureInfo.InvariantCulture, DateTimeStyles.None);
    }

    private static int CompareValues(object a, object b)
    {
        return a is string s ? string.Compare(s, (string)b, StringComparison.OrdinalIgnoreCase) : Comparer<object>.Default.Compare(a, b);
    }

    private static string NullIfEmpty(string value) => string.IsNullOrEmpty(value) ? null : value;

    // The child element reached by following the given data-contract member names.
    private static XElement Member(XElement element, params string[] path)
    {
        foreach (var name in path)
        {
            element = element?.Element(Dp + name);
        }
        return element;
    }

    private static void WriteFields(BinaryWriter writer, List<Field> fields)
    {
        writer.Write(fields.Count.ToString(CultureInfo.InvariantCulture));
        foreach (var field in fields)
        {
            writer.Write((int)field.Type);
            writer.Write(field.Name);
            writer.Write(field.Length.ToString(CultureInfo.InvariantCulture));
        }
    }

    private static void WriteValue(BinaryWriter writer, FieldType type, object value)
    {
        string text = FormatValue(type, value);
        if (type == FieldType.String)
        {
            // Formats 101 and 102 write a string value as its length in characters, then the
            // characters themselves.
            writer.Write(text.Length.ToString(CultureInfo.InvariantCulture));
            writer.Write(text.ToCharArray());
        }
        else
        {
            writer.Write(text);
        }
    }

    private static string FormatValue(FieldType type, object value)
    {
        switch (type)
        {
            case FieldType.Float:
                return ((double)value).ToString("R", CultureInfo.InvariantCulture);
            case FieldType.DateTime:
                return ((DateTime)value).ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
            default:
                return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }

    // Format code, then the payload, after one leading character (a UTF-8 byte order mark) that the
    // client drops; gzip, then base64.
    private static string Pack(int format, Action<BinaryWriter> writePayload)
    {
        var raw = new MemoryStream();
        raw.Write(Encoding.UTF8.GetPreamble());
        using (var writer = new BinaryWriter(raw, new UTF8Encoding(false), true))
        {
            writer.Write(format);
            writePayload(writer);
        }
        var zipped = new MemoryStream();
        using (var gzip = new GZipStream(zipped, CompressionLevel.Optimal, true))
        {
            gzip.Write(raw.ToArray());
        }
        return Convert.ToBase64String(zipped.ToArray());
    }

    private class ServiceError : Exception
    {
        public ServiceError(string message) : base(message)
        {
        }
    }
}
