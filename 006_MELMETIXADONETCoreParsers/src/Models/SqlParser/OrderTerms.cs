/*
 * Models an ORDER BY clause as a list of column names, each with a direction; the list starts
 * empty.
 */
using System.Collections.Generic;

namespace MELMETIX.ADONET.Core.Models.SqlParser.OrderTerms
{
    public enum OrderType
    {
        Ascending,
        Descending
    }

    public class OrderTerm
    {
        public string TermName { get; set; }

        public OrderType OrderType { get; set; }
    }

    public class OrderClause
    {
        public List<OrderTerm> OrderTerms { get; set; } = new List<OrderTerm>();
    }
}
