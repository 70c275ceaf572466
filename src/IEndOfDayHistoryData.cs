/*
 * End-of-day history request read by the first BdhFormulaBuilder constructor, which uses every
 * member. Dates are passed through unchanged as strings. NonTradingDayFiller is an object because
 * the filler converter accepts either a NonTradingDayValue or a string, rendering an empty string
 * as "{blank}".
 */
using Talrotro.OfficeTools.DataModel;
using Talrotro.Util;
using Talrotro.Util.Api.DataTypes;

namespace Talrotro.Excel.FormulaRendering
{
    public interface IEndOfDayHistoryData
    {
        #region Properties
        string StartDate { get; }

        string EndDate { get; }

        Currency Currency { get; }

        Calendar Calendar { get; }

        DateFormat? DateFormat { get; }

        bool? LayoutFieldsVertically { get; }

        bool? ShowDateTime { get; }

        bool? ReverseChronological { get; }

        bool? QuoteGPA { get; }

        bool? ShowYield { get; }

        DisplayNonTradingDays? NonTradingDays { get; }

        Periodicity? Periodicity { get; }

        object NonTradingDayFiller { get; }

        PricingDefaultValue DPDF { get; }

        PricingDefaultValue CSHNormal { get; }

        PricingDefaultValue CSHAbnormal { get; }

        PricingDefaultValue CAPCHG { get; }

        ScalingFactor ScalingFactor { get; }

        int? Points { get; }

        #endregion
    }
}
