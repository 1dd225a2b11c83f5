/*
 * Recursive-descent parser that turns one SELECT statement into a SelectClause. Parse makes a
 * fresh instance per statement, and every reader shares one cursor, _position, over _sql. Each
 * reader first skips white space and then moves the cursor past what it consumed. ParseSelect
 * reads the clauses in a fixed order; the condition readers call each other by precedence (OR,
 * then AND, then a single condition). The first mismatch throws, with the cursor position in the
 * message.
 */
using System;
using System.Globalization;
using System.Text;
using MELMETIX.ADONET.Core.Exceptions;
using MELMETIX.ADONET.Core.Models.SqlParser;
using MELMETIX.ADONET.Core.Models.SqlParser.Criterias;
using MELMETIX.ADONET.Core.Models.SqlParser.Fields;
using MELMETIX.ADONET.Core.Models.SqlParser.OrderTerms;
using MELMETIX.ADONET.Core.Models.SqlParser.Tables;

namespace MELMETIX.ADONET.Core.Parsers
{
    /// <summary>
    /// Parses SELECT statements:
    /// SELECT * | name[,name...] FROM [database.]table [WHERE condition]
    /// [ORDER BY name [ASC|DESC][,name [ASC|DESC]...]] [LIMIT n [OFFSET m]].
    /// A condition is name op value, NOT condition, or a condition in parentheses (HasBraces),
    /// joined by AND and OR; AND binds tighter and each nests to the left. A term without a
    /// direction is Ascending. Keywords may be in any case. A name is a word (letters, digits, '_')
    /// or any text in brackets, which are dropped. op is =, &lt;&gt;, &lt;, &gt;, &lt;=, &gt;= or
    /// LIKE. A value is a quoted string ('' stands for one quote) or a bare word up to the next
    /// white space or ')'; both stay text. Anything else throws SqlParseException.
    /// </summary>
    public class SqlSelectParser
    {
        /// <summary>
        /// Never null, because Parse passes an empty string instead, so every bound check against
        /// _sql.Length is sound.
        /// </summary>
        private readonly string _sql;
        /// <summary>
        /// Index of the next unread character; a failed Try call has moved it only past skipped
        /// white space.
        /// </summary>
        private int _position;

        private SqlSelectParser(string sql)
        {
            _sql = sql;
        }

        public static SelectClause Parse(string sql)
        {
            // A null or empty statement fails at once in ExpectKeyword("SELECT") at position 0.
            return new SqlSelectParser(sql ?? string.Empty).ParseSelect();
        }

        private SelectClause ParseSelect()
        {
            var select = new SelectClause();

            ExpectKeyword("SELECT");
            // '*' is checked first because it is not a word character, and ReadName would throw on
            // it.
            if (TryChar('*'))
            {
                select.Fields.IsSelectAll = true;
            }
            else
            {
                do
                {
                    // A trailing comma, as in "SELECT a, FROM t", makes the next ReadName throw "a
                    // name".
                    select.Fields.Add(new Field {Name = ReadName(), Type = FieldType.Column});
                } while (TryChar(','));
            }

            ExpectKeyword("FROM");
            var table = new TableRef {TableName = ReadName()};
            // A dot after the first name turns it into the database: "db.orders" gives
            // DatabaseName "db" and TableName "orders".
            if (TryChar('.'))
            {
                table.DatabaseName = table.TableName;
                table.TableName = ReadName();
            }
            select.From.Tables.Add(table);

            if (TryKeyword("WHERE"))
                select.Where.Criteria = ReadOrCondition();

            if (TryKeyword("ORDER"))
            {
                ExpectKeyword("BY");
                do
                {
                    // ASC is consumed only so that it is not left over for the end-of-statement
                    // check.
                    var term = new OrderTerm {TermName = ReadName(), OrderType = OrderType.Ascending};
                    if (TryKeyword("DESC"))
                        term.OrderType = OrderType.Descending;
                    else
                        TryKeyword("ASC");
                    select.Order.OrderTerms.Add(term);
                } while (TryChar(','));
            }

            if (TryKeyword("LIMIT"))
            {
                // LIMIT takes only unsigned digits, and OFFSET is read only after a LIMIT.
                select.Limit.Limit = ReadNumber();
                if (TryKeyword("OFFSET"))
                    select.Limit.Offset = ReadNumber();
            }

            // Leftover text fails here, e.g. "SELECT * FROM t GROUP BY x" stops at "GROUP";
            // trailing white space alone is accepted.
            SkipWhiteSpace();
            if (_position < _sql.Length)
                throw Error("the end of the statement");
            return select;
        }

        private Criteria ReadOrCondition()
        {
            // OR is the outer level, so AND groups first: "a=1 OR b=2 AND c=3" gives Or(a=1,
            // And(b=2, c=3)).
            return ReadJoined("OR", ComplexCriteriaOperator.Or, ReadAndCondition);
        }

        private Criteria ReadAndCondition()
        {
            return ReadJoined("AND", ComplexCriteriaOperator.And, ReadCondition);
        }

        /// <summary>
        /// Conditions read by readPart, joined by the keyword, nested to the left.
        /// </summary>
        private Criteria ReadJoined(string keyword, ComplexCriteriaOperator @operator, Func<Criteria> readPart)
        {
            // Each further keyword wraps the tree so far as the left side: "a=1 AND b=2 AND c=3"
            // gives And(And(a=1, b=2), c=3).
            var criteria = readPart();
            while (TryKeyword(keyword))
            {
                criteria = new ComplexCriteria
                {
                    LeftCriteria = criteria,
                    Operator = @operator,
                    RightCriteria = readPart()
                };
            }
            return criteria;
        }

