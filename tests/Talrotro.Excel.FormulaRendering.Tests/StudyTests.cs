/*
 * Checks the technical-analysis renderers: BTP data points laid out as a grid of securities by
 * fields, and BTH history formulas for intraday bar, intraday raw and end-of-day study requests.
 * The data-point tests render through TADataPointFormulaRenderer and wrap the first table in
 * ReportLayoutAdaptor, so that Sheet.Lay can read it by cell address. The history tests check
 * where each label lands and which labels a formula references rather than writing inline.
 */
using System;
using System.Collections.Generic;
using Talrotro.OfficeTools.DataModel;
using Talrotro.Util.Api.DataTypes;
using Talrotro.Util.Report;
using Xunit;

namespace Talrotro.Excel.FormulaRendering.Tests
{
    public class StudyTests
    {
        /// <summary>
        /// Each field is mapped to its study, with one input string per study in the same order. A
        /// comma in an input such as "9,26" becomes two separate formula arguments, "9" and "26".
        /// </summary>
        private static IReportData StudyPoints(bool transpose, string periodicity)
        {
            var studies = new Dictionary<string, string> { { "PX_LAST", "RSI" }, { "VOLUME", "MACD" } };
            var builder = new BtpFormulaBuilder(new StudyPoint { StudyType = "RSI", StudyInputFields = new string[0] });
            return new TADataPointFormulaRenderer(true, true, transpose, builder, new ExcelFormulaStringBuilder(),
                new[] { "14", "9,26" }, studies, true, periodicity).BuildReport(Sheet.Securities, Sheet.Fields, new Sheet()).Values(0);
        }

        [Fact]
        public void StudyDataPointsReferenceStudyFieldAndSecurityLabels()
        {
            // " D " renders as Per=D, so the spaces around the periodicity are trimmed.
            IReportData table = StudyPoints(false, " D ");
            // Study names fill row 1, fields fill row 2 and securities run down column A. Each
            // formula locks column A for the security and rows 1 and 2 for field and study, as in
            // $A3, B$2 and B$1.
            Assert.Equal(new Dictionary<string, object>
            {
                { "B1", "RSI" }, { "C1", "MACD" }, { "B2", "PX_LAST" }, { "C2", "VOLUME" },
                { "A3", "IBM US Equity" }, { "B3", "=BTP($A3,B$2,B$1,\"14\",\"Per=D\")" }, { "C3", "=BTP($A3,C$2,C$1,\"9\",\"26\",\"Per=D\")" },
                { "A4", "MSFT US Equity" }, { "B4", "=BTP($A4,B$2,B$1,\"14\",\"Per=D\")" }, { "C4", "=BTP($A4,C$2,C$1,\"9\",\"26\",\"Per=D\")" },
            }, Sheet.Lay(new ReportLayoutAdaptor(table)));
        }

        [Fact]
        public void TransposedStudyPointsSwapTheirReferences()
        {
            // A null periodicity leaves out the Per option.
            var cells = Sheet.Lay(new ReportLayoutAdaptor(StudyPoints(true, null)));

            Assert.Equal(new[] { "RSI", "PX_LAST", "MSFT US Equity" }, new[] { cells["A2"], cells["B2"], cells["D1"] });
            // Transposed, securities run along row 1 while studies and fields run down columns A
            // and B, so the locks move to D$1, $B3 and $A3.
            Assert.Equal("=BTP(D$1,$B3,$A3,\"9\",\"26\")", cells["D3"]);
        }

        [Fact]
        public void StudyLabelsWithoutFieldLabelsReadTheSameEachTime()
        {
            // PX_OPEN reuses RSI, so the study labels contain a duplicate.
            var studies = new Dictionary<string, string> { { "PX_LAST", "RSI" }, { "VOLUME", "MACD" }, { "PX_OPEN", "RSI" } };
            var builder = new BtpFormulaBuilder(new StudyPoint { StudyType = "RSI", StudyInputFields = new string[0] });
            IReportData table = new TADataPointFormulaRenderer(true, false, false, builder, new ExcelFormulaStringBuilder(),
                new[] { "14", "9", "14" }, studies, true, null)
                .BuildReport(Sheet.Securities, new IField[] { new Field("PX_LAST"), new Field("VOLUME"), new Field("PX_OPEN") }, new Sheet()).Values(0);
            var cells = Sheet.Lay(new ReportLayoutAdaptor(table));

            // Laying out the same table twice gives equal cells, so reading the table leaves it
            // unchanged.
            Assert.Equal(cells, Sheet.Lay(new ReportLayoutAdaptor(table)));
            Assert.Equal(new[] { "RSI", "MACD", "RSI", "IBM US Equity" }, new[] { cells["B1"], cells["C1"], cells["D1"], cells["A2"] });
            // Without field label cells, the field is written into the formula as a quoted string
            // while the study is still referenced from row 1. VOLUME takes the second input, "9".
            Assert.Equal("=BTP($A2,\"VOLUME\",C$1,\"9\")", cells["C2"]);
        }

        [Fact]
        public void StudyInputsKeepOnlyNameValuePairs()
        {
            // Inputs are trimmed and split into name/value pairs. "bad" has no '=' and "a=b=c" has
            // two, so both are dropped and only Period=14 remains.
            var builder = new BtpFormulaBuilder(new StudyPoint { StudyType = "RSI", StudyInputFields = new[] { " Period = 14 ", "bad", "a=b=c" } });
            IFormulaSyntax syntax = builder.Build("IBM US Equity", "PX_LAST");

            // FixedArg(2) holds the study type.
            Assert.Equal(new[] { "BTP", "RSI" }, new[] { syntax.Name, syntax.FixedArg(2) });
            Assert.Equal(1, syntax.OptionCount);
            Assert.Equal(new KeyValuePair<string, string>("Period", "14"), syntax.OptionArg(0));
        }

