/*
 * Presents a grid of securities against fields as report cells, where each interior cell holds a
 * formula string for one security and one field. The row and column counts come from the two
 * lists, plus an optional label column for securities and an optional label row for fields. With
 * transpose set, the indexer and the Rows and Columns counts swap the two axes, and references are
 * resolved through a transposing wrapper. Each formula is built on the one shared string builder
 * in a fixed order: StartFormula, the security, field and optional fill arguments, the override
 * style's parameters, then EndFormula. Because that builder is shared, cells must be read one at a
 * time.
 */
using System;
using System.Linq;
using Talrotro.Util;
using Talrotro.Util.Api.DataTypes;
using Talrotro.Util.Report;

namespace Talrotro.Excel.FormulaRendering
{
    public class DataPointTableReportData : IReportData
    {
        private readonly string[] securityList;
        private readonly IField[] fieldList;

        private readonly bool useSecurityLabel;
        private readonly bool useFieldLabel;
        /// <summary>
        /// Only this flag decides whether a Fill argument is emitted; the substitution string
        /// itself is not checked.
        /// </summary>
        private readonly bool errorSubstitutionSet;
        private readonly string errorSubstitutionString;
        /// <summary>
        /// Supplies extra tail columns after the fields, and appends override parameters to every
        /// formula cell.
        /// </summary>
        private readonly IOverrideStyle overrideStyle;

        private readonly bool transpose;
        private readonly IFormulaSyntaxBuilder syntaxBuilder;
        private readonly IFormulaStringBuilder stringBuilder;
        private readonly IReferenceResolver resolver;

        public DataPointTableReportData(
            string[] securityList,
            IField[] fieldList,
            bool useSecurityLabel,
            bool useFieldLabel,
            bool errorSubstitutionSet,
            string errorSubstitutionString,
            IOverrideStyle overrideStyle,
            bool transpose,
            IFormulaSyntaxBuilder syntaxBuilder,
            IFormulaStringBuilder stringBuilder,
            IReferenceResolver resolver)
        {
            // Both lists need at least one item. The check reads Length, so a null list fails here
            // with a NullReferenceException instead of the ArgumentException.
            if (securityList.Length == 0 || fieldList.Length == 0)
            {
                throw new ArgumentException("DataPointTableReportData list must contain at least 1 item.");
            }

            this.securityList = securityList;
            this.fieldList = fieldList;

            this.useSecurityLabel = useSecurityLabel;
            this.useFieldLabel = useFieldLabel;
            this.errorSubstitutionSet = errorSubstitutionSet;
            this.errorSubstitutionString = errorSubstitutionString;
            this.overrideStyle = overrideStyle;

            this.transpose = transpose;
            this.syntaxBuilder = syntaxBuilder;
            this.stringBuilder = stringBuilder;
            this.resolver = resolver;
        }

        #region IReportData

        /// <summary>
        /// Untransposed, this is the optional label column plus the field and tail columns. For
        /// example, a security label, 3 fields and no tail columns give 4 columns; when transposed,
        /// the same grid reports 3 columns, the untransposed row count.
        /// </summary>
        public int Columns
        {
            get
            {
                if (transpose)
                {
                    return this.GetRowCount();
                }

                return this.GetColumnCount();
            }
        }

        public int Rows
        {
            get
            {
                if (transpose)
                {
                    return this.GetColumnCount();
                }

                return this.GetRowCount();
            }
        }

