/*
 * Holds the settings for an intraday formula layout and hands them to a new TAHistoryReportLayout
 * on each BuildReport call. The date format is fixed to DATE_IN_SAME_COLUMN, so a shown date label
 * adds one Date label before the fields. The intraday raw layout is never used here. When
 * namedArgToReference is not null, the layout references that option's value from its own cell.
 */
using System;
using Talrotro.Util;
using Talrotro.Util.Api.DataTypes;
using Talrotro.Util.Report;

namespace Talrotro.Excel.FormulaRendering
{
    public class TAIntradayFormulaRenderer : IFormulaLayout
    {
        private readonly bool useSecurityLabel;
        private readonly bool useFieldLabel;
        private readonly bool useDateLabel;
        private readonly bool transpose;
        /// <summary>
        /// The layout makes one formula block for every security and builder pair.
        /// </summary>
        private readonly IFormulaSyntaxBuilder[] syntaxBuilders;
        private readonly IFormulaStringBuilder formulaStringBuilder;
        private readonly string namedArgToReference;

        public TAIntradayFormulaRenderer(
            bool useSecurityLabel,
            bool useFieldLabel,
            bool useDateLabel,
            bool transpose,
            IFormulaSyntaxBuilder[] syntaxBuilders,
            IFormulaStringBuilder formulaStringBuilder,
            string namedArgToReference)
        {
            this.useSecurityLabel = useSecurityLabel;
            this.useFieldLabel = useFieldLabel;
            this.useDateLabel = useDateLabel;
            this.transpose = transpose;
            this.syntaxBuilders = syntaxBuilders;
            this.formulaStringBuilder = formulaStringBuilder;
            this.namedArgToReference = namedArgToReference;
        }

        #region IFormulaLayout Members

        public IReportLayout BuildReport(
            String[] securityList,
            IField[] fieldList,
            IReferenceResolver resolver)
        {
            return new TAHistoryReportLayout(
                securityList,
                fieldList,
                syntaxBuilders,
                resolver,
                formulaStringBuilder,
                transpose,
                useDateLabel,
                DateFormat.DATE_IN_SAME_COLUMN,
                useSecurityLabel,
                useFieldLabel,
                namedArgToReference);
        }

        #endregion
    }
}
