using System;

namespace MELMETIX.ADONET.Core.Data.Tables.TypeResolvers
{
    /// <summary>
    /// Decides how an object property is stored in a table: simple types (primitives, string,
    /// DateTime, decimal, Guid) as they are, nullable ones as their underlying type, anything else
    /// as its text.
    /// </summary>
    public class DefaultComplexTypeResolver
    {
        public static readonly DefaultComplexTypeResolver Instance = new DefaultComplexTypeResolver();

        public Type ResolveType(Type propertyType)
        {
            var type = Nullable.GetUnderlyingType(propertyType) ?? propertyType;
            if (type.IsPrimitive || type == typeof(string) || type == typeof(DateTime) || type == typeof(decimal) ||
                type == typeof(Guid))
                return type;
            return typeof(string);
        }

        /// <summary>
        /// Null becomes DBNull.
        /// </summary>
        public object ResolveValue(object value)
        {
            if (value == null)
                return DBNull.Value;
            return ResolveType(value.GetType()) == value.GetType() ? value : value.ToString();
        }
    }
}
