/*
 * A property bag for one service request; Start and Limit are nullable, so an unset value stays
 * distinct from zero.
 */
using System.Collections.Generic;
using MELMETIX.ADONET.Core.Exceptions;
using MELMETIX.ADONET.Core.Models;
using MELMETIX.ADONET.Core.Models.SqlParser;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Services
{
    public class Dynamics365BCRequest : BaseRequest
    {
        public string Company { get; set; }
        public string Method { get; set; }
        public string TableName { get; set; }
        public List<string> Colums { get; set; }
        public int? Start { get; set; }

        public int? Limit { get; set; }
        public SelectClause Query { get; set; }
    }
}
