using System.Collections;
using System.Data;
using System.Linq;
using MELMETIX.ADONET.Core.Data.Tables.TypeResolvers;

namespace MELMETIX.ADONET.Core.Data.Tables.InitializationStrategies
{
    /// <summary>
    /// One column per public readable property of the first item's type, so a list needs at least
    /// one item (a placeholder will do) to get columns.
    /// </summary>
    public class GenerateColumnsFromObjectProperties
    {
        private readonly DefaultComplexTypeResolver _resolver;

        public GenerateColumnsFromObjectProperties(DefaultComplexTypeResolver resolver)
        {
            _resolver = resolver;
        }

        public void Generate(DataTable table, IEnumerable items)
        {
            var first = items.Cast<object>().FirstOrDefault();
            if (first == null)
                return;

            foreach (var property in first.GetType().GetProperties())
            {
                if (property.CanRead && property.GetIndexParameters().Length == 0)
                    table.Columns.Add(property.Name, _resolver.ResolveType(property.PropertyType));
            }
        }
    }
}
