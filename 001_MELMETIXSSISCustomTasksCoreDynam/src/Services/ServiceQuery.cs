/*
 * Holds filter strings; the constructor starts Filters as an empty list, so it is non-null until
 * reassigned.
 */
using System.Collections.Generic;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Services
{
    public class ServiceQuery
    {

        public ServiceQuery()
        {
            Filters = new List<string>();
        }
        public System.Collections.Generic.List<string> Filters { get; set; }
    }
}
