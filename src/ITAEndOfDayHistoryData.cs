/*
 * End-of-day history request for a technical study. It has the members of IEndOfDayHistoryData
 * without QuoteGPA, ScalingFactor and Points, and it adds the study type and input field names
 * that ITADataPoint also declares.
 */
using Talrotro.OfficeTools.DataModel;
using Talrotro.Util;
using Talrotro.Util.Api.DataTypes;

namespace Talrotro.Excel.FormulaRendering
{
    public interface ITAEndOfDayHistoryData
    {
        #region Properties
        string StartDate { get; }
        string EndDate { get; }
        string StudyType { get; }
        string[] StudyInputFields { get; }

        Currency Currency { get; }

        Calendar Calendar { get; }

        DateFormat? DateFormat { get; }

        bool? LayoutFieldsVertically { get; }

        bool? ShowDateTime { get; }

        bool? ReverseChronological { get; }

        bool? ShowYield { get; }

        DisplayNonTradingDays? NonTradingDays { get; }

        Periodicity? Periodicity { get; }

        object NonTradingDayFiller { get; }

        PricingDefaultValue DPDF { get; }

        PricingDefaultValue CSHNormal { get; }

        PricingDefaultValue CSHAbnormal { get; }

        PricingDefaultValue CAPCHG { get; }

        #endregion
    }
}