        [Fact]
        public void IntradayStudyHistoryReferencesItsBarTypeCell()
        {
            System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            var request = new IntradayBarRequest
            {
                StartDateTime = new DateTime(2024, 3, 1, 9, 30, 0), StudyType = "RSI", StudyInputFields = new[] { "Period=14" },
                BarType = IntradayBarType.Ask, BarSize = 10, NonTradingDayFiller = ""
            };
            var cells = Sheet.Lay(new TAIntradayFormulaRenderer(true, true, true, false,
                new IFormulaSyntaxBuilder[] { new BthFormulaBuilder(request) }, new ExcelFormulaStringBuilder(), BthFormulaBuilder.BarTypeOption)
                .BuildReport(Sheet.Securities, Sheet.Fields, new Sheet()));

            // As with the bar tests, BarTp=A gets its own cell at E2 and is referenced as $E$2.
            // The study name and its inputs follow right after the two times.
            Assert.Equal(new[] { "MSFT US Equity", "BarTp=A", "Date", "PX_LAST" }, new[] { cells["E1"], cells["E2"], cells["E3"], cells["F3"] });
            Assert.Equal("=BTH($E$1,$F$3:$G$3,\"03/01/2024 09:30:00\",\"\",\"RSI\",\"Period=14\",$E$2,\"BarSz=10\",\"Fill=B\")", cells["E4"]);
        }

        [Fact]
        public void IntradayRawStudyHistoryLabelsItsColumnsAndReferencesItsCells()
        {
            System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            var request = new IntradayBarRequest
            {
                StartDateTime = new DateTime(2024, 3, 1, 9, 30, 0), StudyType = "RSI", StudyInputFields = new string[0],
                BarType = IntradayBarType.Ask, NonTradingDayFiller = ""
            };
            var builders = new IFormulaSyntaxBuilder[] { new BthFormulaBuilder(request) };
            // Only transpose differs between the two layouts this builds, so their formulas can be
            // compared directly.
            Func<bool, IReportLayout> layout = transpose => new TAHistoryReportLayout(Sheet.Securities, Sheet.Fields, builders, new Sheet(),
                new ExcelFormulaStringBuilder(), transpose, true, DateFormat.DATE_IN_SAME_COLUMN, true, true, BthFormulaBuilder.BarTypeOption,
                true, true, false, false, false, false, true);
            var cells = Sheet.Lay(layout(false));

            // The bar type takes row 2 and the joined field string takes row 3, so the tick column
            // headers start at row 4.
            Assert.Equal(new[] { "BarTp=A", "PX_LAST,VOLUME", "Date", "Type", "Price", "Size", "Condition Codes", "RPT Contra" },
                new[] { cells["A2"], cells["A3"], cells["A4"], cells["B4"], cells["C4"], cells["D4"], cells["E4"], cells["F4"] });
            Assert.Equal("=BTH($A$1,$A$3,\"03/01/2024 09:30:00\",\"\",\"RSI\",$A$2,\"Fill=B\")", cells["A5"]);
            // Transposed, the same formula lands at table position [1, 3] with identical
            // references.
            Assert.Equal("=BTH($A$1,$A$3,\"03/01/2024 09:30:00\",\"\",\"RSI\",$A$2,\"Fill=B\")", layout(true).Values(0)[1, 3]);
        }

        [Fact]
        public void EndOfDayStudyHistoryTakesDateAndPeriodLabels()
        {
            var request = new EndOfDayRequest
            {
                StartDate = "20240101", EndDate = "20241231", StudyType = "MACD", StudyInputFields = new[] { "Fast=12" },
                Periodicity = Periodicity.Monthly, Calendar = new Calendar("US"), DateFormat = DateFormat.BOTH_DATE_ON_NEW_LINE,
                NonTradingDayFiller = NonTradingDayValue.PreviousValue
            };
            var builders = new IFormulaSyntaxBuilder[] { new BthFormulaBuilder(request) };
            // BOTH_DATE_ON_NEW_LINE gives both Date and Period labels, so IBM spans A to D and
            // MSFT starts at F after an empty column.
            var cells = Sheet.Lay(new TAHistoryReportLayout(Sheet.Securities, Sheet.Fields, builders, new Sheet(),
                new ExcelFormulaStringBuilder(), false, true, request.DateFormat, true, true));

            Assert.Equal(new[] { "MSFT US Equity", "Date", "Period", "PX_LAST" }, new[] { cells["F1"], cells["F2"], cells["G2"], cells["H2"] });
            // The calendar and periodicity options follow the study type and its inputs.
            Assert.Equal("=BTH($F$1,$H$2:$I$2,\"20240101\",\"20241231\",\"MACD\",\"Fast=12\",\"CDR=US\",\"Per=M\",\"Fill=P\")", cells["F3"]);

            IReportLayout transposed = new TAHistoryReportLayout(Sheet.Securities, Sheet.Fields, builders, new Sheet(),
                new ExcelFormulaStringBuilder(), true, true, DateFormat.DATE_IN_SAME_COLUMN, true, true);
            // Transposed with DATE_IN_SAME_COLUMN, the second table starts at zero-based row 5.
            // Its fields sit at A8:A9, leaving row 7 between the security and the fields.
            Assert.Equal(5, transposed.TopLeft(1).row);
            Assert.StartsWith("=BTH($A$6,$A$8:$A$9,", (string)transposed.Values(1)[1, 1]);
        }
    }
}
