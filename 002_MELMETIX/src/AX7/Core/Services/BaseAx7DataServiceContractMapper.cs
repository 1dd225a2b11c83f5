/*
 * Translates the parsed SQL SELECT model into the request contracts of the GARDATIA data manager
 * SOAP service. A subclass implements GetSelectClause and composes it from the protected Add
 * helpers. Each helper creates and fills one part of the same GARDATIADataManagerSelectClauseDP:
 * fields, from, where, order, limit or the valid-time-state options. WHERE conditions are
 * flattened into one list of simple criteria. Date filter values are clamped to 1900-01-01 through
 * 2154-12-31 and sent as text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using MELMETIX.ADONET.Core.Extensions;
using MELMETIX.ADONET.Core.Models.SqlParser;
using MELMETIX.ADONET.Core.Models.SqlParser.Criterias;
using MELMETIX.ADONET.Core.Models.SqlParser.OrderTerms;
using MELMETIX.AX7.GARDATIADataManagerService;

namespace MELMETIX.AX7.Core.Services
{
    [SuppressMessage("ReSharper", "UseObjectOrCollectionInitializer")]
    internal abstract class BaseAx7DataServiceContractMapper
    {
        /// <summary>
        /// Clamping bounds shared by both ValidateDateTimeInValidRange overloads; both are at
        /// midnight, so the upper bound is the start of 2154-12-31, not its end.
        /// </summary>
        private readonly DateTime _minAxDateTime = new DateTime(1900, 1, 1);
        private readonly DateTime _maxAxDateTime = new DateTime(2154, 12, 31);

        public abstract GARDATIADataManagerSelectClauseDP GetSelectClause(SelectClause selectClause, AX7Settings settings);

        /// <summary>
        /// Copies the seven valid-time-state settings onto the mapped clause unchanged and returns
        /// the same instance, so it can be used inline.
        /// </summary>
        protected GARDATIADataManagerSelectClauseDP AddValidTimeStateQueryTypeParams(SelectClause selectClause,
            GARDATIADataManagerSelectClauseDP mappedSelectClause, AX7Settings settings)
        {
            mappedSelectClause.ValidTimeStateQueryType = settings.ValidTimeStateQueryType;
            mappedSelectClause.ValidTimeStateAsOfDate = settings.ValidTimeStateAsOfDate;
            mappedSelectClause.ValidTimeStateAsOfDateTime = settings.ValidTimeStateAsOfDateTime;
            mappedSelectClause.ValidTimeStateDateRangeFrom = settings.ValidTimeStateDateRangeFrom;
            mappedSelectClause.ValidTimeStateDateTimeRangeFrom = settings.ValidTimeStateDateTimeRangeFrom;
            mappedSelectClause.ValidTimeStateDateRangeTo = settings.ValidTimeStateDateRangeTo;
            mappedSelectClause.ValidTimeStateDateTimeRangeTo = settings.ValidTimeStateDateTimeRangeTo;
            return mappedSelectClause;
        }

        /// <summary>
        /// Requires selectClause.Limit to be non-null; limit and offset are copied as they are,
        /// with no range checks.
        /// </summary>
        protected void AddLimitClause(SelectClause selectClause, GARDATIADataManagerSelectClauseDP tdSelectClause)
        {
            tdSelectClause.Limit = new GARDATIADataManagerLimitDP();
            tdSelectClause.Limit.Limit = selectClause.Limit.Limit;
            tdSelectClause.Limit.Offset = selectClause.Limit.Offset;
        }


        /// <summary>
        /// Requires selectClause.Order to be non-null. An Order object is always attached, but with
        /// no terms its inner Order stays unset.
        /// </summary>
        protected virtual void AddSortClause(SelectClause selectClause, GARDATIADataManagerSelectClauseDP tdSelectClause)
        {
            tdSelectClause.Order = new GARDATIADataManagerOrderDP();
            if (selectClause.Order.OrderTerms.IsNullOrEmpty())
                return;

            tdSelectClause.Order.Order = new GARDATIADataManagerOrderTermsDP();
            // Terms keep their query order index for index, and the sort direction goes over as
            // the enum member's name.
            tdSelectClause.Order.Order.OrderTerm = new GARDATIADataManagerOrderTermDP[selectClause.Order.OrderTerms.Count];

            for (int i = 0; i < selectClause.Order.OrderTerms.Count; i++)
            {
                OrderTerm q = selectClause.Order.OrderTerms[i];
                tdSelectClause.Order.Order.OrderTerm[i] = new GARDATIADataManagerOrderTermDP
                {
                    TermName = q.TermName,
                    OrderType = q.OrderType.ToString()
                };
            }
        }

        /// <summary>
        /// Requires selectClause.Where to be non-null; a null Criteria yields an empty criteria
        /// array.
        /// </summary>
        protected virtual void AddWhereClause(SelectClause selectClause, GARDATIADataManagerSelectClauseDP tdSelectClause)
        {
            tdSelectClause.Where = new GARDATIADataManagerWhereDP();
            List<SimpleCriteria> simpleCriterias = new List<SimpleCriteria>();
            TryFindCriteria(selectClause.Where.Criteria, simpleCriterias);

            tdSelectClause.Where.Criteria = new GARDATIADataManagerCriteriaDP[simpleCriterias.Count];
            for (int i = 0; i < simpleCriterias.Count; i++)
            {
                SimpleCriteria q = simpleCriterias[i];
                // DateTime values are always sent date-only after clamping, so 2020-03-05 14:30
                // becomes "2020-03-05" and its time is dropped.
                if (q.RightClause is DateTime)
                {
                    var rightClauseStr = ValidateDateTimeInValidRange((DateTime)q.RightClause, "yyyy-MM-dd");
                    // Operator is sent as the enum member's name, for example
                    // CriteriaOperator.Equal becomes "Equal".
                    tdSelectClause.Where.Criteria[i] = new GARDATIADataManagerCriteriaDP
                    {
                        LeftClause = RemoveBrackets(q.LeftClause),
                        Operator = q.Operator.ToString(),
                        RightClause = rightClauseStr,
                        Braces = false
                    };
                }
                else
                {
                    // Other values go through the text check, which clamps only strings in one of
                    // two exact date formats. Numbers and other text pass through unchanged, and
                    // null is sent as a null RightClause.
                    object itemToFill = q.RightClause;
                    itemToFill = ValidateDateTimeInValidRange(itemToFill);

                    tdSelectClause.Where.Criteria[i] = new GARDATIADataManagerCriteriaDP
                    {
                        LeftClause = RemoveBrackets(q.LeftClause),
                        Operator = q.Operator.ToString(),
                        RightClause = itemToFill != null ? itemToFill.ToString() : null,
                        Braces = false
                    };
                }
            }
        }

        /// <summary>
        /// Recognizes only the exact invariant-culture forms "yyyy-MM-ddTHH:mm:ss" and
        /// "yyyy-MM-dd", and reformats in the matched form. For example "1850-06-01" becomes
        /// "1900-01-01", while "01/06/1850" is returned untouched as the original object.
        /// </summary>
        private object ValidateDateTimeInValidRange(object dateTimeValueString)
        {
            if (dateTimeValueString == null) return null;

            if (string.IsNullOrEmpty(dateTimeValueString.ToString()) ||
                string.IsNullOrWhiteSpace(dateTimeValueString.ToString()))
                return dateTimeValueString;

            if (DateTime.TryParseExact(dateTimeValueString.ToString(), "yyyy-MM-ddTHH:mm:ss",
                CultureInfo.InvariantCulture, DateTimeStyles.None, out var dateTimeValue))
                return ValidateDateTimeInValidRange(dateTimeValue, "yyyy-MM-ddTHH:mm:ss",
                    dateTimeValueString.ToString());

            if (DateTime.TryParseExact(dateTimeValueString.ToString(), "yyyy-MM-dd",
                CultureInfo.InvariantCulture, DateTimeStyles.None, out var dateTimeValue2))
                return ValidateDateTimeInValidRange(dateTimeValue2, "yyyy-MM-dd", dateTimeValueString.ToString());

            return dateTimeValueString;
        }

        /// <summary>
        /// Logs each adjustment to the console with the original text, clamps to the nearest bound
        /// and formats with the given pattern. In-range values come back unchanged;
        /// "2154-12-31T10:00:00" is above the midnight bound and becomes "2154-12-31T00:00:00".
        /// </summary>
        private string ValidateDateTimeInValidRange(DateTime dateTimeValue, string dateTimeFormat,
            string originalValue = null)
        {
            if (dateTimeValue < _minAxDateTime)
            {
                Console.WriteLine(
                    $"Filter value: '{originalValue ?? dateTimeValue.ToString(dateTimeFormat)}' is below the valid date ranges of Dynamics AX (1900-01-01; 2154-12-31) and is adjusted to the minimum valid date value:'{_minAxDateTime.ToString(dateTimeFormat)}'");
                dateTimeValue = _minAxDateTime;
            }

            if (dateTimeValue > _maxAxDateTime)
            {
                Console.WriteLine(
                    $"Filter value: '{originalValue ?? dateTimeValue.ToString(dateTimeFormat)}' is above the valid date ranges of Dynamics AX (1900-01-01; 2154-12-31) and is adjusted to the maximum valid date value:'{_maxAxDateTime.ToString(dateTimeFormat)}'");
                dateTimeValue = _maxAxDateTime;
            }

            return dateTimeValue.ToString(dateTimeFormat);
        }

        /// <summary>
        /// Strips at most one leading "[" and one trailing "]", each independently: "[Name]" gives
        /// "Name", "[Name" gives "Name", "[[A]]" gives "[A]". Null, empty or whitespace input is
        /// returned unchanged.
        /// </summary>
        private string RemoveBrackets(string value)
        {
            if (string.IsNullOrEmpty(value) || string.IsNullOrWhiteSpace(value)) return value;

            if (value.StartsWith("[")) value = value.Substring(1);
            if (value.EndsWith("]")) value = value.Substring(0, value.Length - 1);

            return value;
        }

        /// <summary>
        /// Walks only through AND nodes, and refuses OR and NOT ones; order is left before right,
        /// which fixes the order of criteria in the request.
        /// </summary>
        protected void TryFindCriteria(Criteria criteria, List<SimpleCriteria> listOfSimpleCriterias)
        {
            // A null criteria matches neither pattern and adds nothing.
            if (criteria is SimpleCriteria simpleCriteria) listOfSimpleCriterias.Add(simpleCriteria);

            if (criteria is ComplexCriteria complexCriteria && complexCriteria.Operator == ComplexCriteriaOperator.And)
            {
                TryFindCriteria(complexCriteria.LeftCriteria, listOfSimpleCriterias);
                TryFindCriteria(complexCriteria.RightCriteria, listOfSimpleCriterias);
            }
            // The service applies every criteria of its list, so it can only AND conditions.
            else if (criteria is ComplexCriteria otherCriteria)
            {
                throw new NotSupportedException("The service joins its criteria with AND only; " + otherCriteria.Operator.ToString().ToUpper() + " is not supported.");
            }
        }

        /// <summary>
        /// A null field list or SELECT * becomes a single field named "*". Otherwise one field is
        /// sent per selected column, in query order, carrying only its Name.
        /// </summary>
        protected virtual void AddFieldsClause(SelectClause selectClause, GARDATIADataManagerSelectClauseDP tdSelectClause)
        {
            tdSelectClause.Fields = new GARDATIADataManagerFieldsDP();

            if (selectClause.Fields == null || selectClause.Fields.IsSelectAll)
            {
                tdSelectClause.Fields.Field = new[] {new GARDATIADataManagerFieldDP {Name = "*"}};
                return;
            }

            tdSelectClause.Fields.Field = new GARDATIADataManagerFieldDP[selectClause.Fields.Count];
            for (int i = 0; i < selectClause.Fields.Count; i++)
            {
                var q = selectClause.Fields[i];
                tdSelectClause.Fields.Field[i] = new GARDATIADataManagerFieldDP {Name = q.Name};
            }
        }

        /// <summary>
        /// Sends one table entry per FROM table, in order, with its name and database name;
        /// requires selectClause.From to be non-null.
        /// </summary>
        protected void AddFromClause(SelectClause selectClause, GARDATIADataManagerSelectClauseDP tdSelectClause)
        {
            tdSelectClause.From = new GARDATIADataManagerFromDP
            {
                From = new GARDATIADataManagerTablesDP {Table = new GARDATIADataManagerTableDP[selectClause.From.Tables.Count]}
            };
            for (int i = 0; i < selectClause.From.Tables.Count; i++)
            {
                var q = selectClause.From.Tables[i];
                tdSelectClause.From.From.Table[i] = new GARDATIADataManagerTableDP
                {
                    TableName = q.TableName,
                    DatabaseName = q.DatabaseName
                };
            }
        }
    }
}
