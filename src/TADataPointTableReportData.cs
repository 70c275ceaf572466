/*
 * Computes, cell by cell, a grid with optional study, field and security labels around one formula
 * for each security and field pair. The indexer works in an untransposed x/y grid, with x across
 * fields and y down securities. When transpose is set it swaps column and row, so Columns and Rows
 * swap as well. Formula cells are built through the shared string builder in a fixed argument
 * order: security, field, study, the field's inputs, then periodicity. The study label row must be
 * read before the data cells, because GetStudy fills StudyIndex, which formula cells use to
 * reference their study label. Label cells give consistent results only when read in field order
 * from the first field.
 */
using System;
using System.Collections.Generic;
using Talrotro.Util;
using Talrotro.Util.Api.DataTypes;
using Talrotro.Util.Report;

namespace Talrotro.Excel.FormulaRendering
{
    public class TADataPointTableReportData : IReportData
    {
        private readonly string[] securityList;
        private readonly IField[] fieldList;
        private readonly String[] inputParam;
        private readonly bool useSecurityLabel;
        private readonly bool useFieldLabel;
        private readonly bool useStudyLabel;
        private readonly IOverrideStyle overrideStyle;
        private readonly bool transpose;
        private readonly IFormulaSyntaxBuilder syntaxBuilder;
        private readonly IFormulaStringBuilder stringBuilder;
        private readonly IReferenceResolver resolver;
        private readonly Dictionary<string, string> FieldStudyMap;
        /// <summary>
        /// State shared between successive GetStudy calls; it is reset when the first field's label
        /// cell is read.
        /// </summary>
        private string lastStudy = "";
        /// <summary>
        /// Maps a study name to the x of its first label column and is filled only by GetStudy; it
        /// stays empty when study labels are off, so formulas then use index 0.
        /// </summary>
        private Dictionary<string, int> StudyIndex = new Dictionary<string, int>();
        string Periodicity;

        public TADataPointTableReportData(
            string[] securityList,
            IField[] fieldList,
            bool useSecurityLabel,
            bool useFieldLabel,
            IOverrideStyle overrideStyle,
            bool transpose,
            IFormulaSyntaxBuilder syntaxBuilder,
            IFormulaStringBuilder stringBuilder,
            IReferenceResolver resolver,
            string[] inputParam,
            Dictionary<string, string> studyOutput,
            bool useStudyLabel,
            string periodicity)
        {
            // Both lists need at least one item; an empty one throws ArgumentException before any
            // field is set.
            if (securityList.Length == 0 || fieldList.Length == 0)
            {
                throw new ArgumentException("DataPointTableReportData list must contain at least 1 item.");
            }

            this.securityList = securityList;
            this.fieldList = fieldList;
            this.useSecurityLabel = useSecurityLabel;            
            this.useFieldLabel = useFieldLabel;
            this.overrideStyle = overrideStyle;
            this.transpose = transpose;
            this.syntaxBuilder = syntaxBuilder;
            this.stringBuilder = stringBuilder;
            this.resolver = resolver;
            this.FieldStudyMap = studyOutput;
            this.inputParam = inputParam;
            this.useStudyLabel = useStudyLabel;
            this.Periodicity = periodicity;
        }

        #region IReportData Members

        public int Columns
        {
            get
            {
                if (transpose)
                {
                    return GetRowCount();
                }
                else
                {
                    return GetColumnCount();
                }
            }
        }

        public int Rows
        {
            get
            {
                if (transpose)
                {
                    return GetColumnCount();
                }
                else
                {
                    return GetRowCount();
                }
            }
        }

        public Object this[int column, int row]
        {
            get
            {
                // x and y are the untransposed grid whatever the transpose setting; e.g. with
                // transpose, cell (column 3, row 1) maps to x 1, y 3.
                int x = transpose ? row : column;
                int y = transpose ? column : row;

                // When transposed, the argument offsets, which are built in x/y terms, go through
                // a ReferenceResolverTranspose made for this read.
                IReferenceResolver resolver = transpose
                    ? new ReferenceResolverTranspose(this.resolver)
                    : this.resolver;

                int firstFieldCol = FirstFieldColumn();

                // The header rows above the securities are subtracted: with field and study labels
                // on, y 2 gives security 0, while y 0 and 1 give negatives.
                int securityIndex = y - FirstSecurityRow() - StudyLabelRowCount();
                int fieldIndex = x - firstFieldCol;


                // top-left corner
                if (fieldIndex < 0 && securityIndex < 0)
                {
                    return string.Empty;
                }
                // The study label row is row 0, above the field label row when that is shown.
                if (useStudyLabel && y == 0 && fieldIndex > -1)
                {
                    // Corner cells of the study row have already returned empty above, because
                    // their securityIndex is negative too.
                    return GetStudy(fieldIndex,x);
                }

                // left of the table
                if (fieldIndex < 0)
                {
                    return securityList[securityIndex];
                }

                // above the table
                if (securityIndex < 0)
                {
                    // This is the field label row; with study labels on, the study row at y 0 was
                    // handled above, so this row sits at y 1.
                    return GetFieldColumn(fieldIndex).Mnemonic;
                }



                string security = securityList[securityIndex];
                IField field = GetFieldColumn(fieldIndex);
                // Inputs are read by fieldIndex, so inputParam needs an entry at each field
                // column's index.
                string inp = inputParam[fieldIndex];


                if (field.Mnemonic == "")
                {
                    // A field with an empty mnemonic leaves a blank cell with no formula.
                    return string.Empty;
                }
                // table immediately to the right of the fields
                if (IsTailTableColumn(fieldIndex))
                {
                    return overrideStyle.TailColumnValue(field);
                }

                // build the cell formula
                int studyIndex = 0;
                string studyType = string.Empty;
                // When the field has no study in the map, the lookup throws and studyType stays
                // empty with index 0; a study whose label column was never read keeps index 0 as
                // well.
                try {
                    studyType = FieldStudyMap[field.Mnemonic];
                    studyIndex = StudyIndex[studyType];

                } catch (Exception ) { };

                // The syntax supplies the formula name; the arguments are then added in this
                // order, and the resulting formula depends on it.
                IFormulaSyntax syntax = syntaxBuilder.Build(security, field.Mnemonic);
                stringBuilder.StartFormula(syntax.Name);
                AddSecurityArgument(resolver, y, security);
                AddFieldArgument(resolver, x, field);
                AddStudyArgument(resolver, studyIndex, studyType);
                AddInputArgument(inp);

                // The periodicity option is added last, after every input.
                AddPeriodicityOptions();

                return stringBuilder.EndFormula();
            }
        }

