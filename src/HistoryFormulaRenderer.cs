/*
 * Configures a history report layout with one syntax builder and a caller-chosen, possibly null,
 * date format. BuildReport wraps the builder in a one-element array and passes every stored
 * setting to a new HistoryReportLayout on each call. showOnlyOneDateColumn is the fourth
 * constructor argument but is passed last to the layout.
 */
using Talrotro.Util;
using Talrotro.Util.Report;
using Talrotro.Util.Api.DataTypes;

namespace Talrotro.Excel.FormulaRendering
{
    public class HistoryFormulaRenderer : IFormulaLayout
    {

        #region Fields

        private readonly bool useSecurityLabel;
        private readonly bool useFieldLabel;
        private readonly bool useDateLabel;
     
        /// <summary>
        /// Nullable, and passed through as given, including null.
        /// </summary>
        private readonly DateFormat? dateFormat;
        private readonly bool transpose;
        private readonly IFormulaSyntaxBuilder syntaxBuilder;
        private readonly IFormulaStringBuilder formulaStringBuilder;
        private readonly bool showOnlyOneDateColumn;

        #endregion Fields

        #region Methods

        public HistoryFormulaRenderer(bool useSecurityLabel, bool useFieldLabel, bool useDateLabel,
            bool showOnlyOneDateColumn,
            DateFormat? dateFormat, bool transpose, IFormulaSyntaxBuilder syntaxBuilder,
            IFormulaStringBuilder formulaStringBuilder)
        {
            this.useSecurityLabel = useSecurityLabel;
            this.useFieldLabel = useFieldLabel;
            this.useDateLabel = useDateLabel;
            this.dateFormat = dateFormat;
            this.transpose = transpose;
            this.syntaxBuilder = syntaxBuilder;
            this.formulaStringBuilder = formulaStringBuilder;
            this.showOnlyOneDateColumn = showOnlyOneDateColumn;
        }

        #endregion Methods

        #region Interface Methods

        public IReportLayout BuildReport(string[] securityList, IField[] fieldList, IReferenceResolver resolver)
        {
            // The argument order here differs from the constructor's. Since most of these values
            // are bools, swapping two would still compile, so match positions carefully.
            return new HistoryReportLayout(securityList, fieldList, 
                new IFormulaSyntaxBuilder[] { syntaxBuilder },
                resolver, formulaStringBuilder, transpose, useDateLabel, dateFormat, 
                useSecurityLabel, useFieldLabel, showOnlyOneDateColumn);
        }

        #endregion Interface Methods
    }
}
