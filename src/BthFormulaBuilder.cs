/*
 * Builds the "BTH" formula syntax from either end-of-day or intraday study data. Each constructor
 * stores the start date, end date and study type, which BuildFixedArgument appends after the two
 * leading arguments. It then records the study's own Name=Value inputs, followed by each typed
 * option that is not null, mapped through the history metadata. Options keep the order in which
 * they are applied, so the raw study inputs come first in the formula. Three private converters
 * turn currency, calendar and non-trading-day filler values into the codes written into the
 * formula.
 */
using Talrotro.OfficeTools.Function.Metadata;
using Talrotro.Util;
using Talrotro.Util.Api.DataTypes;
using Talrotro.Util.Collections;

#pragma warning disable IDE0059

namespace Talrotro.Excel.FormulaRendering
{
    public class BthFormulaBuilder : FormulaSyntaxBuilderOptions
    {
        private static readonly FunctionMetadataHistory METADATA = new FunctionMetadataHistory();

        /// <summary>
        /// Returns the display name that the history metadata gives the standard "BarType" key.
        /// Only the mapped key is used; a value is passed because the mapping rewrites both
        /// arguments by reference.
        /// </summary>
        public static string BarTypeOption
        {
            get
            {
                var key = "BarType";
                var value = string.Empty;
                METADATA.MapStandardKeyValueToDisplay(ref key, ref value);
                return key;
            }
        }

        /// <summary>
        /// Fixed arguments placed after the two leading ones, in the order start date, end date,
        /// study type.
        /// </summary>
        private readonly string startDate;
        private readonly string endDate;
        private readonly string studyType;

        public BthFormulaBuilder(ITAEndOfDayHistoryData data) : base("BTH", METADATA)
        {
            startDate = data.StartDate;
            endDate = data.EndDate;
            studyType = data.StudyType;

            UpdateInputFields(data.StudyInputFields);

            ApplyOption("CalendarCodes", data.Calendar, new CalendarCodeConverter());
            ApplyOption("Currencies", data.Currency, new IsoCodeConverter());
            ApplyOption("InvertedLayout", data.LayoutFieldsVertically, new ToStringConverter());
            ApplyOption("ShowDates", data.ShowDateTime, new ToStringConverter());
            ApplyOption("ReverseChronological", data.ReverseChronological, new ToStringConverter());
            ApplyOption("DisplayAsYield", data.ShowYield, new ToStringConverter());
            ApplyOption("DisplayNonTradingDays", data.NonTradingDays, new ToStringConverter());
            ApplyOption("Periodicity", data.Periodicity, new ToStringConverter());
            ApplyOption("NonTradingDayValue", data.NonTradingDayFiller, new ToFillerConverter());
            ApplyOption("UseDPDF", data.DPDF, new ToStringConverter());
            ApplyOption("CshAdjNormal", data.CSHNormal, new ToStringConverter());
            ApplyOption("CshAdjAbnormal", data.CSHAbnormal, new ToStringConverter());
            ApplyOption("CapChg", data.CAPCHG, new ToStringConverter());

        }

        /// <summary>
        /// In this intraday variant, a missing end date time becomes an empty string. Bar type and
        /// bar size are applied instead of the calendar, currency, yield, non-trading-day and
        /// periodicity options.
        /// </summary>
        public BthFormulaBuilder(IIntradayTABarData data) : base("BTH", METADATA)
        {
            startDate = data.StartDateTime.ToString();
            endDate = data.EndDateTime.HasValue ? data.EndDateTime.ToString() : string.Empty;
            studyType = data.StudyType;

            UpdateInputFields(data.StudyInputFields);

            ApplyOption("BarType", data.BarType, new ToStringConverter());
            ApplyOption("AspectTimeBarSize", data.BarSize, new ToStringConverter());
            ApplyOption("InvertedLayout", data.LayoutFieldsVertically, new ToStringConverter());
            ApplyOption("ShowDates", data.ShowDateTime, new ToStringConverter());
            ApplyOption("ReverseChronological", data.ReverseChronological, new ToStringConverter());
            ApplyOption("NonTradingDayValue", data.NonTradingDayFiller, new ToFillerConverter());
            ApplyOption("UseDPDF", data.DPDF, new ToStringConverter());
            ApplyOption("CshAdjNormal", data.CSHNormal, new ToStringConverter());
            ApplyOption("CshAdjAbnormal", data.CSHAbnormal, new ToStringConverter());
            ApplyOption("CapChg", data.CAPCHG, new ToStringConverter());
        }

        /// <summary>
        /// Splits each entry on '=' and keeps only entries with exactly one, so "Len=14" gives key
        /// "Len" and value "14", while "Len" or "a=b=c" are skipped. The trimmed pair is added
        /// without metadata mapping, which is why no converter is passed.
        /// </summary>
        private void UpdateInputFields(string[] inputFields)
        {
            foreach (var field in inputFields) // Name1=Value1, Name2=Value2...
            {
                var nv = field.Split('=');
                if (nv.Length == 2)
                {
                    ApplyOption(nv[0].Trim(), nv[1].Trim(), null, false);
                }
            }
        }

        /// <summary>
        /// Yields firstArg, secondArg, startDate, endDate and studyType, in that order.
        /// </summary>
        protected override IStringList BuildFixedArgument(string firstArg, string secondArg)
        {
            return new StringListJoin(
                base.BuildFixedArgument(firstArg, secondArg),
                new StringListAdapter(new[] { startDate, endDate, studyType })
            );
        }

        private class IsoCodeConverter : ICodeConverter
        {
            public string ToCode(object dataPoint)
            {
                return ((Currency)dataPoint).IsoCode;
            }
        }

        private class CalendarCodeConverter : ICodeConverter
        {
            public string ToCode(object dataPoint)
            {
                return ((Calendar)dataPoint).calendarCode;
            }
        }

        private class ToFillerConverter : ICodeConverter
        {
            public string ToCode(object dataPoint)
            {
                string valAsString;
                NonTradingDayValue? ntdVal;
                // Convert the input to a NonTradingDayValue enum
                ntdVal = dataPoint as NonTradingDayValue?;
                // String input will have the value for Fill value field as String, when it is an User input value
                valAsString = dataPoint as string;

                // A NonTradingDayValue gives its enum name and an empty user string becomes
                // "{blank}". Any other value, such as the string "0", is written unchanged through
                // ToString.
                if (ntdVal != null)
                {
                    valAsString = ntdVal.ToString();
                }
                else if(valAsString == string.Empty)
                {
                    valAsString = "{blank}";
                }
                else
                {
                    valAsString = dataPoint.ToString();
                }


                return valAsString;
            }
        }

    }
}
