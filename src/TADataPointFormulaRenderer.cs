/*
 * Holds the label, transpose, syntax, input, study and periodicity settings for data point tables
 * and turns each BuildReport request into a layout. Every call makes a new
 * TADataPointTableReportData from the given securities, fields and resolver plus these stored
 * settings. It always passes OverrideStyleNone, so no tail columns appear, and wraps the table in
 * a ReportLayoutAdaptor.
 */
using System;
using System.Collections.Generic;
using Talrotro.Util;
using Talrotro.Util.Api.DataTypes;
using Talrotro.Util.Report;

namespace Talrotro.Excel.FormulaRendering
{
    public class TADataPointFormulaRenderer : IFormulaLayout
    {
        private readonly bool useSecurityLabel;
        private readonly bool useFieldLabel;
        private readonly bool transpose;
        private readonly IFormulaSyntaxBuilder syntaxBuilder;
        private readonly IFormulaStringBuilder stringBuilder;
        /// <summary>
        /// One comma-separated input string per field, indexed like fieldList once inside the
        /// table.
        /// </summary>
        private readonly string[] inputParam;
        /// <summary>
        /// Maps a field mnemonic to its study name; it is passed unchanged to each table built.
        /// </summary>
        private readonly Dictionary<string, string> FieldStudyMap;
        private readonly bool useStudyLabel;
        private readonly string Periodicity;


        public TADataPointFormulaRenderer(
            bool useSecurityLabel,
            bool useFieldLabel,                        
            bool transpose,
            IFormulaSyntaxBuilder syntaxBuilder,
            IFormulaStringBuilder stringBuilder,
            String[] inputParam,
            Dictionary<string, string> fieldStudyMap,
            bool useStudyLabel, 
            string periodicity)
        {
            this.useSecurityLabel = useSecurityLabel;
            this.useFieldLabel = useFieldLabel;            
            this.transpose = transpose;
            this.syntaxBuilder = syntaxBuilder;
            this.stringBuilder = stringBuilder;
            this.inputParam = inputParam;
            FieldStudyMap = fieldStudyMap;
            this.useStudyLabel = useStudyLabel;
            this.Periodicity = periodicity;
        }

        #region IFormulaLayout Members

        public IReportLayout BuildReport(
            String[] securityList,
            IField[] fieldList,
            IReferenceResolver resolver )
        {
            // The table constructor throws ArgumentException when securityList or fieldList is
            // empty, so this call does too.
            IReportData dataList = new TADataPointTableReportData(
                securityList,
                fieldList,
                useSecurityLabel,
                useFieldLabel, 
                new OverrideStyleNone(),
                transpose,
                syntaxBuilder,
                stringBuilder,
                resolver,
                inputParam,
                FieldStudyMap,
                useStudyLabel,
                Periodicity
                );

            return new ReportLayoutAdaptor( dataList );
        }

        #endregion
    }
}
