/*
 * Lays out one block for each security and syntax builder pair. Each block holds optional
 * security, named argument, joined field list and field label cells plus one formula cell.
 * Values(index) sizes a fresh storage grid, renders that block into it through Render and
 * RenderFields, and returns it wrapped in a ReportDataAdaptor. The formula's arguments reference
 * the label cells through a resolver built from the block's TopLeft. Blocks sit side by side, or
 * stacked when transposed, with one spare line between them. fieldLabelLength is fixed in the
 * constructor and sets both the block size and how many labels RenderFields writes, so the two
 * must agree.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Talrotro.Util;
using Talrotro.Util.Api.DataTypes;
using Talrotro.Util.Report;

namespace Talrotro.Excel.FormulaRendering
{

    public class TAHistoryReportLayout : IReportLayout
    {
        private readonly string[] securities;
        private readonly IField[] fields;
        private readonly IFormulaSyntaxBuilder[] builders;
        private readonly IReferenceResolver resolver;
        private readonly IFormulaStringBuilder formulaStringBuilder;
        private readonly bool transpose;
        private readonly bool useDateLabel;
        private readonly DateFormat? dateFormat;
        private readonly bool useSecurityLabels;
        private readonly bool useFieldLabels;
        private readonly string namedArgForReference;
        private readonly int fieldLabelLength;
        private readonly bool isIntradayRaw;
        private readonly bool showConditionCodes;
        private readonly bool showExchangeCode;
        private readonly bool showBrokerCodes;
        private readonly bool showRPSCodes;
        private readonly bool showRPTParty;
        private readonly bool showRPTContra;
        /// <summary>
        /// Grid for the block being rendered; Values replaces it on every call before Render writes
        /// into it.
        /// </summary>
        private object[,] storage;
        /// <summary>
        /// Field mnemonics joined by commas, e.g. "A,B"; this string goes to the syntax builder and
        /// into the intraday joined field list cell.
        /// </summary>
        private string assembledFields;
        /// <summary>
        /// Number of Date and Period labels ahead of the field labels, from 0 to 2; field
        /// references skip past them.
        /// </summary>
        private int fieldReferenceOffset;
        /// <summary>
        /// Intraday raw labels in the order RenderFields writes them; the first three always show.
        /// </summary>
        private static readonly String[] intradayRawHeaders = new String[] {
            "Type", "Price", "Size", "Condition Codes", "Exchange Code", "Broker Buy Code", "Broker Sell Code",
            "RPS Code", "RPT Party", "RPT Contra"
        };

        /// <summary>
        /// Uses no named argument reference and no intraday raw layout.
        /// </summary>
        public TAHistoryReportLayout(
            string[] securities,
            IField[] fields,
            IFormulaSyntaxBuilder[] builders,
            IReferenceResolver resolver,
            IFormulaStringBuilder formulaStringBuilder,
            bool transpose,
            bool useDateLabel,
            DateFormat? dateFormat,
            bool useSecurityLabels,
            bool useFieldLabels
            ) : this(securities, fields, builders, resolver, formulaStringBuilder, transpose, useDateLabel, dateFormat, useSecurityLabels, useFieldLabels, null, false, false, false, false, false, false, false)
        {
        }

        /// <summary>
        /// Intraday raw layout without a named argument reference.
        /// </summary>
        public TAHistoryReportLayout(
            string[] securities,
            IField[] fields,
            IFormulaSyntaxBuilder[] builders,
            IReferenceResolver resolver,
            IFormulaStringBuilder formulaStringBuilder,
            bool transpose,
            bool useDateLabel,
            DateFormat? dateFormat,
            bool useSecurityLabels,
            bool useFieldLabels,
            bool isIntradayRaw,
            bool showConditionCodes,
            bool showExchangeCode,
            bool showBrokerCodes,
            bool showRPSCodes,
            bool showRPTParty,
            bool showRPTContra
            ) : this(securities, fields, builders, resolver, formulaStringBuilder, transpose, useDateLabel, dateFormat, useSecurityLabels, useFieldLabels, null, isIntradayRaw, showConditionCodes, showExchangeCode, showBrokerCodes, showRPSCodes, showRPTParty, showRPTContra)
        {
        }

        /// <summary>
        /// Named argument reference without the intraday raw layout.
        /// </summary>
        public TAHistoryReportLayout(
            string[] securities,
            IField[] fields,
            IFormulaSyntaxBuilder[] builders,
            IReferenceResolver resolver,
            IFormulaStringBuilder formulaStringBuilder,
            bool transpose,
            bool useDateLabel,
            DateFormat? dateFormat,
            bool useSecurityLabels,
            bool useFieldLabels,
            string namedArgForReference
            ) : this(securities, fields, builders, resolver, formulaStringBuilder, transpose, useDateLabel, dateFormat, useSecurityLabels, useFieldLabels, namedArgForReference, false, false, false, false, false, false, false)
        {
        }

        public TAHistoryReportLayout(
            string[] securities,
            IField[] fields,
            IFormulaSyntaxBuilder[] builders,
            IReferenceResolver resolver,
            IFormulaStringBuilder formulaStringBuilder,
            bool transpose,
            bool useDateLabel,
            DateFormat? dateFormat,
            bool useSecurityLabels,
            bool useFieldLabels,
            string namedArgForReference,
            bool isIntradayRaw,
            bool showConditionCodes,
            bool showExchangeCode,
            bool showBrokerCodes,
            bool showRPSCodes,
            bool showRPTParty,
            bool showRPTContra
            )
        {
            this.securities = securities;
            this.fields = fields;
            this.builders = builders;
            this.resolver = resolver;
            this.formulaStringBuilder = formulaStringBuilder;
            this.transpose = transpose;
            this.useDateLabel = useDateLabel;
            this.dateFormat = dateFormat;
            this.useSecurityLabels = useSecurityLabels;
            this.useFieldLabels = useFieldLabels;
            this.namedArgForReference = namedArgForReference;
            this.isIntradayRaw = isIntradayRaw;
            this.showConditionCodes = showConditionCodes;
            this.showExchangeCode = showExchangeCode;
            this.showBrokerCodes = showBrokerCodes;
            this.showRPSCodes = showRPSCodes;
            this.showRPTParty = showRPTParty;
            this.showRPTContra = showRPTContra;

            if (this.isIntradayRaw)
            {
                this.fieldLabelLength = intradayRawHeaders.Length - 7; //exclude condition, exchange, broker buy and sell, RPS, RPT party and contra code label
                
                // Each shown code adds its label, and broker codes add two for buy and sell; e.g.
                // condition and broker codes on give 3 + 1 + 2 = 6.
                if (this.showConditionCodes) this.fieldLabelLength++;
                if (this.showExchangeCode) this.fieldLabelLength++;
                if (this.showBrokerCodes) this.fieldLabelLength += 2;
                if (this.showRPSCodes) this.fieldLabelLength++;
                if (this.showRPTParty) this.fieldLabelLength++;
                if (this.showRPTContra) this.fieldLabelLength++;
            }
            else
            {
                // Otherwise there is one label per field.
                this.fieldLabelLength = this.fields.Length;
            }

            // Date comes first for these formats, including a null format. BOTH_DATE_ON_NEW_LINE
            // passes this test and the next one, adding both Date and Period. E.g. 4 fields with
            // that format give 6 labels and offset 2. Any other format adds nothing.
            if (this.useDateLabel &&
                (this.dateFormat == DateFormat.DATE_IN_SAME_COLUMN ||
                 this.dateFormat == DateFormat.BOTH_DATE_ON_NEW_LINE ||
                 this.dateFormat == null))
            {
                fieldLabelLength++;
                fieldReferenceOffset++;
            }

            if (this.useDateLabel &&
                (this.dateFormat == DateFormat.BOTH_PERIOD_ON_NEW_LINE ||
                    this.dateFormat == DateFormat.BOTH_DATE_ON_NEW_LINE))

            {
                fieldLabelLength++;
                fieldReferenceOffset++;
                // add a spot for Period too
            }

            // Joined once here; every block uses the same string.
            StringBuilder assembly = new StringBuilder();
            bool first = true;
            foreach (IField field in fields)
            {
                if (!first) assembly.Append(",");
                assembly.Append(field.Mnemonic);
                first = false;
            }

            this.assembledFields = assembly.ToString();
        }

        #region IReportLayout Members

        public int Count
        {
            // One block for every security and builder pair, e.g. 2 securities and 3 builders give
            // 6; with no builders the count is 0.
            get { return securities.Length*builders.Length; }
        }

        /// <summary>
        /// Each block moves past the previous block's span plus one spare line: with HorizontalSpan
        /// 5, block 2 starts at column 12; transposed blocks move down by VerticalSpan + 1 rows
        /// instead.
        /// </summary>
        public Offset TopLeft(int index)
        {
            Offset offset;
            if (transpose)
            {
                offset = new Offset(0, index*(VerticalSpan + 1));
            }
            else
            {
                offset = new Offset(index*(HorizontalSpan + 1), 0);
            }

            return offset;
        }

        public IReportData Values(int index)
        {
            // Start with one formula row and one column; each header row shown above the labels
            // adds to rowCount.
            int rowCount = 1; // formula row
            int colCount = 1; // formula column
            if (useSecurityLabels)
            {
                rowCount++; // security mnemonic row / column
            }
            if (useFieldLabels)
            {
                if (IsNamedArgumentReferenceRequired())
                {
                    rowCount++; // named arg reference row / col
                }
                if (isIntradayRaw)
                {
                    rowCount++; // joined field list row
                }
            }

            if (transpose)
            {
                if (useFieldLabels)
                {
                    // Transposed labels run down column 0, with the formula in column 1 beside the
                    // first label, so the labels add fieldLabelLength - 1 rows and one column;
                    // e.g. security labels and 4 field labels give 2 + 4 - 1 = 5 rows by 2
                    // columns.
                    rowCount = rowCount + (this.fieldLabelLength) - 1; // field list row "Type"

                    colCount = colCount + 1; // field list colum
                }
            }
            else
            {
                // Untransposed labels fill one row across, so the block is fieldLabelLength wide,
                // with the formula under the first label.
                if (useFieldLabels)
                {
                    rowCount++; // field list row
                    colCount = HorizontalSpan;
                }
            }

            // setup data storage
            storage = new object[rowCount,colCount];

            // render formula
            Offset offset = TopLeft(index);
            // Render builds its references from block-relative offsets and resolves them through
            // origin, which is built from TopLeft(index) and the shared resolver.
            ReferenceResolverOffset origin = new ReferenceResolverOffset(resolver, offset);
            Render(index, origin);

            // pass the storage array in on a IReportData implementation
            return new ReportDataAdaptor(storage);
        }

        private int HorizontalSpan
        {
            // Block width when untransposed: one column per label.
            get { return this.fieldLabelLength; }
        }

        /// <summary>
        /// Block height when transposed: the labels plus each header row shown above them, matching
        /// the row count Values allocates.
        /// </summary>
        private int VerticalSpan
        {
            get
            {
                int len = 0;
                if (useSecurityLabels)
                {
                    len += 1;
                }
                if (useFieldLabels && IsNamedArgumentReferenceRequired())
                {
                    len += 1;
                }
                if (useFieldLabels && isIntradayRaw)
                {
                    len += 1;
                }

                return this.fieldLabelLength + len;
            }
        }

        #endregion

        /// <summary>
        /// Writes the header cells top down in column 0, then the labels, then the formula. row and
        /// col end on the formula cell, and the argument references are worked back from them.
        /// </summary>
        private void Render(int index, ReferenceResolverOffset origin)
        {
            // assume the origin is going to be rewritten by the index assumption so 0,0
            
            int row = 0;
            int col = 0;

            // Blocks for one security are consecutive: with 3 builders, index 4 uses security 1.
            String security = securities[index/builders.Length];

            if (useSecurityLabels)
            {
                storage[row++, col] = security;
            }

            // The syntax is built from the whole joined field list, not from one field.
            IFormulaSyntax syntax = Builder(index).Build(security, this.assembledFields);

            if (useFieldLabels)
            {
                if (IsNamedArgumentReferenceRequired()) // Event Types option has a subtle row/col switch here...
                {
                    int namedArgIndex = NamedArgumentIndex(syntax);
                    // If the syntax has no such option the cell stays empty, but the row is still
                    // used, so the layout matches what Values allocated.
                    if (namedArgIndex != -1)
                    {
                        KeyValuePair<string, string> pair = syntax.OptionArg(namedArgIndex);
                        storage[row, col] = string.Format("{0}={1}", pair.Key, pair.Value);
                    }
                    row++;
                }

                if (isIntradayRaw)
                {
                    storage[row, col] = this.assembledFields;
                    row++;
                }

                if (transpose)
                {
                    // Transposed labels go down column 0 and col moves to 1 for the formula, while
                    // row stays on the first label row; untransposed labels go across this row,
                    // and row moves to the formula row below.
                    RenderFields(row, col++, 1, 0);
                }
                else
                {
                    RenderFields(row++, col, 0, 1);
                }
            }

            formulaStringBuilder.StartFormula(syntax.Name);

            // Fixed args
            for (int i = 0; i < syntax.FixedCount; i++)
            {
                // The first fixed argument points at the security cell at the block's origin.
                if (i == 0 && useSecurityLabels)
                {
                    formulaStringBuilder.AddParam(origin.Resolve(new Offset(0, 0), true, true));
                }
                        // This i == 1 is a special condition that the column references of complex
                        // syntaxes (like FRC with columns from a square area) assumes
                else if (i == 1 && useFieldLabels)
                {
                    if (transpose && !isIntradayRaw)
                    {
                        // Transposed: column 0, starting at the first field label past Date and
                        // Period; e.g. row 2 with offset 1 and 3 fields gives rows 3 to 5.
                        formulaStringBuilder.AddParam(origin.ResolveRange(new Offset(col - 1, row + fieldReferenceOffset),
                        new Offset(col - 1, row + fieldReferenceOffset + fields.Length - 1), true, true));
                    }
                    else if (isIntradayRaw)
                    {
                        // In the intraday case, this references the cell holding the joined field
                        // list, two rows above the formula, or one row up in the label column when
                        // transposed.
                        formulaStringBuilder.AddParam(origin.Resolve(transpose ? new Offset(col - 1, row - 1) : new Offset(col, row - 2), true, true));

                    }
                    else
                    {
                        // Untransposed: the label row just above the formula, starting at the
                        // first field past Date and Period; e.g. offset 1 and 3 fields give
                        // columns 1 to 3.
                        formulaStringBuilder.AddParam(origin.ResolveRange(new Offset(col + fieldReferenceOffset, row - 1),
                        new Offset(col + fieldReferenceOffset + fields.Length - 1, row - 1), true, true));
                    }
                }
                else
                {
                    // Any other fixed argument goes in as a literal from the syntax, as do the
                    // first two when their labels are off.
                    string arg = syntax.FixedArg(i);
                    formulaStringBuilder.AddParam(formulaStringBuilder.MakeLiteral(arg));
                }
            }

            // Option args
            for (int i = 0; i < syntax.OptionCount; i++)
            {
                KeyValuePair<string, string> pair = syntax.OptionArg(i);
                // The option named by namedArgForReference references its own cell instead of
                // repeating the literal.
                if (useFieldLabels && IsNamedArgumentReferenceRequired() && namedArgForReference == pair.Key)
                {
                    // The joined field list row, when there is one, sits between it and the labels.
                    if (transpose)
                    {
                        formulaStringBuilder.AddParam(origin.Resolve(new Offset(col - 1, isIntradayRaw ? row - 2 : row - 1), true, true));
                    }
                    else
                    {
                        formulaStringBuilder.AddParam(origin.Resolve(new Offset(col, isIntradayRaw ? row - 3 : row - 2), true, true));
                    }
                }
                else
                {
                    // Other options go in as literal Key=Value text.
                    string arg = string.Format("{0}={1}", pair.Key, pair.Value);
                    formulaStringBuilder.AddParam(formulaStringBuilder.MakeLiteral(arg));
                }
            }

            // The finished formula is stored at the row and col reached above.
            storage[row, col] = formulaStringBuilder.EndFormula();
        }

        /// <summary>
        /// Writes labels from the start cell, stepping by moveRow and moveCol. Date comes first and
        /// then Period, each when the format calls for it, followed by the intraday headers or the
        /// field mnemonics. The tests mirror the constructor's, so the number written equals
        /// fieldLabelLength.
        /// </summary>
        private void RenderFields(int startRow, int startCol, int moveRow, int moveCol)
        {
            int row = startRow;
            int col = startCol;
            if (this.useDateLabel)
            {
                if (this.dateFormat == DateFormat.DATE_IN_SAME_COLUMN ||
                    this.dateFormat == DateFormat.BOTH_DATE_ON_NEW_LINE ||
                    this.dateFormat == null)
                {
                    storage[row, col] = "Date";
                    row += moveRow;
                    col += moveCol;
                }

                if (this.dateFormat == DateFormat.BOTH_PERIOD_ON_NEW_LINE ||
                    this.dateFormat == DateFormat.BOTH_DATE_ON_NEW_LINE)
                {
                    storage[row, col] = "Period";
                    row += moveRow;
                    col += moveCol;
                }
            }

            if (isIntradayRaw)
            {
                // Type, Price and Size always show; each code label shows with its flag.
                bool[] shown = { true, true, true, showConditionCodes, showExchangeCode, showBrokerCodes, showBrokerCodes, showRPSCodes, showRPTParty, showRPTContra };
                // shown lists brokers twice, for buy and sell, to stay in step with the header
                // array.
                for (int i = 0; i < intradayRawHeaders.Length; i++)
                {
                    if (shown[i])
                    {
                        storage[row, col] = intradayRawHeaders[i];
                        row += moveRow;
                        col += moveCol;
                    }
                }

                // Intraday raw blocks show these headers instead of the field mnemonics.
                return;
            }

            foreach (IField field in fields)
            {
                storage[row, col] = field.Mnemonic;
                row += moveRow;
                col += moveCol;
            }
        }


        /// <summary>
        /// Returns the index of the first option whose key equals namedArgForReference, or -1 when
        /// none does.
        /// </summary>
        private int NamedArgumentIndex(IFormulaSyntax syntax)
        {
            int index = -1;
            for (int i = 0; i < syntax.OptionCount; i++)
            {
                KeyValuePair<string, string> arg = syntax.OptionArg(i);
                if (arg.Key == namedArgForReference)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// True only when a constructor was given a non-null name.
        /// </summary>
        private bool IsNamedArgumentReferenceRequired()
        {
            return namedArgForReference != null;
        }

        /// <summary>
        /// Builders cycle fastest across indexes: index 4 with 3 builders uses builder 1.
        /// </summary>
        private IFormulaSyntaxBuilder Builder(int index)
        {
            return builders[index%builders.Length];
        }
    }
}
