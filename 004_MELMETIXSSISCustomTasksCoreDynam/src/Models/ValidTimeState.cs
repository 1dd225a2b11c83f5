/*
 * Settings for querying valid-time-state tables. GetValidTimeStateOptions reads QueryType
 * (current, asOf or range, in any case), the dates and the two IsDateTime flags, and appends
 * nothing for any other QueryType.
 */
namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365FO.Models
{
    public class ValidTimeState
    {
        public string QueryType { get; set; }

        public string AsOfDate { get; set; }

        public bool AsOfIsDateTime { get; set; }

        public bool AsOfIsVariable { get; set; }

        public string AsOfVariableQualifiedName { get; set; }

        public string RangeFromDate { get; set; }

        public bool RangeFromIsVariable { get; set; }

        public string RangeFromVariableQualifiedName { get; set; }

        public string RangeToDate { get; set; }

        public bool RangeToIsVariable { get; set; }

        public string RangeToVariableQualifiedName { get; set; }

        public bool RangeIsDateTime { get; set; }
    }
}
