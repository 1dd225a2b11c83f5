using MELMETIX.ADONET.Core.Models.SqlParser.Criterias;
using MELMETIX.ADONET.Core.Models.SqlParser.Fields;
using MELMETIX.ADONET.Core.Models.SqlParser.OrderTerms;
using MELMETIX.ADONET.Core.Models.SqlParser.Tables;

namespace MELMETIX.ADONET.Core.Models.SqlParser
{
    /// <summary>
    /// A parsed SELECT statement. Every clause object is always present; a clause missing from the
    /// SQL is empty (no criteria, no order terms, limit and offset 0).
    /// </summary>
    public class SelectClause
    {
        public FieldList Fields { get; set; } = new FieldList();

        public FromClause From { get; set; } = new FromClause();

        public WhereClause Where { get; set; } = new WhereClause();

        public OrderClause Order { get; set; } = new OrderClause();

        public LimitClause Limit { get; set; } = new LimitClause();
    }

    /// <summary>
    /// A Limit of 0 means "not limited".
    /// </summary>
    public class LimitClause
    {
        public int Limit { get; set; }

        public int Offset { get; set; }
    }
}
