/*
 * Turns one of four history request models (end-of-day, BEst end-of-day, intraday bars and
 * intraday raw ticks) into formula syntax for the "bdh" function, or for "brb" when intraday bars
 * are real-time. Each constructor picks the function name for the base FormulaSyntaxBuilderOptions
 * and stores the start and end dates as strings. It then registers each request setting through
 * ApplyOption, most with an ICodeConverter that turns the typed value into option text.
 * BuildFixedArgument later appends the two stored dates after the base fixed arguments. All
 * instances share one static metadata object.
 */
using Talrotro.OfficeTools.DataModel;
using Talrotro.OfficeTools.Function.Metadata;
using FuncMeta = Talrotro.OfficeTools.Function.Metadata.FunctionMetadataHistory;
using Talrotro.Util;
using Talrotro.Util.Api.DataTypes;
using Talrotro.Util.Collections;

namespace Talrotro.Excel.FormulaRendering
{
    public class BdhFormulaBuilder : FormulaSyntaxBuilderOptions
    {
        #region Fields
        /// <summary>
        /// Passes the standard key "BarType" with an empty value by reference to the shared
        /// metadata and returns whatever key the mapping leaves behind, so callers get the display
        /// form of the option name rather than the literal.
        /// </summary>
        public static string BarTypeOption
        {
            get
            {
                string key = "BarType";
                string value = string.Empty;
                METADATA.MapStandardKeyValueToDisplay(ref key, ref value);
                return key;
            }
        }

        /// <summary>
        /// Both dates are kept as text so BuildFixedArgument can add them to the fixed argument
        /// list; the intraday constructors format their DateTime values with ToString, which uses
        /// the current culture.
        /// </summary>
        private readonly string startDate;
        private readonly string endDate;

        /// <summary>
        /// Static and created once, so the metadata handed to the base constructor is the same
        /// object for every builder and for BarTypeOption.
        /// </summary>
        private static readonly FuncMeta METADATA = new FuncMeta();
        #endregion

        #region Constructors
        /// <summary>
        /// End-of-day request: the dates are copied as given and every setting is registered, with
        /// Currency, Calendar, NonTradingDayFiller and ScalingFactor going through the dedicated
        /// converters below and the rest through ToStringConverter.
        /// </summary>
        public BdhFormulaBuilder(IEndOfDayHistoryData data)
            : base("bdh", METADATA)
        {
            this.startDate = data.StartDate;
            this.endDate = data.EndDate;

            ApplyOption("CalendarCodes", data.Calendar, new CalendarCodeConverter());
            ApplyOption("Currencies", data.Currency, new IsoCodeConverter());
            ApplyOption("InvertedLayout", data.LayoutFieldsVertically, new ToStringConverter());
            ApplyOption("ShowDates", data.ShowDateTime, new ToStringConverter());
            ApplyOption("ReverseChronological", data.ReverseChronological, new ToStringConverter());
            ApplyOption("QuoteGPA", data.QuoteGPA, new ToStringConverter());
            ApplyOption("DisplayAsYield", data.ShowYield, new ToStringConverter());
            ApplyOption("DisplayNonTradingDays", data.NonTradingDays, new ToStringConverter());
            ApplyOption("Periodicity", data.Periodicity, new ToStringConverter());
            ApplyOption("DateFormat", data.DateFormat, new ToStringConverter());
            ApplyOption("NonTradingDayValue", data.NonTradingDayFiller, new ToFillerConverter());
            ApplyOption("UseDPDF", data.DPDF, new ToStringConverter());
            ApplyOption("CshAdjNormal", data.CSHNormal, new ToStringConverter());
            ApplyOption("CshAdjAbnormal", data.CSHAbnormal, new ToStringConverter());
            ApplyOption("CapChg", data.CAPCHG, new ToStringConverter());
            ApplyOption("ScalingFactor", data.ScalingFactor, new ScalingFactorConverter());
            ApplyOption("MaxPoints", data.Points, new ToStringConverter());
        }

