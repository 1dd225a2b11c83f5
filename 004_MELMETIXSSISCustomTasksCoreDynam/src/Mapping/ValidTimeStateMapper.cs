/*
 * Converts a ValidTimeState to and from twelve positional fields joined by "  |  ". Deserialize
 * rejects blank text or fewer than twelve fields with null and ignores any fields beyond twelve.
 * Dates and variable names stay as raw strings; only five flags are parsed as booleans. Serialize
 * writes exactly the order Deserialize reads, so the two must change together. There is one
 * RangeIsDateTime flag for both range ends, and no separate flag for the end date.
 */
using System;
using MELMETIX.ADONET.Core.Extensions;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365FO.Models;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365FO.Mapping
{
    public class ValidTimeStateMapper : BaseMapper, IMapper<ValidTimeState>
    {
        private const string VALUE_SEPARATOR = "  |  ";
        public ValidTimeState Deserialize(string value)
        {
            if (value.IsNullOrEmptyOrWhitespace())
            {
                return null;
            }

            var parts = value.Split(new[] { VALUE_SEPARATOR }, StringSplitOptions.None);

            // An eleven-field string, for example, returns null rather than filling in defaults.
            if (parts.Length < 12)
            {
                return null;
            }

            // Flags sit at indexes 2, 3, 6, 7 and 10. Text that does not parse, including "",
            // becomes false.
            bool.TryParse(parts[2], out var asOfIsDateTime);
            bool.TryParse(parts[3], out var asOfIsVariable);
            bool.TryParse(parts[6], out var rangeIsDateTime);
            bool.TryParse(parts[7], out var rangeFromIsVariable);
            bool.TryParse(parts[10], out var rangeToIsVariable);
            return new ValidTimeState()
            {
                QueryType = parts[0],
                AsOfDate = parts[1],
                AsOfIsDateTime = asOfIsDateTime,
                AsOfIsVariable = asOfIsVariable,
                AsOfVariableQualifiedName = parts[4],
                RangeFromDate = parts[5],
                RangeIsDateTime = rangeIsDateTime,
                RangeFromIsVariable = rangeFromIsVariable,
                RangeFromVariableQualifiedName = parts[8],
                RangeToDate = parts[9],
                RangeToIsVariable = rangeToIsVariable,
                RangeToVariableQualifiedName = parts[11]
            };
        }

        public string Serialize(ValidTimeState value)
        {
            if (value == null)
            {
                return null;
            }
            // Field order: 0 QueryType, 1 AsOfDate, 2–3 as-of flags, 4 as-of variable, 5
            // RangeFromDate, 6–7 range flags, 8 from-variable, 9 RangeToDate, 10 to-flag, 11
            // to-variable. Booleans are written as "True"/"False".
            return
                $"{value.QueryType}" +
                $"{VALUE_SEPARATOR}" +
                $"{value.AsOfDate}" +
                $"{VALUE_SEPARATOR}" +
                $"{value.AsOfIsDateTime}" +
                $"{VALUE_SEPARATOR}" +
                $"{value.AsOfIsVariable}" +
                $"{VALUE_SEPARATOR}" +
                $"{value.AsOfVariableQualifiedName}" +
                $"{VALUE_SEPARATOR}" +
                $"{value.RangeFromDate}" +
                $"{VALUE_SEPARATOR}" +
                $"{value.RangeIsDateTime}" +
                $"{VALUE_SEPARATOR}" +
                $"{value.RangeFromIsVariable}" +
                $"{VALUE_SEPARATOR}" +
                $"{value.RangeFromVariableQualifiedName}" +
                $"{VALUE_SEPARATOR}" +
                $"{value.RangeToDate}" +
                $"{VALUE_SEPARATOR}" +
                $"{value.RangeToIsVariable}" +
                $"{VALUE_SEPARATOR}" +
                $"{value.RangeToVariableQualifiedName}";
        }
    }
}
