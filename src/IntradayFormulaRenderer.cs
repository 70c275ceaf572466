/*
 * Holds the label and transpose options and the syntax builders, and turns a security list and
 * field list into a history-style layout for intraday formulas. BuildReport uses the
 * named-argument constructor with DateFormat.Month. Intraday-raw headers, show flags and the
 * single-date-column mode are therefore all off, and an enabled date label adds a single Date cell
 * ahead of the field labels.
 */
using Talrotro.Util;
using Talrotro.Util.Api.DataTypes;
using Talrotro.Util.Report;

namespace Talrotro.Excel.FormulaRendering
{
    public class IntradayFormulaRenderer : IFormulaLayout
    {
        private readonly bool useSecurityLabel;
        private readonly bool useFieldLabel;
        private readonly bool useDateLabel;
        private readonly bool transpose;
        private readonly IFormulaSyntaxBuilder[] syntaxBuilders;
        private readonly IFormulaStringBuilder formulaStringBuilder;
        private readonly string namedArgToReference;

        public IntradayFormulaRenderer(bool useSecurityLabel, bool useFieldLabel, bool useDateLabel, bool transpose, IFormulaSyntaxBuilder[] syntaxBuilders, IFormulaStringBuilder formulaStringBuilder, string namedArgToReference)
        {
            this.useSecurityLabel = useSecurityLabel;
            this.useFieldLabel = useFieldLabel;
            this.useDateLabel = useDateLabel;
            this.transpose = transpose;
            this.syntaxBuilders = syntaxBuilders;
            this.formulaStringBuilder = formulaStringBuilder;
            this.namedArgToReference = namedArgToReference;
        }

        /// <summary>
        /// Each call builds a new layout, and the resolver given here anchors every block's
        /// references.
        /// </summary>
        public IReportLayout BuildReport(string[] securityList, IField[] fieldList, IReferenceResolver resolver)
        {
            return new HistoryReportLayout(
                securityList,
                fieldList,
                this.syntaxBuilders,
                resolver,
                this.formulaStringBuilder,
                transpose,
                useDateLabel,
                DateFormat.Month,
                useSecurityLabel,
                useFieldLabel,
                namedArgToReference);
        }
    }
}