        /// <summary>
        /// Coordinates are first mapped back to the untransposed grid, then shifted past the label
        /// column and row. With both labels on, 2 securities and 3 fields, cell (0,0) is the empty
        /// corner, column 0 holds security names and row 0 holds mnemonics. Cell (2,1) maps to
        /// securityList[0] with fieldList[1].
        /// </summary>
        public object this[int column, int row]
        {
            get
            {
                int effectiveColumn = transpose ? row : column;
                int effectiveRow = transpose ? column : row;

                IReferenceResolver effectiveResolver = this.resolver;
                if (transpose)
                {
                    // The argument offsets below are computed in untransposed coordinates, so when
                    // transposed they are resolved through this wrapper around the given resolver.
                    effectiveResolver = new ReferenceResolverTranspose(this.resolver);
                }

                int firstFieldColumn = FirstFieldColumn();
                int fieldListSecurityRow = effectiveRow - FirstSecurityRow();
                int fieldListColumn = effectiveColumn - firstFieldColumn;
                // This is the untransposed column of the first tail column, just past the last
                // field. For example, a label column and 3 fields give 4.
                int tailListColumn = firstFieldColumn + fieldList.Length;

                // Both offsets are negative only when both labels are on, which happens at the
                // corner cell.
                if (fieldListSecurityRow < 0 && fieldListColumn < 0)
                {
                    return string.Empty;
                }

                // This is the security label column; the row offset is non-negative here because
                // the corner case already returned.
                if (fieldListColumn < 0)
                {
                    return securityList[fieldListSecurityRow];
                }

                // This is the field label row; a tail column is headed by the mnemonic of its tail
                // field.
                if (fieldListSecurityRow < 0)
                {
                    IField column0Field = GetFieldColumn(fieldListColumn);
                    System.Diagnostics.Debug.Assert(column0Field != null);
                    return column0Field.Mnemonic;
                }

                // Lookup the column and security names.
                string security = securityList[fieldListSecurityRow];
                IField field = GetFieldColumn(fieldListColumn);

                System.Diagnostics.Debug.Assert(field != null);
                // Tail cells hold whatever the override style returns instead of a formula, and
                // they return before the shared builder is started.
                if (IsTailTableColumn(fieldListColumn))
                {
                    return overrideStyle.TailColumnValue(field);
                }

                // Create the syntax
                IFormulaSyntax syntax = syntaxBuilder.Build(security, field.Mnemonic);

                this.stringBuilder.StartFormula(syntax.Name);
                this.AddSecurityArgument(effectiveResolver, effectiveRow, security);
                this.AddFieldArgument(effectiveResolver, effectiveColumn, field);
                this.AddFillArgument(effectiveResolver, errorSubstitutionString);

                // Tail column overrides can reference 1-2 headers to display result.
                ReferenceResolverOffset tableTailHeaderRowReferenceAddressResolver = new ReferenceResolverOffset(effectiveResolver, new Offset(tailListColumn, 0));
                ReferenceResolverOffset tableTailHeaderRowDataRowReferenceAddressResolver = new ReferenceResolverOffset(effectiveResolver, new Offset(tailListColumn, effectiveRow));
                overrideStyle.AddOverrideParameters(
                    field,
                    this.stringBuilder,
                    useFieldLabel,
                    tableTailHeaderRowReferenceAddressResolver,
                    tableTailHeaderRowDataRowReferenceAddressResolver);

                return this.stringBuilder.EndFormula();
            }
        }

        #endregion IReportData

        #region Column Operations

        private int GetFieldColumnCount()
        {
            // Counts field-axis columns without the security label column, so tail columns are
            // included.
            return (this.fieldList.Length + overrideStyle.TailColumnList.Length);
        }

        /// <summary>
        /// Indexes count from the first field column, so any index at or past fieldList.Length is a
        /// tail column.
        /// </summary>
        private bool IsTailTableColumn(int index)
        {
            int fieldColumnCount = this.fieldList.Length;
            return index >= fieldColumnCount;
        }

        /// <summary>
        /// For example, with 3 fields, index 4 maps to TailColumnList[1].
        /// </summary>
        private IField GetFieldColumn(int index)
        {
            if (IsTailTableColumn(index))
            {
                return overrideStyle.TailColumnList[index - this.fieldList.Length];
            }

            return this.fieldList[index];
        }

        #endregion Column Operations

        #region Row + Column Operations

        private int FirstSecurityRow()
        {
            // The field label row, when present, is row 0, so it pushes every security down by one
            // row.
            return this.useFieldLabel ? 1 : 0;
        }

        private int FirstFieldColumn()
        {
            return this.useSecurityLabel ? 1 : 0;
        }

        private int GetColumnCount()
        {
            return FirstFieldColumn() + GetFieldColumnCount();
        }

        private int GetRowCount()
        {
            return FirstSecurityRow() + this.securityList.Length;
        }

        #endregion Row + Column Operations

        #region Params

        /// <summary>
        /// With security labels on, the argument refers to the label cell in column 0 of
        /// untransposed row y instead of holding a literal. The formula therefore follows whatever
        /// that label cell contains.
        /// </summary>
        private void AddSecurityArgument(IReferenceResolver resolver, int y, string security)
        {
            string securityArg = this.useSecurityLabel
                ? resolver.Resolve(new Offset(0, y), fromColName: false, fromRowName: true)
                : this.stringBuilder.MakeLiteral(security);

            this.stringBuilder.AddParam(securityArg);
        }

        /// <summary>
        /// With field labels on, the argument refers to the header cell in row 0 of untransposed
        /// column x instead of holding a literal mnemonic.
        /// </summary>
        private void AddFieldArgument(IReferenceResolver resolver, int x, IField field)
        {
            string fieldArg = this.useFieldLabel
                ? resolver.Resolve(new Offset(x, 0), fromColName: true, fromRowName: false)
                : this.stringBuilder.MakeLiteral(field.Mnemonic);

            this.stringBuilder.AddParam(fieldArg);
        }

        /// <summary>
        /// Adds one literal made of "Fill=" followed by the substitution text, but only when
        /// errorSubstitutionSet is true; otherwise the formula gets no fill argument.
        /// </summary>
        private void AddFillArgument(IReferenceResolver resolver, string errorSubstitutionString)
        {
            if (errorSubstitutionSet)
            {
                string fillExpression = "Fill=" + errorSubstitutionString;
                string fillArgument = this.stringBuilder.MakeLiteral(fillExpression);

                this.stringBuilder.AddParam(fillArgument);
            }
        }

        #endregion Params
    }
}
