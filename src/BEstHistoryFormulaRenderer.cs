/*
 * Builds a history report layout from settings fixed at construction. Each BuildReport call passes
 * those settings, along with the caller's securities, fields and resolver, into a new
 * HistoryReportLayout. The date format is fixed to ExcelSerialDate rather than chosen by the
 * caller.
 */
using Talrotro.Util;
using Talrotro.Util.Report;
using Talrotro.Util.Api.DataTypes;

namespace Talrotro.Excel.FormulaRendering
{
    public class BEstHistoryFormulaRenderer : IFormulaLayout
    {
        #region Fields

        private readonly bool useSecurityLabel;
        private readonly bool useFieldLabel;
        private readonly bool useDateLabel;
        private readonly bool transpose;
        /// <summary>
        /// Passed on as the whole array, whereas HistoryFormulaRenderer wraps its single builder in
        /// a one-element array.
        /// </summary>
        private readonly IFormulaSyntaxBuilder[] syntaxBuilder;
        private readonly IFormulaStringBuilder formulaStringBuilder;
        /// <summary>
        /// This class never reads it; it only hands it to HistoryReportLayout as the final
        /// argument.
        /// </summary>
        private readonly string namedArgToReference;

        #endregion Fields

        #region Methods

        public BEstHistoryFormulaRenderer(bool useSecurityLabel, bool useFieldLabel, bool useDateLabel,
            bool transpose, IFormulaSyntaxBuilder[] syntaxBuilder, IFormulaStringBuilder formulaStringBuilder,
            string namedArgToReference)
        {
            this.useSecurityLabel = useSecurityLabel;
            this.useFieldLabel = useFieldLabel;
            this.useDateLabel = useDateLabel;
            this.transpose = transpose;
            this.syntaxBuilder = syntaxBuilder;
            this.formulaStringBuilder = formulaStringBuilder;
            this.namedArgToReference = namedArgToReference;
        }

        #endregion Methods

        #region Interface Methods

        public IReportLayout BuildReport(string[] securityList, IField[] fieldList, IReferenceResolver resolver)
        {
            // A new layout is built on every call, so separate reports share only the builder and
            // string builder objects given to the constructor.
            return new HistoryReportLayout(securityList, fieldList, syntaxBuilder, resolver, formulaStringBuilder,
                transpose, useDateLabel, DateFormat.ExcelSerialDate, useSecurityLabel, useFieldLabel,
                namedArgToReference);
        }

        #endregion Interface Methods
    }
}
