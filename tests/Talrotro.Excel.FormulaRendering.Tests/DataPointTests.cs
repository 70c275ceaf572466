/*
 * Checks the data-point renderer and its table data on a two-security, two-field report: the
 * formula in each cell, the transposed and unlabelled forms, refusal of empty input, and the
 * inline, tail-table and header override styles. Every reference comes from Sheet, so it is
 * anchored at A1. Tables are indexed column first, then row.
 */
using System;
using System.Collections.Generic;
using Talrotro.Util.Report;
using Xunit;

namespace Talrotro.Excel.FormulaRendering.Tests
{
    public class DataPointTests
    {
        private static IReportData Table(bool labels, bool fill, bool transpose)
        {
            // The one labels flag goes to both label arguments, so a table has either a header row
            // and a security column or neither.
            var renderer = new DataPointFormulaRenderer(labels, labels, fill, "N/A", transpose,
                new FormulaSyntaxBuilderAdapter("bdp"), new ExcelFormulaStringBuilder());
            IReportLayout layout = renderer.BuildReport(Sheet.Securities, Sheet.Fields, new Sheet());
            Assert.Equal(1, layout.Count);
            return layout.Values(0);
        }

        private static IReportData WithOverrides(IOverrideStyle style, bool fieldLabel)
        {
            // With fieldLabel false, formulas start on row 0 and name their field as a literal.
            return new DataPointTableReportData(Sheet.Securities, Sheet.Fields, true, fieldLabel, false, null, style,
                false, new FormulaSyntaxBuilderAdapter("bdp"), new ExcelFormulaStringBuilder(), new Sheet());
        }

        private static Overrides TwoOverrides()
        {
            return new Overrides("EQY_FUND_CRNCY", "USD", "BEST_FPERIOD_OVERRIDE", "$C$9");
        }

        [Fact]
        public void DataPointTableHasOneFormulaPerSecurityAndField()
        {
            var cells = Sheet.Lay(new DataPointFormulaRenderer(true, true, true, "N/A", false,
                new FormulaSyntaxBuilderAdapter("bdp"), new ExcelFormulaStringBuilder())
                .BuildReport(Sheet.Securities, Sheet.Fields, new Sheet()));

            // Each formula fixes the security column ($A2) and the field row (B$1), and the fill
            // flag adds "Fill=N/A".
            Assert.Equal(new Dictionary<string, object>
            {
                { "B1", "PX_LAST" }, { "C1", "VOLUME" },
                { "A2", "IBM US Equity" }, { "B2", "=bdp($A2,B$1,\"Fill=N/A\")" }, { "C2", "=bdp($A2,C$1,\"Fill=N/A\")" },
                { "A3", "MSFT US Equity" }, { "B3", "=bdp($A3,B$1,\"Fill=N/A\")" }, { "C3", "=bdp($A3,C$1,\"Fill=N/A\")" },
            }, cells);
        }

        [Fact]
        public void TransposedOrUnlabelledTablesSwapAxesOrWriteLiterals()
        {
            IReportData transposed = Table(true, false, true);
            // Transposed, securities run across row 0 and fields down column 0, so a formula takes
            // its security from B$1 and its field from $A2.
            Assert.Equal("IBM US Equity", transposed[1, 0]);
            Assert.Equal("VOLUME", transposed[0, 2]);
            Assert.Equal("=bdp(B$1,$A2)", transposed[1, 1]);
            Assert.Equal("=bdp(C$1,$A3)", transposed[2, 2]);

            IReportData plain = Table(false, false, false);
            // Without labels there are no header cells, so the table is just the 2 by 2 formulas,
            // each naming its security and field as quoted literals.
            Assert.Equal(2, plain.Columns);
            Assert.Equal(2, plain.Rows);
            Assert.Equal("=bdp(\"MSFT US Equity\",\"VOLUME\")", plain[1, 1]);
        }

        [Fact]
        public void EmptySecurityOrFieldListIsRefused()
        {
            var renderer = new DataPointFormulaRenderer(true, true, false, null, false,
                new FormulaSyntaxBuilderAdapter("bdp"), new ExcelFormulaStringBuilder());
            Assert.Throws<ArgumentException>(() => renderer.BuildReport(new string[0], Sheet.Fields, new Sheet()));
            Assert.Throws<ArgumentException>(() => renderer.BuildReport(Sheet.Securities, new Field[0], new Sheet()));
        }

        [Fact]
        public void InlineOverridesAreKeyValueLiteralsOrCellConcatenations()
        {
            // ParseCell decides each value: "USD" is not an address, so its pair stays one
            // literal, while "$C$9" is, so the quoted key is joined to the cell with &.
            var keyValues = new KeyValueBuilderExcel("{0}={1}", "&", Sheet.ParseCell);
            Overrides overrides = TwoOverrides();
            IReportData table = WithOverrides(new OverrideStyleInline(keyValues, reactive => overrides), true);

            // Inline overrides go into the formula only, so the table keeps one security column
            // plus one per field.
            Assert.Equal(3, table.Columns);
            Assert.Equal("=bdp($A2,B$1,\"EQY_FUND_CRNCY=USD\",\"BEST_FPERIOD_OVERRIDE=\"&$C$9)", table[1, 1]);
        }

        [Fact]
        public void TailTableOverridesAreColumnsReferencedAsRanges()
        {
            var keyValues = new KeyValueBuilderExcel("{0}={1}", "&", Sheet.ParseCell);
            IReportData table = WithOverrides(new OverrideStyleTailTable(keyValues, TwoOverrides()), true);

            // One column per override follows the field columns. Its name sits on row 0, a literal
            // value is written as text and a cell value as a formula pointing at that cell, and
            // each data formula takes the name and value ranges.
            Assert.Equal(5, table.Columns);
            Assert.Equal("EQY_FUND_CRNCY", table[3, 0]);
            Assert.Equal("BEST_FPERIOD_OVERRIDE", table[4, 0]);
            Assert.Equal("USD", table[3, 2]);
            Assert.Equal("=$C$9", table[4, 1]);
            Assert.Equal("=bdp($A2,B$1,$D$1:$E$1,$D2:$E2)", table[1, 1]);

            // Without a header row the overridden names go in as one literal.
            table = WithOverrides(new OverrideStyleTailTable(keyValues, TwoOverrides()), false);
            Assert.Equal("=bdp($A1,\"VOLUME\",\"EQY_FUND_CRNCY,BEST_FPERIOD_OVERRIDE\",$D1:$E1)", table[2, 0]);
        }

        [Fact]
        public void OverrideHeaderListsMnemonicsAndLabels()
        {
            var header = new ReportDataOverrideHeader(new KeyValueBuilderExcel("{0}={1}", "&", Sheet.ParseCell), TwoOverrides());

            // Column 0 holds mnemonics and column 1 values, so column 2 is out of range.
            Assert.Equal(2, header.Columns);
            Assert.Equal(2, header.Rows);
            Assert.Equal("EQY_FUND_CRNCY", header[0, 0]);
            Assert.Equal("USD", header[1, 0]);
            Assert.Equal("=$C$9", header[1, 1]);
            Assert.Throws<ArgumentOutOfRangeException>(() => header[2, 0]);
        }
    }
}
