namespace MELMETIX.ADONET.Core.Models.SqlParser.Criterias
{
    /// <summary>
    /// The member names are what the FO data service receives as operator text.
    /// </summary>
    public enum CriteriaOperator
    {
        Equal,
        NotEqual,
        GreaterThan,
        GreaterThanOrEqual,
        LessThan,
        LessThanOrEqual,
        Like
    }

    public enum ComplexCriteriaOperator
    {
        And,
        Or,
        Not
    }

    public abstract class Criteria
    {
        /// <summary>
        /// Set when the condition stood in parentheses.
        /// </summary>
        public bool HasBraces { get; set; }
    }

    /// <summary>
    /// column operator value; LeftClause is the column name without brackets, RightClause the
    /// value as text (quotes removed, '' read as one quote).
    /// </summary>
    public class SimpleCriteria : Criteria
    {
        public string LeftClause { get; set; }

        public CriteriaOperator Operator { get; set; }

        public object RightClause { get; set; }
    }

    /// <summary>
    /// Two conditions joined by an operator; A AND B AND C nests to the left: ((A AND B) AND C).
    /// NOT has one condition only, in RightCriteria.
    /// </summary>
    public class ComplexCriteria : Criteria
    {
        public Criteria LeftCriteria { get; set; }

        public ComplexCriteriaOperator Operator { get; set; }

        public Criteria RightCriteria { get; set; }
    }

    public class WhereClause
    {
        /// <summary>
        /// Null when the statement has no WHERE.
        /// </summary>
        public Criteria Criteria { get; set; }
    }
}