        private void AddPeriodicityOptions()
        {
            // A null or blank periodicity adds no option; otherwise it becomes, e.g., "Per=D" from " D ".
            string per = string.IsNullOrWhiteSpace(Periodicity) ? "" : "Per=" + Periodicity.Trim();
            if (per != "")
            {
                stringBuilder.AddParam(stringBuilder.MakeLiteral(per));
            }
        }

        /// <summary>
        /// A study name is returned only on its first column of a run, so consecutive fields with
        /// the same study share one label cell. The run starts afresh at the first field, so the
        /// label row reads the same each time.
        /// </summary>
        private string GetStudy(int index, int x)
        {
            string currStudy;
            if (index == 0) lastStudy = "";
            try
            {
                // Columns past fieldList throw here and fall back to lastStudy, so tail columns
                // show no label; fields missing from the map take the same path.
                IField field = fieldList[index];
                // A blank field gives a blank label and leaves lastStudy unchanged.
                if (field.Mnemonic == "") return string.Empty;

                currStudy = FieldStudyMap[field.Mnemonic];

            }
            catch (Exception)
            {
                currStudy = lastStudy;
            }

            if (lastStudy != currStudy)
            {
                lastStudy = currStudy;
                // A study that appears again after a different study keeps its first label column.
                StudyIndex.TryAdd(lastStudy, x);
                return lastStudy;
            }

            return string.Empty;
        }


        #endregion

        private int GetFieldColumnCount()
        {
            // Tail columns from the override style follow the fields; with OverrideStyleNone there
            // are none.
            return fieldList.Length + overrideStyle.TailColumnList.Length;
        }

        private bool IsTailTableColumn(int index)
        {
            int count = fieldList.Length;
            // Any index past the plain fields is a tail column.
            return index >= count;
        }

        private IField GetFieldColumn(int index)
        {
            if (IsTailTableColumn(index))
            {
                // The tail index is shifted down by the field count: with 4 fields, fieldIndex 5
                // reads tail column 1.
                return overrideStyle.TailColumnList[index - fieldList.Length];                
            }            
            
            return fieldList[index];            
        }
        /**
         * Returns the row in which the first security ticker will be printed.
         */

        private int FirstSecurityRow()
        {
            // This counts only the field label row; the study row is added separately through
            // StudyLabelRowCount.
            return useFieldLabel ? 1 : 0;
        }

        /**
         * Returns the column in which the first field will be printed.
         */

        private int FirstFieldColumn()
        {
            return useSecurityLabel ? 1 : 0;
        }

        private int StudyLabelRowCount()
        {
            return useStudyLabel ? 1 : 0;
        }

        private int GetColumnCount()
        {
            // E.g. security labels on and 4 fields with no tail give 5 columns.
            return FirstFieldColumn() + GetFieldColumnCount();
        }

        private int GetRowCount()
        {
            // E.g. 3 securities with both field and study labels give 5 rows.
            return FirstSecurityRow() + securityList.Length + StudyLabelRowCount();
        }

        private void AddSecurityArgument(IReferenceResolver resolver, int y, string security)
        {
            // With security labels, the argument references the ticker in column 0 of this row;
            // otherwise the ticker goes in as a literal.
            string resolvedReference = useSecurityLabel
                ? resolver.Resolve(new Offset(0, y), false, true)
                : stringBuilder.MakeLiteral(security);
            stringBuilder.AddParam(resolvedReference);
        }

        private void AddStudyArgument(IReferenceResolver resolver, int x, string studyType)
        {
            // The study's entry in StudyIndex points the reference at its first label cell in row
            // 0; without study labels the study name goes in as a literal, which stays empty when
            // the field has no study.
            string resolvedReference = useStudyLabel
                  ? resolver.Resolve(new Offset(x, 0), true, false)
                : stringBuilder.MakeLiteral(studyType);
            stringBuilder.AddParam(resolvedReference);
        }

        private void AddInputArgument(string input)
        {
            // Each comma-separated piece becomes its own literal parameter, e.g. "14,3" adds "14"
            // and then "3".
            foreach (string inp in input.Split(','))
            {
                stringBuilder.AddParam(stringBuilder.MakeLiteral(inp));
            }
        }

        private void AddFieldArgument(
        IReferenceResolver resolver,
            int x,
            IField field)
        {
            // The field label row is row 1 when the study row sits above it, else row 0.
            string resolvedReference = useFieldLabel
                  ? resolver.Resolve(new Offset(x, StudyLabelRowCount()), true, false)
                : stringBuilder.MakeLiteral(field.Mnemonic);
            stringBuilder.AddParam(resolvedReference);
        }
    }
}
