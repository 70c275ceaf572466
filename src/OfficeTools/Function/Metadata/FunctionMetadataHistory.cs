/*
 * Supplies FunctionMetadata with the key table for history, intraday and study options.
 * MapStandardKeyValueToDisplay looks a standard key up here first, and only then looks its value
 * up in the shared value table. For example, DisplayNonTradingDays with AllCalendarDays becomes
 * Days with C, and ShowDates with True becomes Dts with Y.
 */
using System.Collections.Generic;

namespace Talrotro.OfficeTools.Function.Metadata
{
    /// <summary>
    /// Display keys of the history, intraday and study functions' options.
    /// </summary>
    public class FunctionMetadataHistory : FunctionMetadata
    {
        #region Methods

        /// <summary>
        /// Some keys map to themselves, such as UseDPDF and CapChg; they still count as known, so
        /// their True or False values become Y or N. Matching uses the dictionary's default
        /// case-sensitive comparer. A value missing from the value table, such as EUR under Curr,
        /// passes through unchanged.
        /// </summary>
        public FunctionMetadataHistory() : base(new Dictionary<string, string>
        {
            { "CalendarCodes", "CDR" }, { "Currencies", "Curr" }, { "InvertedLayout", "Dir" },
            { "ShowDates", "Dts" }, { "ReverseChronological", "Sort" }, { "QuoteGPA", "Quote" },
            { "DisplayAsYield", "Yield" }, { "DisplayNonTradingDays", "Days" }, { "Periodicity", "Per" },
            { "DateFormat", "DtFmt" }, { "NonTradingDayValue", "Fill" }, { "UseDPDF", "UseDPDF" },
            { "CshAdjNormal", "CshAdjNormal" }, { "CshAdjAbnormal", "CshAdjAbnormal" }, { "CapChg", "CapChg" },
            { "ScalingFactor", "Factor" }, { "MaxPoints", "Points" }, { "BarType", "BarTp" },
            { "AspectTimeBarSize", "BarSz" }, { "IntradayRaw", "IntrRw" },
            { "ShowConditionCodes", "CondCodes" }, { "QRMEquivalent", "QRM" }, { "ShowExchangeCode", "ExchCode" },
            { "ShowBrokerCodes", "BrkrCodes" }, { "ShowRPSCodes", "RPSCodes" }, { "ShowRPTParty", "RPTParty" },
            { "ShowRPTContra", "RPTContra" }, { "ShowRPTRemuneration", "RPTRemuneration" },
            { "ShowRPTAtsIndicator", "RPTAtsIndicator" }, { "ShowBICMICCodes", "BICMICCodes" },
            { "ShowType", "Type" }, { "ShowPrice", "Price" }, { "ShowSize", "Size" },
            { "ShowTradeTime", "TradeTime" }, { "ShowTradeYield", "TradeYield" },
            { "ShowActionCodes", "ActionCodes" }, { "ShowIndicatorCodes", "IndicatorCodes" },
            { "ShowUpfrontPrice", "UpfrontPrice" }, { "ShowSpread", "Spread" }
        })
        {
        }

        #endregion Methods
    }
}
