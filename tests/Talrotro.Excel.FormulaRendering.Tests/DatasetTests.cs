/*
 * Drives the bds renderer over two securities, two fields and one override, with a size adapter
 * that reports every formula as 3 columns by 5 rows. The tests check where each security-field
 * block lands and what its formula refers to. A block stacks security, field and override labels
 * above its formula, and Formula reads column 0 of the block's last row.
 */
using System.Collections.Generic;
using Talrotro.Util;
using Talrotro.Util.Report;
using Xunit;

namespace Talrotro.Excel.FormulaRendering.Tests
{
    public class DatasetTests
    {
        private static IReportLayout Report(bool transpose, IOverrideStyle style)
        {
            // Offset(3, 5) is columns then rows, so every formula is 3 wide and 5 tall.
            var renderer = new DatasetFormulaRenderer(true, true, false, null, transpose,
                new Overrides("EQY_FUND_CRNCY", "USD"), new DatasetFormulaSizeAdapter(new Offset(3, 5)),
                new BdsFormulaBuilder(new DatasetRequest { Aggregate = true }), new ExcelFormulaStringBuilder(), style);
            return renderer.BuildReport(Sheet.Securities, Sheet.Fields, new Sheet());
        }

        private static object Formula(IReportData table)
        {
            return table[0, table.Rows - 1];
        }

        [Fact]
        public void DatasetPairsArePlacedByTheirSize()
        {
            var cells = Sheet.Lay(Report(false, null));

            Assert.Equal(16, cells.Count);
            Assert.Equal("IBM US Equity", cells["A1"]);
            Assert.Equal("PX_LAST", cells["A2"]);
            Assert.Equal("EQY_FUND_CRNCY=USD", cells["A3"]);
            Assert.Equal("=bds($A$1,$A$2,$A$3,\"Aggr=Y\")", cells["A4"]);
            Assert.Equal("=bds($E$1,$E$2,$E$3,\"Aggr=Y\")", cells["E4"]);
            Assert.Equal("MSFT US Equity", cells["M1"]);
            Assert.Equal("=bds($M$1,$M$2,$M$3,\"Aggr=Y\")", cells["M4"]);
        }

        [Fact]
        public void TransposedPairsSkipTheirLabelRows()
        {
            IReportLayout layout = Report(true, null);

            // Each block is its three label rows, the formula's five rows and one spare.
            Assert.Equal(new[] { 0, 9, 18, 27 }, new[] { layout.TopLeft(0).row, layout.TopLeft(1).row, layout.TopLeft(2).row, layout.TopLeft(3).row });
            Assert.Equal(0, layout.TopLeft(3).col);
            // Block 1 starts on row 9, so its labels are A10 to A12.
            Assert.Equal("=bds($A$10,$A$11,$A$12,\"Aggr=Y\")", Formula(layout.Values(1)));
        }

        [Fact]
        public void HeaderStylesAddTheirReferences()
        {
            IReportLayout header = Report(false, new OverrideStyleHeader(new[] { "$H$1:$H$2" }));
            Assert.Equal(new[] { 0, 5, 9 }, new[] { header.TopLeft(0).col, header.TopLeft(1).col, header.TopLeft(2).col });
            Assert.Equal("=bds($A$1,$A$2,$H$1:$H$2,\"Aggr=Y\")", Formula(header.Values(0)));

            // The offset style moves its references to each block.
            IReportLayout offset = Report(false, new OverrideStyleOffsetHeader(new[] { "B2", "$C$3" }));
            Assert.Equal("=bds($A$1,$A$2,B2,$C$3,\"Aggr=Y\")", Formula(offset.Values(0)));
            Assert.Equal("=bds($E$1,$E$2,F2,$G$3,\"Aggr=Y\")", Formula(offset.Values(1)));
        }

        [Fact]
        public void UnsetAggregateAndErrorFillChangeTheArguments()
        {
            var renderer = new DatasetFormulaRenderer(false, false, true, "N/A", false, null,
                new DatasetFormulaSizeAdapter(new Offset(1, 1)), new BdsFormulaBuilder(new DatasetRequest()),
                new ExcelFormulaStringBuilder());
            // Block 3 is MSFT US Equity with VOLUME. With no labels, no overrides and a 1 by 1
            // size it is one row, and with Aggregate unset only the fill argument follows.
            IReportData table = renderer.BuildReport(Sheet.Securities, Sheet.Fields, new Sheet()).Values(3);

            Assert.Equal(1, table.Rows);
            Assert.Equal("=bds(\"MSFT US Equity\",\"VOLUME\",\"Fill=N/A\")", Formula(table));
        }
    }
}
