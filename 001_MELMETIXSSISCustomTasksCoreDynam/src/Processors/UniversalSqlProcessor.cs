/*
 * Turns the criteria tree of a parsed SQL SELECT into the list of filter strings a ServiceQuery
 * carries. The converter supplies a format string for each operator. BuildCriteria walks the tree
 * depth-first through ProcessSimpleCriteria and ProcessComplexCriteria, left side before right.
 * Process then splits the joined text into single filters of the form "column;operator value".
 */
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using MELMETIX.ADONET.Core.Interfaces;
using MELMETIX.ADONET.Core.Models.SqlParser;
using MELMETIX.ADONET.Core.Models.SqlParser.Criterias;
using MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Services;

namespace MELMETIX.SSIS.CustomTasks.CoreDynamics365BC.Core.Processors
{
    internal class ServiceUniversalSqlOperatorConverter : IUniversalSqlOperationConverter
    {
        /// <summary>
        /// Each pattern takes the column as {0} and the formatted value as {1}, with the service's
        /// operator symbol after the semicolon.
        /// </summary>
        public string ConvertSimpleOperation(CriteriaOperator @operator)
        {
            switch (@operator)
            {
                case CriteriaOperator.Equal:
                    return "{0};={1}";
                case CriteriaOperator.GreaterThan:
                    return "{0};>{1}";
                case CriteriaOperator.GreaterThanOrEqual:
                    return "{0};>={1}";
                case CriteriaOperator.LessThan:
                    return "{0};<{1}";
                case CriteriaOperator.LessThanOrEqual:
                    return "{0};<={1}";
                case CriteriaOperator.NotEqual:
                    return "{0};<>{1}";
                // Like adds no symbol and passes the value on as written.
                case CriteriaOperator.Like:
                    return "{0};{1}";
                // Operators with no pattern here throw NotSupportedException, so the query fails
                // to build.
                default:
                    throw new System.NotSupportedException();
            }
        }

        public string ConvertComplexOperation(ComplexCriteriaOperator @operator)
        {
            switch (@operator)
            {
                case ComplexCriteriaOperator.And:
                    // Joins both sides with " and ", the word Process later splits the text on.
                    return "{0} and {1}";
                // The service applies every filter of its list, so it can only AND conditions.
                case ComplexCriteriaOperator.Or:
                case ComplexCriteriaOperator.Not:
                    throw new System.NotSupportedException("The service joins its filters with AND only; " + @operator.ToString().ToUpper() + " is not supported.");
                default:
                    throw new System.NotSupportedException();
            }
        }
    }

    internal class ServiceUniversalSqlProcessor : IUniversalSqlProcessor<ServiceQuery>
    {
        /// <summary>
        /// The property and the protected field give the same converter, which a subclass can
        /// replace through the field.
        /// </summary>
        public IUniversalSqlOperationConverter OperationConverter => operationConverter;
        protected IUniversalSqlOperationConverter operationConverter = new ServiceUniversalSqlOperatorConverter();

        /// <summary>
        /// There is one builder per instance, cleared at the start of each Process, so calls on the
        /// same instance must not overlap.
        /// </summary>
        protected StringBuilder result;
        public ServiceUniversalSqlProcessor()
        {
            result = new StringBuilder();
        }

        /// <summary>
        /// Builds the joined filter text into the shared builder, then splits it. The local result
        /// here is the ServiceQuery, not the builder.
        /// </summary>
        public ServiceQuery Process(SelectClause select)
        {
            var result = new ServiceQuery();

            this.result.Clear();

            if (select.Where.Criteria != null)
            {
                this.result.Append(ProcessFilter(select.Where.Criteria));
            }

            // Splitting on the joining word outside quoted values keeps the conditions but not the
            // word, e.g. "A;=1 and B;>2" gives ["A;=1", "B;>2"], and the flat list drops grouping
            // parentheses. OR and NOT never get here, as the converter refuses them. With no
            // criteria the list holds one empty string.
            result.Filters = Regex.Split(this.result.ToString(), " and (?=(?:[^']*'[^']*')*[^']*$)")
                .Select(filter => filter.Trim('(', ')')).ToList();

            return result;
        }

        protected virtual string ProcessFilter(Criteria criteria)
        {
            return BuildCriteria(criteria);
        }
        /// <summary>
        /// Strips brackets from the column name and formats the value. For example, "[No]" with
        /// Equal and the string "10" gives "No;='10'", and with the integer 10 gives "No;=10".
        /// </summary>
        protected virtual string ProcessSimpleCriteria(SimpleCriteria criteria)
        {
            var @operator = OperationConverter.ConvertSimpleOperation(criteria.Operator);
            var rightClause = GetValue(criteria.RightClause, criteria.Operator);
            return string.Format(@operator, SQLQueryProcessor.TrimBrackets(criteria.LeftClause), rightClause);
        }

        protected virtual string ProcessComplexCriteria(ComplexCriteria criteria)
        {
            // The converter runs before the null checks, so OR or NOT fail even when only one side
            // is present.
            var @operator = operationConverter.ConvertComplexOperation(criteria.Operator);
            // With one side missing, only the other side is built and passed to the format.
            if (criteria.LeftCriteria == null)
            {
                return string.Format(@operator, BuildCriteria(criteria.RightCriteria));
            }

            if (criteria.RightCriteria == null)
            {
                return string.Format(@operator, BuildCriteria(criteria.LeftCriteria));
            }

            return string.Format(@operator, BuildCriteria(criteria.LeftCriteria), BuildCriteria(criteria.RightCriteria));
        }

        /// <summary>
        /// Dispatches on the node type and wraps the text in parentheses when the node had braces.
        /// A node of any other type gives an empty condition.
        /// </summary>
        protected string BuildCriteria(Criteria criteria)
        {
            StringBuilder queryFilter = new StringBuilder();
            string condition = string.Empty;
            if (criteria is SimpleCriteria simpleCriteria)
            {
                condition = ProcessSimpleCriteria(simpleCriteria);
            }

            if (criteria is ComplexCriteria innerCriteria)
            {
                condition = ProcessComplexCriteria(innerCriteria);
            }

            if (criteria.HasBraces)
            {
                queryFilter.AppendFormat("({0})", condition);
            }
            else
            {
                queryFilter.Append(condition);
            }

            return queryFilter.ToString();
        }

        /// <summary>
        /// Strings get single quotes unless they already start with one. Dates become quoted year,
        /// month and day digits with no separators. Any other value uses its ToString, so the
        /// integer 42 gives 42.
        /// </summary>
        protected string GetValue(object value, CriteriaOperator @operator)
        {
            switch (value)
            {
                case string _:
                    {
                        return SQLQueryProcessor.EnsureQuotes(value);
                    }

                case System.DateTime dateValue:
                    {
                        // The "yyyyMMdd" format drops the time of day, so all times on one date
                        // give the same value.
                        return "'" + dateValue.ToString("yyyyMMdd") + "'";
                    }

                // Floating and decimal values keep all their digits, with no group separators and
                // a point on any culture, e.g. 1234.56 gives "1234.56".
                case double _:
                case decimal _:
                case float _:
                    {
                        return System.Convert.ToDecimal(value).ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }

                default:
                    {
                        return value.ToString();
                    }
            }
        }
    }
}