        private Criteria ReadCondition()
        {
            // NOT takes one condition only, leaving LeftCriteria unset: "NOT a=1 AND b=2" gives
            // And(Not(a=1), b=2).
            if (TryKeyword("NOT"))
                return new ComplexCriteria {Operator = ComplexCriteriaOperator.Not, RightCriteria = ReadCondition()};
            // Inside parentheses parsing restarts at the OR level, so any condition can be
            // grouped.
            if (TryChar('('))
            {
                var criteria = ReadOrCondition();
                if (!TryChar(')'))
                    throw Error("a closing parenthesis");
                // The flag goes on whatever node came back, which may be a SimpleCriteria.
                criteria.HasBraces = true;
                return criteria;
            }
            return new SimpleCriteria {LeftClause = ReadName(), Operator = ReadOperator(), RightClause = ReadValue()};
        }

        private CriteriaOperator ReadOperator()
        {
            // Two-character operators come before their one-character prefixes; otherwise "a<=5"
            // would read "<" and then take "=5" as the value.
            if (TryText("<=")) return CriteriaOperator.LessThanOrEqual;
            if (TryText(">=")) return CriteriaOperator.GreaterThanOrEqual;
            if (TryText("<>")) return CriteriaOperator.NotEqual;
            if (TryText("=")) return CriteriaOperator.Equal;
            if (TryText("<")) return CriteriaOperator.LessThan;
            if (TryText(">")) return CriteriaOperator.GreaterThan;
            // Because TryKeyword needs a word boundary, "a LIKEx" is not read as LIKE.
            if (TryKeyword("LIKE")) return CriteriaOperator.Like;
            throw Error("a comparison operator");
        }

        private string ReadValue()
        {
            SkipWhiteSpace();
            if (_position < _sql.Length && _sql[_position] == '\'')
            {
                var value = new StringBuilder();
                // The loop starts past the opening quote.
                for (_position++; _position < _sql.Length; _position++)
                {
                    if (_sql[_position] == '\'')
                    {
                        if (_position + 1 < _sql.Length && _sql[_position + 1] == '\'')
                        {
                            _position++;
                        }
                        else
                        {
                            // Steps past the closing quote so the next reader starts after it.
                            _position++;
                            return value.ToString();
                        }
                    }
                    value.Append(_sql[_position]);
                }
                // The input ended before a closing quote.
                throw Error("a closing quote");
            }

            var start = _position;
            // Commas and other punctuation stay part of a bare value; only white space or ')' ends
            // it, so in "(a=1)" the value is "1".
            while (_position < _sql.Length && !char.IsWhiteSpace(_sql[_position]) && _sql[_position] != ')')
                _position++;
            // Nothing to read, e.g. the input ends or ')' follows the operator directly.
            if (_position == start)
                throw Error("a value");
            return _sql.Substring(start, _position - start);
        }

        private string ReadName()
        {
            SkipWhiteSpace();
            if (_position < _sql.Length && _sql[_position] == '[')
            {
                // The first ']' closes the name, so brackets can hold spaces or keywords ("[Order
                // Date]") but never ']'.
                var end = _sql.IndexOf(']', _position + 1);
                if (end < 0)
                    throw Error("a closing bracket");
                var name = _sql.Substring(_position + 1, end - _position - 1);
                // "[]" is rejected, as an empty name would be.
                if (name.Length == 0)
                    throw Error("a name");
                _position = end + 1;
                return name;
            }

            var start = _position;
            while (_position < _sql.Length && IsWordChar(_sql[_position]))
                _position++;
            if (_position == start)
                throw Error("a name");
            return _sql.Substring(start, _position - start);
        }

        private int ReadNumber()
        {
            SkipWhiteSpace();
            var start = _position;
            // Only digits are read, so a sign or a decimal point is left for the end check.
            while (_position < _sql.Length && char.IsDigit(_sql[_position]))
                _position++;
            // An empty digit run or one too large for int, e.g. "99999999999", fails; the cursor
            // is reset so the message points at the number's start.
            if (!int.TryParse(_sql.Substring(start, _position - start), NumberStyles.None,
                CultureInfo.InvariantCulture, out var number))
            {
                _position = start;
                throw Error("a number");
            }
            return number;
        }

        private void ExpectKeyword(string keyword)
        {
            if (!TryKeyword(keyword))
                throw Error(keyword);
        }

        private bool TryKeyword(string keyword)
        {
            SkipWhiteSpace();
            // The keyword must match ignoring case and must not be followed by a word character,
            // so "ORDERS" does not match "ORDER".
            var end = _position + keyword.Length;
            if (end > _sql.Length || string.Compare(_sql, _position, keyword, 0, keyword.Length,
                    StringComparison.OrdinalIgnoreCase) != 0 || end < _sql.Length && IsWordChar(_sql[end]))
                return false;
            // The cursor moves only on a full match.
            _position = end;
            return true;
        }

        private bool TryChar(char c)
        {
            return TryText(c.ToString());
        }

        private bool TryText(string text)
        {
            SkipWhiteSpace();
            // The match is exact and case-sensitive; on a mismatch only white space has been
            // consumed.
            if (string.CompareOrdinal(_sql, _position, text, 0, text.Length) != 0)
                return false;
            _position += text.Length;
            return true;
        }

        private void SkipWhiteSpace()
        {
            while (_position < _sql.Length && char.IsWhiteSpace(_sql[_position]))
                _position++;
        }

        private static bool IsWordChar(char c)
        {
            // Any Unicode letter or digit counts, as well as '_'.
            return char.IsLetterOrDigit(c) || c == '_';
        }

        private SqlParseException Error(string expected)
        {
            // The reported position is where the failing reader stopped, after the white space it
            // skipped.
            return new SqlParseException($"Malformed SQL: expected {expected} at position {_position} of \"{_sql}\".");
        }
    }
}
