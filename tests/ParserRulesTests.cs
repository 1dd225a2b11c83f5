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
            Assert.Equal(1234, IntegerParser.ParseInt("1 2a3,4"));
        }
    }
}
