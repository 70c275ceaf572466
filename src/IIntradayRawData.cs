/*
 * Intraday raw tick request read by the raw constructor of BdhFormulaBuilder, which uses every
 * member. The four pricing adjustment values (DPDF, CSHNormal, CSHAbnormal, CAPCHG) are only read
 * when the registry setting for raw intraday adjustments is not disabled. The boolean Show* flags
 * are all nullable and each one maps to one option.
 */
using System;
using Talrotro.OfficeTools.DataModel;

namespace Talrotro.Excel.FormulaRendering
{
    public interface IIntradayRawData
    {
        #region Properties
        DateTime StartDateTime { get; }
        DateTime? EndDateTime { get; }

        bool? ShowType { get; }
        bool? ShowPrice { get; }
        bool? ShowSize { get; }
        bool? ShowConditionCodes { get; }
        bool? ShowQRMEquilivant { get; }
        bool? ShowExchangeCode { get; }
        bool? ShowBrokerCodes { get; }
        bool? ShowRPSCodes { get; }
        bool? ShowRPTParty { get; }
        bool? ShowRPTContra { get; }
        bool? ShowRPTRemuneration { get; }
        bool? ShowRPTAtsIndicator { get; }
        bool? ShowBICMICCodes { get; }

        #endregion
        bool? LayoutFieldsVertically { get; }
        bool? ShowDateTime { get; }
        bool? ReverseChronological { get; }
        bool? ShowTradeTime { get; }
        bool? ShowTradeYield { get; }
        bool? ShowActionCodes { get; }
        bool? ShowIndicatorCodes { get; }
        bool? ShowUpfrontPrice { get; }
        bool? ShowSpread { get; }
        int? Points { get; }
        PricingDefaultValue DPDF { get; }
        PricingDefaultValue CSHNormal { get; }
        PricingDefaultValue CSHAbnormal { get; }
        PricingDefaultValue CAPCHG { get; }
    }
}
