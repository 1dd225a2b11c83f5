// Part of the replacement of the FO data service for this project's runs and tests: the tables it
// serves, loaded from the small data file data.json shipped beside it.
using System.Globalization;
using System.Text.Json;

namespace FoService;

public enum FieldType
{
    Int = 0,
    Float = 1,
    DateTime = 2,
    String = 3
}

public record Field(string Name, FieldType Type, int Length);

public class Table
{
    public string Name { get; init; }
    public string Group { get; init; }
    public string Type { get; init; }
    public bool SystemTable { get; init; }
    public bool Visible { get; init; }
    public bool PerCompany { get; init; }
    public bool ValidTimeState { get; init; }
    public List<Field> Fields { get; } = new();
    public List<object[]> Rows { get; } = new();

    public int IndexOf(string fieldName)
    {
        return Fields.FindIndex(f => f.Name.Equals(fieldName, StringComparison.OrdinalIgnoreCase));
    }

    public bool HasField(string fieldName) => IndexOf(fieldName) >= 0;
}

public class DataStore
{
    public List<Table> Tables { get; } = new();

    public Table Find(string name)
    {
        return Tables.FirstOrDefault(t => t.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
    }

    public static DataStore Load(string path)
    {
        var store = new DataStore();
        using var document = JsonDocument.Parse(File.ReadAllText(path));
        foreach (var t in document.RootElement.GetProperty("tables").EnumerateArray())
        {
            var table = new Table
            {
                Name = t.GetProperty("name").GetString(),
                Group = t.GetProperty("group").GetString(),
                Type = t.GetProperty("type").GetString(),
                SystemTable = t.GetProperty("systemTable").GetBoolean(),
                Visible = t.GetProperty("visible").GetBoolean(),
                PerCompany = t.GetProperty("perCompany").GetBoolean(),
                ValidTimeState = t.GetProperty("validTimeState").GetBoolean()
            };
            foreach (var f in t.GetProperty("fields").EnumerateArray())
            {
                table.Fields.Add(new Field(f.GetProperty("name").GetString(),
                    Enum.Parse<FieldType>(f.GetProperty("type").GetString()),
                    f.TryGetProperty("length", out var length) ? length.GetInt32() : 0));
            }
            foreach (var r in t.GetProperty("rows").EnumerateArray())
            {
                table.Rows.Add(r.EnumerateArray().Select((v, i) => ToValue(v, table.Fields[i].Type)).ToArray());
            }
            store.Tables.Add(table);
        }
        return store;
    }

    private static object ToValue(JsonElement value, FieldType type)
    {
        switch (type)
        {
            case FieldType.Int:
                return value.GetInt64();
            case FieldType.Float:
                return value.GetDouble();
            case FieldType.DateTime:
                return DateTime.Parse(value.GetString(), CultureInfo.InvariantCulture);
            default:
                return value.GetString();
        }
    }
}
