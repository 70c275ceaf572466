/*
 * Configures an intraday raw-data history layout from a long list of column flags. BuildReport
 * passes them, with label and orientation choices, into a new HistoryReportLayout. The date label
 * is always on and the date format is always ExcelSerialDate. Every show flag is only stored and
 * forwarded; none is read here.
 */
using Talrotro.Util;
using Talrotro.Util.Report;
using Talrotro.Util.Api.DataTypes;

namespace Talrotro.Excel.FormulaRendering
{
    public class IntradayRawFormulaRenderer : IFormulaLayout
    {
        #region Fields

        private readonly bool useSecurityLabel;
        private readonly bool useFieldLabel;
        private readonly bool transpose;
        private readonly IFormulaSyntaxBuilder syntaxBuilder;
        private readonly IFormulaStringBuilder formulaStringBuilder;

        /// <summary>
        /// Each of these flags goes into the layout call below in the same order it is declared and
        /// assigned.
        /// </summary>
        private readonly bool showConditionCodes;
        private readonly bool showExchangeCode;
        private readonly bool showBrokerCodes;
        private readonly bool showRPSCodes;
        private readonly bool showRPTParty;
        private readonly bool showRPTContra;
        private readonly bool showRPTRemuneration;
        private readonly bool showRPTAtsIndicator;
        private readonly bool showBICMICCodes;
        private readonly bool showType;
        private readonly bool showPrice;
        private readonly bool showSize;
        private readonly bool showTradeTime;
        private readonly bool showTradeYield;
        private readonly bool showActionCodes;
        private readonly bool showIndicatorCodes;
        private readonly bool showUpfrontPrice;
        private readonly bool showSpread;

        #endregion Fields

        #region Methods

        /// <summary>
        /// Twenty-three positional arguments, twenty-one of them bool. Callers must match this
        /// exact order, since the compiler cannot catch two swapped flags.
        /// </summary>
        public IntradayRawFormulaRenderer(bool useSecurityLabel, bool useFieldLabel, bool transpose,
            IFormulaSyntaxBuilder syntaxBuilder,
            IFormulaStringBuilder formulaStringBuilder, bool showConditionCodes, bool showExchangeCode,
            bool showBrokerCodes,
            bool showRPSCodes, bool showRPTParty, bool showRPTContra, bool showRPTRemuneration,
            bool showRPTAtsIndicator, bool showBICMICCodes, bool showType, bool showPrice, bool showSize,
            bool showTradeTime, bool showTradeYield, bool showActionCodes, bool showIndicatorCodes,
            bool showUpfrontPrice, bool showSpread)
        {
            this.useSecurityLabel = useSecurityLabel;
            this.useFieldLabel = useFieldLabel;
            this.transpose = transpose;
            this.syntaxBuilder = syntaxBuilder;
            this.formulaStringBuilder = formulaStringBuilder;
            this.showConditionCodes = showConditionCodes;
            this.showExchangeCode = showExchangeCode;
            this.showBrokerCodes = showBrokerCodes;
            this.showRPSCodes = showRPSCodes;
            this.showRPTParty = showRPTParty;
            this.showRPTContra = showRPTContra;
            this.showRPTRemuneration = showRPTRemuneration;
            this.showRPTAtsIndicator = showRPTAtsIndicator;
            this.showBICMICCodes = showBICMICCodes;
            this.showType = showType;
            this.showPrice = showPrice;
            this.showSize = showSize;
            this.showTradeTime = showTradeTime;
            this.showTradeYield = showTradeYield;
            this.showActionCodes = showActionCodes;
            this.showIndicatorCodes = showIndicatorCodes;
            this.showUpfrontPrice = showUpfrontPrice;
            this.showSpread = showSpread;
        }

        #endregion Methods

        #region Interface Methods

        public IReportLayout BuildReport(string[] securityList, IField[] fieldList, IReferenceResolver resolver)
        {
            // The literal true after useFieldLabel sits where HistoryFormulaRenderer passes
            // showOnlyOneDateColumn. The flags after it follow the constructor's order, so adding
            // or moving a flag means changing the fields, the constructor and this call together.
            return new HistoryReportLayout(securityList, fieldList,
                new IFormulaSyntaxBuilder[] { syntaxBuilder },
                resolver, formulaStringBuilder, transpose, true, DateFormat.ExcelSerialDate, useSecurityLabel,
                useFieldLabel, true, showConditionCodes, showExchangeCode, showBrokerCodes, showRPSCodes,
                showRPTParty,
                showRPTContra, showRPTRemuneration, showRPTAtsIndicator, showBICMICCodes, showType, showPrice,
                showSize,
                showTradeTime, showTradeYield, showActionCodes, showIndicatorCodes, showUpfrontPrice,
                showSpread);
        }

        #endregion Interface Methods
    }
}
