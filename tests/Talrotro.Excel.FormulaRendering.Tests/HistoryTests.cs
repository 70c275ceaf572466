/*
 * Checks that the history renderers turn end-of-day and estimate requests into one table per
 * security, holding labels and bdh formulas. Each test builds a request and passes it through
 * BdhFormulaBuilder and a renderer. It then compares either the laid-out cells, by Excel address,
 * or the raw table values against expected labels and formula text. Request gives a shared weekly
 * EUR baseline. Tests change it before calling Report, because the renderer reads the request when
 * the report is built.
 */
using System.Collections.Generic;
using Talrotro.OfficeTools.DataModel;
using Talrotro.Util.Api.DataTypes;
using Talrotro.Util.Report;
using Xunit;

namespace Talrotro.Excel.FormulaRendering.Tests
{
    public class HistoryTests
    {
        /// <summary>
        /// The weekly periodicity, EUR currency, 0.001 factor and YearMonth format are what render
        /// as Per=W, Curr=EUR, Factor=0.001 and DtFmt=B in the first test's expected options.
        /// </summary>
        private static EndOfDayRequest Request()
        {
            return new EndOfDayRequest
            {
                StartDate = "20240101", EndDate = "20241231", Periodicity = Periodicity.Weekly,
                Currency = new Currency("EUR"), NonTradingDayFiller = "", DPDF = new PricingDefaultValue(false),
                ScalingFactor = new ScalingFactor(0.001), DateFormat = DateFormat.YearMonth
            };
        }

        /// <summary>
        /// The renderer takes its date format from the request, so setting request.DateFormat
        /// before calling changes both the labels and the DtFmt option. Only oneDateColumn and
        /// transpose vary between tests.
        /// </summary>
        private static IReportLayout Report(IEndOfDayHistoryData request, bool oneDateColumn, bool transpose)
        {
            return new HistoryFormulaRenderer(true, true, true, oneDateColumn, request.DateFormat, transpose,
                new BdhFormulaBuilder(request), new ExcelFormulaStringBuilder()).BuildReport(Sheet.Securities, Sheet.Fields, new Sheet());
        }

        [Fact]
        public void EndOfDayHistoryIsOneTablePerSecurity()
        {
            // The options follow the two dates in a fixed order and also close the formula, so
            // each expected formula is its prefix plus this string.
            const string options = "\"20240101\",\"20241231\",\"Curr=EUR\",\"Per=W\",\"DtFmt=B\",\"Fill=B\",\"UseDPDF=N\",\"Factor=0.001\")";
            // Each block is a name row, a Date/Period/field header row and the formula below. IBM
            // fills A to D, column E stays empty, and MSFT starts at F. The field range $C$2:$D$2
            // covers only the field headers, not Date or Period.
            Assert.Equal(new Dictionary<string, object>
            {
                { "A1", "IBM US Equity" }, { "A2", "Date" }, { "B2", "Period" }, { "C2", "PX_LAST" }, { "D2", "VOLUME" },
                { "A3", "=bdh($A$1,$C$2:$D$2," + options },
                { "F1", "MSFT US Equity" }, { "F2", "Date" }, { "G2", "Period" }, { "H2", "PX_LAST" }, { "I2", "VOLUME" },
                { "F3", "=bdh($F$1,$H$2:$I$2," + options },
            }, Sheet.Lay(Report(Request(), false, false)));
        }

        [Fact]
        public void OneDateColumnLabelsDatesOnlyInTheFirstTable()
        {
            EndOfDayRequest request = Request();
            // Turning on ShowDateTime shows up as Dts=Y, but only in the first table's formula.
            request.ShowDateTime = true;
            var cells = Sheet.Lay(Report(request, true, false));

            // With one date column, Date and Period appear once in A and B. IBM then takes C and D
            // and MSFT takes E and F, so nothing lands in G2.
            Assert.Equal(new[] { "Date", "Period", "IBM US Equity", "PX_LAST", "MSFT US Equity", "PX_LAST", "VOLUME" },
                new[] { cells["A2"], cells["B2"], cells["C1"], cells["C2"], cells["E1"], cells["E2"], cells["F2"] });
            // The first formula sits in A3, under the shared date column, yet references its
            // security at C1. The later table gets Dts=N, matching the single date column.
            Assert.StartsWith("=bdh($C$1,$C$2:$D$2,\"20240101\",\"20241231\",\"Curr=EUR\",\"Dts=Y\",", (string)cells["A3"]);
            Assert.StartsWith("=bdh($E$1,$E$2:$F$2,\"20240101\",\"20241231\",\"Curr=EUR\",\"Dts=N\",", (string)cells["E3"]);
            Assert.False(cells.ContainsKey("G2"));

            // Transposed, the later tables stack right under the first.
            IReportLayout transposed = Report(request, true, true);
            // TopLeft rows are zero-based. The second table starts at row 5, which is Excel row 6,
            // so its formula references $A$6 and the field cells $A$7:$A$8.
            Assert.Equal(new[] { 0, 5 }, new[] { transposed.TopLeft(0).row, transposed.TopLeft(1).row });
            Assert.StartsWith("=bdh($A$6,$A$7:$A$8,", (string)transposed.Values(1)[1, 1]);
        }

