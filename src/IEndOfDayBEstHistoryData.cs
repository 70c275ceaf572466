/*
 * Request data read by the BEst constructor of BdhFormulaBuilder, which reads every member. The
 * BEST_* and EQY_FUND_CRNCY strings are passed on as overrides without a converter, and the dates
 * go into the fixed arguments as given.
 */
using Talrotro.OfficeTools.DataModel;
using Talrotro.Util.Api.DataTypes;

namespace Talrotro.Excel.FormulaRendering
{
    public interface IEndOfDayBEstHistoryData
    {
        #region Properties
        string StartDate { get; }

        string EndDate { get; }

        Currency Currency { get; }

        string EQY_FUND_CRNCY { get; }

        string BEST_CONSOLIDATED_OVERRIDE { get; }

        string BEST_FPERIOD_OVERRIDE { get; }

        string BEST_DATA_SOURCE_OVERRIDE { get; }

        Periodicity? Periodicity { get; }

        bool? LayoutFieldsVertically { get; }

        bool? ShowDateTime { get; }

        bool? ReverseChronological { get; }

        DisplayNonTradingDays? NonTradingDays { get; }

        object NonTradingDayFiller { get; }

        ScalingFactor ScalingFactor { get; }
        #endregion
    }
}