        /// <summary>
        /// BEst end-of-day request: compared with the plain end-of-day constructor it adds the
        /// BEST_* and EQY_FUND_CRNCY overrides and leaves out calendar, date format, pricing
        /// adjustments, GPA, yield and point limits.
        /// </summary>
        public BdhFormulaBuilder(IEndOfDayBEstHistoryData data)
            : base("bdh", METADATA)
        {
            this.startDate = data.StartDate;
            this.endDate = data.EndDate;

            // These raw override strings use the four-argument form of ApplyOption, with no
            // converter and false as the last argument, unlike the typed settings.
            ApplyOption("BEST_DATA_SOURCE_OVERRIDE", data.BEST_DATA_SOURCE_OVERRIDE, null, false);
            ApplyOption("BEST_CONSOLIDATED_OVERRIDE", data.BEST_CONSOLIDATED_OVERRIDE, null, false);

            ApplyOption("Currencies", data.Currency, new IsoCodeConverter());
            ApplyOption("EQY_FUND_CRNCY", data.EQY_FUND_CRNCY, null, false);

            ApplyOption("BEST_FPERIOD_OVERRIDE", data.BEST_FPERIOD_OVERRIDE, null, false);
            ApplyOption("InvertedLayout", data.LayoutFieldsVertically, new ToStringConverter());
            ApplyOption("ShowDates", data.ShowDateTime, new ToStringConverter());
            ApplyOption("ReverseChronological", data.ReverseChronological, new ToStringConverter());
            ApplyOption("Periodicity", data.Periodicity, new ToStringConverter());
            ApplyOption("DisplayNonTradingDays", data.NonTradingDays, new ToStringConverter());
            ApplyOption("NonTradingDayValue", data.NonTradingDayFiller, new ToFillerConverter());
            ApplyOption("ScalingFactor", data.ScalingFactor, new ScalingFactorConverter());

        }

        /// <summary>
        /// Intraday bar request: RealtimeEnabled selects "brb" instead of "bdh" in the base call,
        /// before any option is applied.
        /// </summary>
        public BdhFormulaBuilder(IIntradayBarData data)
            : base(data.RealtimeEnabled ? "brb" : "bdh", METADATA)
        {
            this.startDate = data.StartDateTime.ToString();
            // A missing end time becomes an empty string instead of a formatted date, so the fixed
            // argument list still holds two dates.
            this.endDate = data.EndDateTime.HasValue ? data.EndDateTime.ToString() : string.Empty;

            ApplyOption("BarType",
                data.BarType, new ToStringConverter());
            ApplyOption("AspectTimeBarSize", data.BarSize, new ToStringConverter());
            // The vertical layout option is only registered for the non-real-time "bdh" form;
            // real-time requests never carry it.
            if (!data.RealtimeEnabled)
            {
                ApplyOption("InvertedLayout", data.LayoutFieldsVertically, new ToStringConverter());
            }
            ApplyOption("ShowDates", data.ShowDateTime, new ToStringConverter());
            ApplyOption("ReverseChronological", data.ReverseChronological, new ToStringConverter());
            ApplyOption("QuoteGPA", data.QuoteGPA, new ToStringConverter());
            ApplyOption("NonTradingDayValue", data.NonTradingDayFiller, new ToFillerConverter());
            ApplyOption("UseDPDF", data.DPDF, new ToStringConverter());
            ApplyOption("CshAdjNormal", data.CSHNormal, new ToStringConverter());
            ApplyOption("CshAdjAbnormal", data.CSHAbnormal, new ToStringConverter());
            ApplyOption("CapChg", data.CAPCHG, new ToStringConverter());
            ApplyOption("MaxPoints", data.Points, new ToStringConverter());
        }