        [Fact]
        public void DateFormatsPickTheirLabelsAndTransposeRunsThemDown()
        {
            EndOfDayRequest request = Request();
            // A Year format gives a Period label with no Date label and renders as DtFmt=P.
            request.DateFormat = DateFormat.Year;
            IReportData table = Report(request, false, true).Values(1);

            Assert.Equal(new object[] { "MSFT US Equity", "Period", "PX_LAST", "VOLUME" },
                new[] { table[0, 0], table[0, 1], table[0, 2], table[0, 3] });
            // Transposed, the second table has its security at A6 and Period at A7, which pushes
            // the fields down to A8:A9.
            Assert.StartsWith("=bdh($A$6,$A$8:$A$9,\"20240101\",\"20241231\",\"Curr=EUR\",\"Per=W\",\"DtFmt=P\",", (string)table[1, 1]);

            // With no date format, only the Date label remains, so each block is three columns
            // wide and MSFT starts at E. The DtFmt option is dropped entirely.
            request.DateFormat = null;
            var cells = Sheet.Lay(Report(request, false, false));
            Assert.Equal("Date", cells["E2"]);
            Assert.DoesNotContain("DtFmt", (string)cells["E3"]);
        }

        [Fact]
        public void EveryEndOfDayOptionTakesItsDisplayForm()
        {
            // Many options are set at once, so the expected list below pins down both each
            // option's display form and their order.
            var request = new EndOfDayRequest
            {
                StartDate = "20240101", EndDate = "", Calendar = new Calendar("US"), LayoutFieldsVertically = true,
                ShowDateTime = false, ReverseChronological = true, QuoteGPA = false, ShowYield = true,
                NonTradingDays = DisplayNonTradingDays.AllCalendarDays, Periodicity = Periodicity.SemiAnnually,
                DateFormat = DateFormat.Month, NonTradingDayFiller = NonTradingDayValue.NotAvailable,
                CSHNormal = new PricingDefaultValue(true), CSHAbnormal = new PricingDefaultValue(false),
                CAPCHG = new PricingDefaultValue(true), Points = 100
            };
            // Build returns the syntax for one security and field, so its options can be read by
            // index without rendering a formula.
            IFormulaSyntax syntax = new BdhFormulaBuilder(request).Build("IBM US Equity", "PX_LAST");

            var options = new List<string>();
            for (int i = 0; i < syntax.OptionCount; i++)
            {
                options.Add(syntax.OptionArg(i).Key + "=" + syntax.OptionArg(i).Value);
            }
            // The filler comes tenth, at index 9, which the checks below rely on.
            // NonTradingDayValue.NotAvailable renders as Fill=N.
            Assert.Equal(new[] { "CDR=US", "Dir=Y", "Dts=N", "Sort=Y", "Quote=N", "Yield=Y", "Days=C", "Per=S", "DtFmt=D",
                "Fill=N", "CshAdjNormal=Y", "CshAdjAbnormal=N", "CapChg=Y", "Points=100" }, options);

            // A filler typed as text stays as it is.
            request.NonTradingDayFiller = "0";
            // A filler given as plain text is passed through as the Fill value as it is.
            Assert.Equal("Fill", new BdhFormulaBuilder(request).Build("a", "b").OptionArg(9).Key);
            Assert.Equal("0", new BdhFormulaBuilder(request).Build("a", "b").OptionArg(9).Value);
        }

        [Fact]
        public void EstimateHistoryPassesOverridesAsWrittenAndReferencesTheNamedOne()
        {
            var request = new BEstRequest
            {
                StartDate = "20240101", EndDate = "20241231", Currency = new Currency("USD"), EQY_FUND_CRNCY = "EUR",
                BEST_FPERIOD_OVERRIDE = "1BF", BEST_DATA_SOURCE_OVERRIDE = "BST", Periodicity = Periodicity.Quarterly,
                NonTradingDayFiller = NonTradingDayValue.PreviousValue
            };
            // The last argument names the one override that gets its own labelled cell instead of
            // being written inline.
            var cells = Sheet.Lay(new BEstHistoryFormulaRenderer(true, true, true, false,
                new IFormulaSyntaxBuilder[] { new BdhFormulaBuilder(request) }, new ExcelFormulaStringBuilder(), "BEST_FPERIOD_OVERRIDE")
                .BuildReport(Sheet.Securities, Sheet.Fields, new Sheet()));

            // The override cell takes row 2, which moves the Date and field headers to row 3 and
            // the formula to row 4. There is no Period column.
            Assert.Equal(new[] { "MSFT US Equity", "BEST_FPERIOD_OVERRIDE=1BF", "Date", "PX_LAST" },
                new[] { cells["E1"], cells["E2"], cells["E3"], cells["F3"] });
            // The other overrides, such as BEST_DATA_SOURCE_OVERRIDE and EQY_FUND_CRNCY, are
            // written inline as name=value. The named override is referenced as $E$2, and the
            // field range $F$3:$G$3 skips the Date column.
            Assert.Equal("=bdh($E$1,$F$3:$G$3,\"20240101\",\"20241231\",\"BEST_DATA_SOURCE_OVERRIDE=BST\",\"Curr=USD\","
                + "\"EQY_FUND_CRNCY=EUR\",$E$2,\"Per=Q\",\"Fill=P\")", cells["E4"]);
        }
    }
}
