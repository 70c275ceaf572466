/*
 * Builds single-value data point tables by handing the stored label, error substitution,
 * orientation and builder settings to a DataPointTableReportData. It then wraps that object in a
 * ReportLayoutAdaptor so it can serve as an IReportLayout.
 */
using Talrotro.Util;
using Talrotro.Util.Report;
using Talrotro.Util.Api.DataTypes;

namespace Talrotro.Excel.FormulaRendering
{
    public class DataPointFormulaRenderer : IFormulaLayout
    {
        #region Fields

        private readonly bool useSecurityLabel;
        private readonly bool useFieldLabel;
        /// <summary>
        /// Paired with errorSubstitutionString; both are passed to the table data unchanged, and
        /// the string is only meaningful when this flag is set.
        /// </summary>
        private readonly bool errorSubstitutionSet;
        private readonly string errorSubstitutionString;
        private readonly bool transpose;
        /// <summary>
        /// One builder serves every security and field pair, unlike the history renderers, which
        /// take builder arrays.
        /// </summary>
        private readonly IFormulaSyntaxBuilder syntaxBuilder;
        private readonly IFormulaStringBuilder stringBuilder;

        #endregion Fields

        #region Methods

        public DataPointFormulaRenderer(bool useSecurityLabel, bool useFieldLabel, bool errorSubstitutionSet,
           string errorSubstitutionString, bool transpose, IFormulaSyntaxBuilder syntaxBuilder,
            IFormulaStringBuilder stringBuilder)
        {
            this.useSecurityLabel = useSecurityLabel;
            this.useFieldLabel = useFieldLabel;
            this.errorSubstitutionSet = errorSubstitutionSet;
            this.errorSubstitutionString = errorSubstitutionString;
            this.transpose = transpose;
            this.syntaxBuilder = syntaxBuilder;
            this.stringBuilder = stringBuilder;
        }

        #endregion Methods

        #region Interface Methods

        public IReportLayout BuildReport(string[] securityList, IField[] fieldList, IReferenceResolver resolver)
        {
            // A fresh OverrideStyleNone is created on each call, so overrides are never written
            // into these formulas and no override data is needed.
            return new ReportLayoutAdaptor(new DataPointTableReportData(securityList, fieldList, useSecurityLabel,
                useFieldLabel, errorSubstitutionSet, errorSubstitutionString, new OverrideStyleNone(),
                transpose, syntaxBuilder, stringBuilder, resolver));
        }

        #endregion Interface Methods
    }
}
