using MELMETIX.ADONET.Core.Parsers;
using Xunit;

namespace MELMETIX.Tests
{
    public class ParserRulesTests
    {
        [Fact]
        public void IntegerParserKeepsDigitsAndLeadingMinus()
        {
            Assert.Equal(12345L, IntegerParser.ParseLong("12345"));
            Assert.Equal(-42, IntegerParser.ParseInt("-42"));
            // Characters other than digits are dropped rather than rejected, so "1 2a3,4" reads as
            // 1234.
            Assert.Equal(1234, IntegerParser.ParseInt("1 2a3,4"));
        }

        [Fact]
        public void FloatPointNumberHelperReadsRegionalNumbers()
        {
            double value;
            Assert.True(FloatPointNumberHelper.TryParseDouble("1.234,5", ",", ".", out value));
            Assert.Equal(1234.5, value);
            // With "," as the decimal mark, the dot is taken as grouping, so "1.234" is 1234. With
            // "." it is 1.234.
            Assert.True(FloatPointNumberHelper.TryParseDouble("1.234", ",", null, out value));
            Assert.Equal(1234, value);
            Assert.True(FloatPointNumberHelper.TryParseDouble("1.234", ".", null, out value));
            Assert.Equal(1.234, value);
            // With no marks given, the last mark here acts as the decimal one.
            Assert.True(FloatPointNumberHelper.TryParseDouble("1.234,56", null, null, out value));
            Assert.Equal(1234.56, value);
            Assert.True(FloatPointNumberHelper.TryParseDouble("-1.5e+03", ".", null, out value));
            Assert.Equal(-1500, value);
            // A decimal mark that repeats makes the parse fail.
            Assert.False(FloatPointNumberHelper.TryParseDouble("1,2,3", ",", null, out value));
        }
    }
}
