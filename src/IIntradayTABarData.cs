/*
 * Intraday bar request for a technical study: StudyType and StudyInputFields are added to the bar
 * settings. Unlike IIntradayBarData, it has no real-time flag, GPA flag or point limit. It repeats
 * the study members of ITADataPoint without deriving from it.
 */
using System;
using Talrotro.OfficeTools.DataModel;
using Talrotro.Util;
using Talrotro.Util.Api.DataTypes;
using Talrotro.Util.Report;

namespace Talrotro.Excel.FormulaRendering
{
    public interface IIntradayTABarData
    {
        #region Properties
        DateTime StartDateTime { get; }
        DateTime? EndDateTime { get; }
        string StudyType { get; }
        string[] StudyInputFields { get; }

        IntradayBarType? BarType { get; }
        int? BarSize { get; }

        bool? LayoutFieldsVertically { get; }
        bool? ShowDateTime { get; }
        bool? ReverseChronological { get; }

        PricingDefaultValue DPDF { get; }
        PricingDefaultValue CSHNormal { get; }
        PricingDefaultValue CSHAbnormal { get; }
        PricingDefaultValue CAPCHG { get; }
        object NonTradingDayFiller { get; }
        #endregion
    }
}
