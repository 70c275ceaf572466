/*
 * Checks the low-level text pieces: how the string builder assembles a formula, how A1 addresses
 * move across column letters and print in R1C1, and how the syntax adapter orders fixed and option
 * arguments.
 */
using System;
using System.Collections.Generic;
using Talrotro.Util;
using Xunit;

namespace Talrotro.Excel.FormulaRendering.Tests
{
    public class FormulaTextTests
    {
        [Fact]
        public void StringBuilderJoinsParamsLiteralsKeysAndValues()
        {
            var builder = new ExcelFormulaStringBuilder();
            builder.StartFormula("old");
            builder.AddParam("A1");

            // Starting again drops what was written and the comma state.
            builder.StartFormula("bdh");
            builder.AddParam("$A$1");
            // AddParam writes its text unquoted, so a literal must first be quoted by MakeLiteral.
            builder.AddParam(builder.MakeLiteral("20240101"));
            builder.AddKey("Per");
            builder.AddValue("W");
            // Keys and values are each their own quoted argument, and an array's items are joined
            // by commas with no spaces.
            builder.AddValue(new object[] { 1, 2, "x" });
            builder.AddKeyValue("Per", "W");
            builder.AddKeyValue("Pts", new object[] { 3, 4 });

            Assert.Equal("=bdh($A$1,\"20240101\",\"Per\",\"W\",\"1,2,x\",\"Per=W\",\"Pts=3,4\")", builder.EndFormula());
        }

        [Fact]
        public void CellAddressesMovePastZAndKeepTheirDollarMarks()
        {
            Assert.Equal("E3", new ExcelAddress("B2", false).OffsetBy(3, 1).ToString());
            // Lower-case letters are read and printed upper-case, and one column past Z is AA.
            Assert.Equal("$AA$1", new ExcelAddress("$z$1", false).OffsetBy(1, 0).ToString());
            Assert.Equal("BA11", new ExcelAddress("AZ10", false).OffsetBy(1, 1).ToString());
            // true prints R1C1: $B$2 moved 3 columns and 1 row is row 3, column 5.
            Assert.Equal("R3C5", new ExcelAddress("$B$2", true).OffsetBy(3, 1).ToString());
            Assert.Throws<FormatException>(() => new ExcelAddress("USD", false));
        }

        [Fact]
        public void SyntaxAdapterPutsExtraFixedArgumentsAfterTheGivenTwo()
        {
            var options = new[] { new KeyValuePair<string, string>("Per", "W") };
            // The two arguments given to Build come first and the constructor's array follows,
            // making four fixed arguments; options are counted separately.
            IFormulaSyntax syntax = new FormulaSyntaxBuilderAdapter("bdh", new[] { "20240101", "20241231" }, options)
                .Build("IBM US Equity", "PX_LAST");

            Assert.Equal("bdh", syntax.Name);
            Assert.Equal(4, syntax.FixedCount);
            Assert.Equal(new[] { "IBM US Equity", "PX_LAST", "20240101", "20241231" },
                new[] { syntax.FixedArg(0), syntax.FixedArg(1), syntax.FixedArg(2), syntax.FixedArg(3) });
            Assert.Equal(options[0], syntax.OptionArg(0));
            Assert.Equal(0, new FormulaSyntaxBuilderAdapter("bdp").Build("a", "b").OptionCount);
        }
    }
}
