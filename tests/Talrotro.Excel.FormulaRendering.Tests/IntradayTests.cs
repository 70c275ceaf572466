/*
 * Checks the intraday renderers. Bar requests pull their bar type into a labelled cell and switch
 * from bdh to brb when realtime is on. Raw tick requests turn each shown column into both a header
 * label and a formula option. Both helpers render the shared securities and fields through
 * BdhFormulaBuilder. Expected start times read as month/day/year with seconds, so the culture is
 * set to invariant before any formula is built.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Talrotro.OfficeTools.DataModel;
using Talrotro.Util.Report;
using Xunit;

namespace Talrotro.Excel.FormulaRendering.Tests
{
    public class IntradayTests
    {
        /// <summary>
        /// When this environment variable is set to true, the builder leaves the adjustment options
        /// out of raw requests. The test sets it and clears it again.
        /// </summary>
        private const string ADJUSTMENTS_OFF = "IsDisabledForBDHIntradayRawAdjustmentOptions";

        /// <summary>
        /// The culture is set first because the start time is formatted into the formula text. The
        /// bar-type option name passed last is the option that gets its own cell.
        /// </summary>
        private static Dictionary<string, object> Bars(IntradayBarRequest request)
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            return Sheet.Lay(new IntradayFormulaRenderer(true, true, true, false,
                new IFormulaSyntaxBuilder[] { new BdhFormulaBuilder(request) }, new ExcelFormulaStringBuilder(), BdhFormulaBuilder.BarTypeOption)
                .BuildReport(Sheet.Securities, Sheet.Fields, new Sheet()));
        }

        /// <summary>
        /// Only transpose and showSize change between calls; the long run of flags after the string
        /// builder stays fixed.
        /// </summary>
        private static IReportLayout RawTicks(IntradayRawRequest request, bool transpose, bool showSize)
        {
            return new IntradayRawFormulaRenderer(true, true, transpose, new BdhFormulaBuilder(request), new ExcelFormulaStringBuilder(),
                false, false, true, false, false, false, false, false, true, true, true, showSize, false, false, false, false, false, true)
                .BuildReport(Sheet.Securities, Sheet.Fields, new Sheet());
        }

        [Fact]
        public void IntradayBarsReferenceTheirBarTypeCell()
        {
            var request = new IntradayBarRequest
            {
                StartDateTime = new DateTime(2024, 3, 1, 9, 30, 0), BarType = IntradayBarType.Trade, BarSize = 5,
                LayoutFieldsVertically = false
            };
            var cells = Bars(request);

            // BarTp=T sits in its own cell at A2 and the formula references it as $A$2, while
            // BarSz and Dir stay inline. The unset end time becomes an empty string argument.
            Assert.Equal(new[] { "IBM US Equity", "BarTp=T", "Date", "PX_LAST", "VOLUME" },
                new[] { cells["A1"], cells["A2"], cells["A3"], cells["B3"], cells["C3"] });
            Assert.Equal("=bdh($A$1,$B$3:$C$3,\"03/01/2024 09:30:00\",\"\",$A$2,\"BarSz=5\",\"Dir=N\")", cells["A4"]);
            // MSFT's block, starting at E, has its own bar-type cell.
            Assert.Equal("BarTp=T", cells["E2"]);

            // With realtime enabled the function becomes brb, the end time is filled in and Dir no
            // longer appears.
            request.RealtimeEnabled = true;
            request.EndDateTime = new DateTime(2024, 3, 1, 16, 0, 0);
            Assert.Equal("=brb($E$1,$F$3:$G$3,\"03/01/2024 09:30:00\",\"03/01/2024 16:00:00\",$E$2,\"BarSz=5\")", Bars(request)["E4"]);
        }

        [Fact]
        public void RawTicksLabelTheirShownColumnsAndDropAdjustmentsWhenDisabled()
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            var request = new IntradayRawRequest
            {
                StartDateTime = new DateTime(2024, 3, 1, 9, 30, 0), ShowType = true, ShowPrice = true, ShowBrokerCodes = true,
                ShowBICMICCodes = true, ShowSpread = true, DPDF = new PricingDefaultValue(true), CAPCHG = new PricingDefaultValue(false)
            };
            IReportLayout layout = RawTicks(request, false, false);
            // Building another layout, with Size shown, leaves the first one's headers as they were.
            IReportLayout transposed = RawTicks(request, true, true);
            var cells = Sheet.Lay(layout);

            // Raw ticks pass all fields as one comma-joined string in A2, which the formula
            // references as $A$2 instead of a range of header cells.
            Assert.Equal("PX_LAST,VOLUME", cells["A2"]);
            // After Date, only the columns switched on in the request get headers. Broker codes
            // and BIC/MIC codes each take two columns.
            Assert.Equal(new[] { "Date", "Type", "Price", "Broker Buy Code", "Broker Sell Code", "BIC Code", "MIC Code", "Spread" },
                new[] { cells["A3"], cells["B3"], cells["C3"], cells["D3"], cells["E3"], cells["F3"], cells["G3"], cells["H3"] });
            Assert.Equal("=bdh($A$1,$A$2,\"03/01/2024 09:30:00\",\"\",\"IntrRw=Y\",\"BrkrCodes=Y\",\"BICMICCodes=Y\",\"Type=Y\","
                + "\"Price=Y\",\"Spread=Y\",\"UseDPDF=Y\",\"CapChg=N\")", cells["A4"]);
            // IBM's eight labelled columns, A to H, plus one empty column put MSFT at J.
            Assert.Equal("MSFT US Equity", cells["J1"]);
            // The transposed layout, built with showSize on, has Size among its labels, while the
            // first layout's headers above have none.
            Assert.Equal("Size", transposed.Values(0)[0, 5]);
            Assert.StartsWith("=bdh($A$1,$A$2,", (string)transposed.Values(0)[1, 2]);

            // The variable is cleared in finally, so later code never sees the adjustments
            // disabled, even if an assertion fails.
            try
            {
                Environment.SetEnvironmentVariable(ADJUSTMENTS_OFF, "true");
                IFormulaSyntax syntax = new BdhFormulaBuilder(request).Build("IBM US Equity", "PX_LAST,VOLUME");
                // With the variable set, UseDPDF and CapChg are gone and Spread is the last
                // option.
                Assert.Equal("Spread", syntax.OptionArg(syntax.OptionCount - 1).Key);
            }
            finally
            {
                Environment.SetEnvironmentVariable(ADJUSTMENTS_OFF, null);
            }
        }
    }
}
