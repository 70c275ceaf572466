/*
 * Intraday bar request read by BdhFormulaBuilder, which uses every member. RealtimeEnabled is the
 * only non-nullable flag; it chooses "brb" over "bdh" and drops the vertical layout option. A null
 * EndDateTime becomes an empty end date.
 */
using System;
using Talrotro.OfficeTools.DataModel;
using Talrotro.Util;
using Talrotro.Util.Api.DataTypes;
using Talrotro.Util.Report;

namespace Talrotro.Excel.FormulaRendering
{
    public interface IIntradayBarData
    {
        #region Properties
        DateTime StartDateTime { get; }
        DateTime? EndDateTime { get; }

        IntradayBarType? BarType { get; }
        int? BarSize { get; }

        bool? LayoutFieldsVertically { get; }
        bool? ShowDateTime { get; }
        bool? ReverseChronological { get; }
        bool? QuoteGPA { get; }
        bool RealtimeEnabled { get; }
        PricingDefaultValue DPDF { get; }
        PricingDefaultValue CSHNormal { get; }
        PricingDefaultValue CSHAbnormal { get; }
        PricingDefaultValue CAPCHG { get; }
        object NonTradingDayFiller { get; }
        int? Points { get; }

        #endregion
    }
}