        /// <summary>
        /// Intraday raw tick request, always rendered as "bdh".
        /// </summary>
        public BdhFormulaBuilder(IIntradayRawData data)
            : base("bdh", METADATA)
        {
            this.startDate = data.StartDateTime.ToString();
            this.endDate = data.EndDateTime.HasValue ? data.EndDateTime.ToString() : string.Empty;

            ApplyOption("InvertedLayout", data.LayoutFieldsVertically, new ToStringConverter());
            ApplyOption("ShowDates", data.ShowDateTime, new ToStringConverter());
            ApplyOption("ReverseChronological", data.ReverseChronological, new ToStringConverter());
            // Always registered with the literal true, whatever the data holds, so every formula
            // from this constructor is marked as a raw intraday request.
            ApplyOption("IntradayRaw", true, new ToStringConverter());
            ApplyOption("ShowConditionCodes", data.ShowConditionCodes, new ToStringConverter());
            ApplyOption("QRMEquivalent", data.ShowQRMEquilivant, new ToStringConverter());
            ApplyOption("ShowExchangeCode", data.ShowExchangeCode, new ToStringConverter());
            ApplyOption("ShowBrokerCodes", data.ShowBrokerCodes, new ToStringConverter());
            ApplyOption("ShowRPSCodes", data.ShowRPSCodes, new ToStringConverter());
            ApplyOption("ShowRPTParty", data.ShowRPTParty, new ToStringConverter());
            ApplyOption("ShowRPTContra", data.ShowRPTContra, new ToStringConverter());
            ApplyOption("ShowRPTRemuneration", data.ShowRPTRemuneration, new ToStringConverter());
            ApplyOption("ShowRPTAtsIndicator", data.ShowRPTAtsIndicator, new ToStringConverter());
            ApplyOption("ShowBICMICCodes", data.ShowBICMICCodes, new ToStringConverter());
            ApplyOption("ShowType", data.ShowType, new ToStringConverter());
            ApplyOption("ShowPrice", data.ShowPrice, new ToStringConverter());
            ApplyOption("ShowSize", data.ShowSize, new ToStringConverter());
            ApplyOption("ShowTradeTime", data.ShowTradeTime, new ToStringConverter());
            ApplyOption("ShowTradeYield", data.ShowTradeYield, new ToStringConverter());
            ApplyOption("ShowActionCodes", data.ShowActionCodes, new ToStringConverter());
            ApplyOption("ShowIndicatorCodes", data.ShowIndicatorCodes, new ToStringConverter());
            ApplyOption("ShowUpfrontPrice", data.ShowUpfrontPrice, new ToStringConverter());
            ApplyOption("ShowSpread", data.ShowSpread, new ToStringConverter());
            ApplyOption("MaxPoints", data.Points, new ToStringConverter());
            // The four price adjustment options are only added while the registry setting that
            // disables them for raw intraday requests reads false.
            if (!ApiRegistrySettings.IsDisabledForBDHIntradayRawAdjustmentOptions.Value)
            {
                ApplyOption("UseDPDF", data.DPDF, new ToStringConverter());
                ApplyOption("CshAdjNormal", data.CSHNormal, new ToStringConverter());
                ApplyOption("CshAdjAbnormal", data.CSHAbnormal, new ToStringConverter());
                ApplyOption("CapChg", data.CAPCHG, new ToStringConverter());
            }
        }
        #endregion

        /// <summary>
        /// Result is the base fixed arguments followed by the start date and then the end date,
        /// joined as one list; for example a base list of security and field plus two dates gives
        /// four fixed arguments.
        /// </summary>
        protected override IStringList BuildFixedArgument(string firstArg, string secondArg)
        {
            return new StringListJoin(base.BuildFixedArgument(firstArg, secondArg), new StringListAdapter(new string[] { this.startDate, this.endDate }));
        }

        #region Inner Classes
        /// <summary>
        /// Expects a Currency and returns its ISO code; any other type makes the cast throw.
        /// </summary>
        private class IsoCodeConverter : ICodeConverter
        {
            public string ToCode(object dataPoint)
            {
                return ((Currency)dataPoint).IsoCode;
            }
        }
        
        /// <summary>
        /// Expects a Calendar and returns its calendar code; any other type makes the cast throw.
        /// </summary>
        private class CalendarCodeConverter : ICodeConverter
        {
            public string ToCode(object dataPoint)
            {
                return ((Calendar)dataPoint).calendarCode;
            }
        }
        /// <summary>
        /// A boxed NonTradingDayValue is written with its ToString text; a string that is exactly
        /// empty becomes "{blank}"; any other value, such as the string "0", is returned through
        /// ToString unchanged as "0".
        /// </summary>
        private class ToFillerConverter : ICodeConverter
        {
            public string ToCode(object dataPoint)
            {
                string result;

                if (dataPoint is NonTradingDayValue?)
                {
                    result = dataPoint.ToString();
                }
                else
                {
                    var value = dataPoint as string;
                    if (string.Empty == value)
                    {
                        result = "{blank}";
                    }
                    else
                    {
                        result = dataPoint.ToString();
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Expects a ScalingFactor and returns its CultureInvariantStringValue text.
        /// </summary>
        private class ScalingFactorConverter : ICodeConverter
        {
            public string ToCode(object dataPoint)
            {
                return ((ScalingFactor)dataPoint).CultureInvariantStringValue;
            }
        }
        #endregion
    }
}
