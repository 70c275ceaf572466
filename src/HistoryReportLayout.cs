/*
 * Lays out one history report block for each pairing of a security with a formula syntax builder.
 * Each block is a set of label cells plus one formula cell whose arguments point back at those
 * labels. For each index, TopLeft gives the block's sheet offset, and Values fills a new object
 * array through Render and RenderFields and wraps it. The constructor sets the field-axis length
 * from the fields or intraday-raw headers, plus any date label cells. With showOnlyOneDateColumn,
 * blocks after the first drop their date cells by changing that shared length. Results therefore
 * depend on visiting index 0 and then index 1 before later indexes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Talrotro.OfficeTools.Function.Metadata;
using Talrotro.Util;
using Talrotro.Util.Api.DataTypes;
using Talrotro.Util.Report;

namespace Talrotro.Excel.FormulaRendering
{
    public class HistoryReportLayout : IReportLayout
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
        private readonly bool isIntradayRaw;
        private readonly bool showConditionCodes;
        private readonly bool showExchangeCode;
        private readonly bool showBrokerCodes;
        private readonly bool showRPSCodes;
        private readonly bool showRPTParty;
        private readonly bool showRPTContra;
        private readonly bool showRPTRemuneration;
        private readonly bool showRPTAtsIndicator;
        private readonly bool showBICMICCodes;

        private readonly bool showOnlyOneDateColumn;
        /// <summary>
        /// Set only when showOnlyOneDateColumn is true, and null otherwise; Render reads these only
        /// in that mode.
        /// </summary>
        private readonly string showDatesKey;
        private readonly string showDatesFalseValue;

        private readonly bool showType;
        private readonly bool showPrice;
        private readonly bool showSize;
        private readonly bool showTradeTime;
        private readonly bool showTradeYield;
        private readonly bool showActionCodes;
        private readonly bool showIndicatorCodes;
        private readonly bool showUpfrontPrice;
        private readonly bool showSpread;
        /// <summary>
        /// Counts the label cells along the field axis: the fields or intraday headers plus zero to
        /// two date cells. AdjustMembersOneDate shrinks and restores this count.
        /// </summary>
        private int fieldLabelLength;
        /// <summary>
        /// Holds the block being rendered. Each Values call replaces it, and Render and
        /// RenderFields write into it.
        /// </summary>
        private object[,] storage;
        /// <summary>
        /// Holds the mnemonics joined with commas, so fields A and B give "A,B". Every syntax
        /// builder receives this as its field text, and intraday-raw blocks also write it into a
        /// cell.
        /// </summary>
        private string assembledFields;
        /// <summary>
        /// Counts the date label cells that come before the field labels, so field-range references
        /// can skip them.
        /// </summary>
        private int fieldReferenceOffset;
        /// <summary>
        /// True while both counters are reduced for blocks after the first; while true, it also
        /// stops RenderFields from writing date labels.
        /// </summary>
        private bool adjustedValues;

        /// <summary>
        /// Has no named-argument reference and turns off every intraday-raw and show flag, passing
        /// only showOnlyOneDateColumn through.
        /// </summary>
        public HistoryReportLayout(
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
            bool showOnlyOneDateColumn) : this(
            securities,
            fields,
            builders,
            resolver,
            formulaStringBuilder,
            transpose,
            useDateLabel,
            dateFormat,
            useSecurityLabels,
            useFieldLabels,
            null,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            showOnlyOneDateColumn,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false)
        { }

        /// <summary>
        /// Passes the intraday-raw and show flags through, with no named-argument reference and
        /// showOnlyOneDateColumn false.
        /// </summary>
        public HistoryReportLayout(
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
            bool showRPTContra,
            bool showRPTRemuneration,
            bool showRPTAtsIndicator,
            bool showBICMICCodes,
            bool showType,
            bool showPrice,
            bool showSize,
            bool showTradeTime,
            bool showTradeYield,
            bool showActionCodes,
            bool showIndicatorCodes,
            bool showUpfrontPrice,
            bool showSpread) : this(
            securities,
            fields,
            builders,
            resolver,
            formulaStringBuilder,
            transpose,
            useDateLabel,
            dateFormat,
            useSecurityLabels,
            useFieldLabels,
            null,
            isIntradayRaw,
            showConditionCodes,
            showExchangeCode,
            showBrokerCodes,
            showRPSCodes,
            showRPTParty,
            showRPTContra,
            showRPTRemuneration,
            showRPTAtsIndicator,
            showBICMICCodes,
            false,
            showType,
            showPrice,
            showSize,
            showTradeTime,
            showTradeYield,
            showActionCodes,
            showIndicatorCodes,
            showUpfrontPrice,
            showSpread)
        { }

        /// <summary>
        /// Passes the named-argument reference through and leaves every other flag false.
        /// </summary>
        public HistoryReportLayout(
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
            string namedArgForReference) : this(
            securities,
            fields,
            builders,
            resolver,
            formulaStringBuilder,
            transpose,
            useDateLabel,
            dateFormat,
            useSecurityLabels,
            useFieldLabels,
            namedArgForReference,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false)
        { }

        public HistoryReportLayout(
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
            bool showRPTContra,
            bool showRPTRemuneration,
            bool showRPTAtsIndicator,
            bool showBICMICCodes,
            bool showOnlyOneDateColumn,
            bool showType,
            bool showPrice,
            bool showSize,
            bool showTradeTime,
            bool showTradeYield,
            bool showActionCodes,
            bool showIndicatorCodes,
            bool showUpfrontPrice,
            bool showSpread)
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

            // In intraday-raw mode, the headers built from the enabled flags replace field
            // mnemonics as labels, so the label count comes from those flags rather than from
            // fields.
            if (this.isIntradayRaw)
            {
                FillIntradayRawHeaderList();
                fieldLabelLength = intradayRawHeaders.Count;
            }
            else
            {
                fieldLabelLength = this.fields.Length;
            }

            // YearMonth adds two cells, Date and Period, while Month or no format adds Date and
            // Year adds Period. For example, YearMonth with 3 fields gives fieldLabelLength 5 and
            // fieldReferenceOffset 2.
            if (this.useDateLabel)
            {
                IncrementVariablesForDates();
            }

            StringBuilder assembledFieldsBuilder = new StringBuilder();
            bool first = true;
            foreach (IField field in fields)
            {
                if (!first)
                {
                    assembledFieldsBuilder.Append(",");
                }

                assembledFieldsBuilder.Append(field.Mnemonic);
                first = false;
            }

            assembledFields = assembledFieldsBuilder.ToString();

            this.showOnlyOneDateColumn = showOnlyOneDateColumn;
            // The key and false value start in standard form and are mapped to display form by the
            // history metadata. Render compares option keys against the mapped key and substitutes
            // the mapped value.
            if (this.showOnlyOneDateColumn)
            {
                this.showDatesKey = "ShowDates";
                this.showDatesFalseValue = bool.FalseString;

                FunctionMetadata metadata = new FunctionMetadataHistory();
                metadata.MapStandardKeyValueToDisplay(ref showDatesKey, ref showDatesFalseValue);
            }
        }

        /// <summary>
        /// The headers of this layout's enabled show flags.
        /// </summary>
        private List<string> intradayRawHeaders;
        /// <summary>
        /// Headers follow this fixed order, not the constructor's flag order. The broker and
        /// BIC/MIC flags add two headers each, so showPrice with showBrokerCodes gives Price,
        /// Broker Buy Code, Broker Sell Code.
        /// </summary>
        private void FillIntradayRawHeaderList()
        {
            intradayRawHeaders = new List<string>();
            if (this.showType)
            {
                intradayRawHeaders.Add("Type");
            }

            if (this.showPrice)
            {
                intradayRawHeaders.Add("Price");
            }

            if (this.showSize)
            {
                intradayRawHeaders.Add("Size");
            }

            if (this.showConditionCodes)
            {
                intradayRawHeaders.Add("Condition Codes");
            }

            if (this.showExchangeCode)
            {
                intradayRawHeaders.Add("Exchange Code");
            }

            if (this.showBrokerCodes)
            {
                intradayRawHeaders.Add("Broker Buy Code");
                intradayRawHeaders.Add("Broker Sell Code");
            }

            if (this.showRPSCodes)
            {
                intradayRawHeaders.Add("RPS Code");
            }

            if (this.showRPTParty)
            {
                intradayRawHeaders.Add("RPT Party");
            }

            if (this.showRPTContra)
            {
                intradayRawHeaders.Add("RPT Contra");
            }

            if (this.showRPTRemuneration)
            {
                intradayRawHeaders.Add("RPT Remuneration");
            }

            if (this.showRPTAtsIndicator)
            {
                intradayRawHeaders.Add("RPT ATS Indicator");
            }

            if (this.showBICMICCodes)
            {
                intradayRawHeaders.Add("BIC Code");
                intradayRawHeaders.Add("MIC Code");
            }

            if (this.showTradeTime)
            {
                intradayRawHeaders.Add("Trade Time");
            }

            if (this.showTradeYield)
            {
                intradayRawHeaders.Add("Yield");
            }

            if (this.showIndicatorCodes)
            {
                intradayRawHeaders.Add("Indicator Codes");
            }

            if (this.showActionCodes)
            {
                intradayRawHeaders.Add("Action Codes");
            }

            if (this.showUpfrontPrice)
            {
                intradayRawHeaders.Add("Upfront Price");
            }

            if (this.showSpread)
            {
                intradayRawHeaders.Add("Spread");
            }
        }

        #region IReportLayout

        /// <summary>
        /// returns the actual number of report tables to be generated.
        /// </summary>
        public int Count
        {
            // Index i maps to security i / builders.Length and builder i % builders.Length, so the
            // builder changes fastest. For example, with 3 builders, index 4 is security 1 with
            // builder 1.
            get { return securities.Length * builders.Length; }
        }

        /// <summary>
        /// Blocks normally sit at index × (span + 1), where the extra 1 leaves a blank spacer. For
        /// example, HorizontalSpan 3 puts index 2 at column 8. In one-date mode with Month and 3
        /// fields, index 0 is at 0 spanning Date plus 3 fields, index 1 is at 1×3+1 = 4 and index 2
        /// is at 7. Later blocks therefore abut and share block 0's Date column.
        /// </summary>
        public Offset TopLeft(int index)
        {
            Offset result;
            int securityOffsetDecrement;

            // This must run before the spans are read, because for index 1 it may shrink
            // fieldLabelLength first.
            var securityOffsetIncrement = GetSecurityOffsetIncrementAndAdjustValues(index, true);
            
            if (securityOffsetIncrement > 0)
            {
                securityOffsetDecrement = 0;
            }
            else
            {
                securityOffsetDecrement = 1;
            }

            if (transpose)
            {
                result = new Offset(0, index * (VerticalSpan + securityOffsetDecrement) + securityOffsetIncrement);
            }
            else
            {
                result = new Offset(index * (HorizontalSpan + securityOffsetDecrement) + securityOffsetIncrement, 0);
            }

            return result;
        }

        /// <summary>
        /// The array matches the block size. Untransposed, it has HorizontalSpan columns and one
        /// row each for the security label, option label, joined field list, field labels and
        /// formula. Transposed, it has 2 columns and VerticalSpan rows. For example, untransposed
        /// with security labels, a named argument and field labels gives 4 rows: security, option
        /// label, field labels and formula.
        /// </summary>
        public IReportData Values(int index)
        {
            int rows = 1;
            int columns = 1;

            // Here the increment is nonzero only for untransposed index 0 in one-date mode. It
            // shifts the security label right past the date cells, so with Month the label sits in
            // column 1, above the first field.
            int securityOffsetIncrement = GetSecurityOffsetIncrementAndAdjustValues(index, false);

            // Add rows/columns for field labels
            if (useFieldLabels)
            {
                // One extra row for the option label cell and one for the joined field list cell.
                if (IsNamedArgumentReferenceRequired())
                {
                    rows++;
                }

                if (isIntradayRaw)
                {
                    rows++;
                }
            }

            if (transpose)
            {
                if (useFieldLabels)
                {
                    // Field labels run down column 0, and the formula sits beside the first label
                    // in column 1. The base row already covers one label, so the total comes out
                    // equal to VerticalSpan.
                    rows += (fieldLabelLength - 1);
                    columns++;
                }
            }
            else
            {
                if (useFieldLabels)
                {
                    // Adds the field label row above the formula and widens the block to every
                    // label cell.
                    rows++;
                    columns = HorizontalSpan;
                }
            }

            // Add rows/columns for security labels
            if (useSecurityLabels)
            {
                rows++;

                // Without field labels, the block is one column wide, so a shifted security label
                // needs an extra column.
                if (securityOffsetIncrement > 0 && !useFieldLabels)
                {
                    columns++;
                }
            }

            // Construct the array to store the result
            storage = new object[rows, columns];

            // Need to set up a new resolver for each report, so the resolved
            // addresses are relative to the correct address.
            var reportOrigin = TopLeft(index);

            // References are resolved relative to this block's top-left, so Render can work in
            // block-local offsets.
            var resolverOffset = new ReferenceResolverOffset(resolver, reportOrigin);
            Render(index, resolverOffset, securityOffsetIncrement);

            return new ReportDataAdaptor(storage);
        }

        /// <summary>
        /// Always calls AdjustMembersOneDate first. It returns 0 unless showOnlyOneDateColumn is
        /// set. In that mode it returns the date cell count, 1 or 2 (YearMonth gives 2), for
        /// TopLeft with index above 0 or for Values on untransposed index 0.
        /// </summary>
        private int GetSecurityOffsetIncrementAndAdjustValues(int index, bool calledFromTopLeft)
        {
            AdjustMembersOneDate(index);

            int securityOffsetIncrement = 0;
            if (showOnlyOneDateColumn)
            {
                if ((!calledFromTopLeft && !transpose && index == 0) || (calledFromTopLeft && index > 0))
                {
                    if (dateFormat == DateFormat.Month ||
                        dateFormat == DateFormat.YearMonth ||
                        !dateFormat.HasValue)
                    {
                        securityOffsetIncrement += 1;
                    }

                    if (dateFormat == DateFormat.Year ||
                        dateFormat == DateFormat.YearMonth)
                    {
                        securityOffsetIncrement += 1;
                    }
                }
            }

            return securityOffsetIncrement;
        }

        /// <summary>
        /// Adds the date cells to both counters and clears adjustedValues. The constructor calls it
        /// when useDateLabel is set, and AdjustMembersOneDate calls it to undo the shrink when
        /// index 0 comes round again.
        /// </summary>
        private void IncrementVariablesForDates()
        {
            if (dateFormat == DateFormat.Month ||
                dateFormat == DateFormat.YearMonth ||
                !dateFormat.HasValue)
            {
                this.fieldLabelLength++;
                this.fieldReferenceOffset++;
            }

            if (dateFormat == DateFormat.Year ||
                dateFormat == DateFormat.YearMonth)
            {
                this.fieldLabelLength++;
                this.fieldReferenceOffset++;
            }

            adjustedValues = false;
        }

        /// <summary>
        /// Acts only in one-date mode and only for index 0 or 1. Index 1 removes the date cells
        /// from both counters once and sets adjustedValues, and index 0 restores them if they were
        /// removed. Indexes above 1 keep whatever the last call for 0 or 1 left, so later blocks
        /// are shrunk only after index 1 has been visited.
        /// </summary>
        private void AdjustMembersOneDate(int index)
        {
            if (!showOnlyOneDateColumn ||
                (showOnlyOneDateColumn && index > 1) ||
                (index == 1 && this.adjustedValues))
            {
                return;
            }

            if (index == 0)
            {
                if (this.adjustedValues)
                {
                    IncrementVariablesForDates();
                }

                return;
            }

            if (dateFormat == DateFormat.Month ||
                dateFormat == DateFormat.YearMonth ||
                !dateFormat.HasValue)
            {
                this.fieldLabelLength--;
                this.fieldReferenceOffset--;
            }

            if (dateFormat == DateFormat.Year ||
                dateFormat == DateFormat.YearMonth)
            {
                this.fieldLabelLength--;
                this.fieldReferenceOffset--;
            }

            this.adjustedValues = true;
        }

        /// <summary>
        /// get the length of a row in the output, including any columns
        /// for date labels
        /// </summary>
        private int HorizontalSpan
        {
            // This includes the date cells only while they are not shrunk away.
            get { return fieldLabelLength; }
        }

        /// <summary>
        /// get the length of a column in the output, including any rows
        /// for labels/named-references
        /// </summary>
        private int VerticalSpan
        {
            // For example, Month with 3 fields and security labels, with no named argument or
            // intraday raw, gives 4 + 1 = 5.
            get
            {
                int additionalSpans = 0;

                if (useSecurityLabels)
                {
                    additionalSpans++;
                }

                if (useFieldLabels && IsNamedArgumentReferenceRequired())
                {
                    additionalSpans++;
                }

                if (useFieldLabels && isIntradayRaw)
                {
                    additionalSpans++;
                }

                return fieldLabelLength + additionalSpans;
            }
        }

        /// <summary>
        /// Uses row and col as a cursor that moves past the security label, option label, joined
        /// field list and field labels, and then writes the formula at the cursor. When transposed,
        /// col ends at 1, so the labels are in col - 1; otherwise the field label row is row - 1.
        /// </summary>
        private void Render(int index, ReferenceResolverOffset origin, int securityOffsetIncrement)
        {
            int row = 0;
            int col = 0;

            string security = securities[index / builders.Length];
            if (useSecurityLabels)
            {
                storage[row++, col + securityOffsetIncrement] = security;
            }

            // Every builder receives the same comma-joined field text, whatever the security.
            IFormulaSyntax syntax = this.Builder(index).Build(security, this.assembledFields);

            if (useFieldLabels)
            {
                if (IsNamedArgumentReferenceRequired())
                {
                    // See what the formula has as the named argument value
                    int foundIndex = NamedArgumentIndex(syntax);
                    // If the option is missing, the cell stays null, but its row is still
                    // reserved.
                    if (foundIndex != -1)
                    {
                        KeyValuePair<string, string> kvp = syntax.OptionArg(foundIndex);
                        storage[row, col] = string.Format("{0}={1}", kvp.Key, kvp.Value);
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
                    RenderFields(row, col++, rowIncrement: 1, columnIncrement: 0);
                }
                else
                {
                    RenderFields(row++, col, rowIncrement: 0, columnIncrement: 1);
                }
            }

            // Format the cell so that it references the appropriate fields
            formulaStringBuilder.StartFormula(syntax.Name);

            // Arguments 0 and 1 become references when their labels are on; every other fixed
            // argument stays a literal.
            for (int argCount = 0; argCount < syntax.FixedCount; argCount++)
            {
                if (argCount == 0 && useSecurityLabels)
                {
                    // Points at the security label cell, shifted by the same increment that was
                    // used when the label was stored.
                    formulaStringBuilder.AddParam(
                        origin.Resolve(new Offset(securityOffsetIncrement, 0), true, true));
                }
                else if (argCount == 1 && useFieldLabels)
                {
                    if (transpose && !isIntradayRaw)
                    {
                        // Covers the label column while skipping the date cells. For example, with
                        // a security label row, Month and 3 fields, the labels start at row 1,
                        // Date is row 1 and the range is rows 2 to 4 of column 0.
                        formulaStringBuilder.AddParam(
                            origin.ResolveRange(new Offset(col - 1, row + fieldReferenceOffset), new Offset(col - 1, row + fieldReferenceOffset + this.fields.Length - 1), true, true));
                    }
                    else if (isIntradayRaw)
                    {
                        // The joined field list cell sits just above the header labels: row - 1 in
                        // the label column when transposed, else row - 2 past the header row.
                        formulaStringBuilder.AddParam(
                            origin.Resolve(transpose ? new Offset(col - 1, row - 1) : new Offset(col, row - 2), true, true));
                    }
                    else
                    {
                        // Covers the field label row while skipping the date columns. For example,
                        // Month with 3 fields gives columns 1 to 3 of row - 1.
                        formulaStringBuilder.AddParam(
                            origin.ResolveRange(new Offset(col + fieldReferenceOffset, row - 1), new Offset(col + fieldReferenceOffset + this.fields.Length - 1, row - 1), true, true));
                    }
                }
                else
                {
                    string arg = syntax.FixedArg(argCount);
                    formulaStringBuilder.AddParam(
                        formulaStringBuilder.MakeLiteral(arg));
                }
            }

            // add options using a different mechanism (so we can supply referenced values)
            for (int argCount = 0; argCount < syntax.OptionCount; argCount++)
            {
                // The option named by namedArgForReference is passed as a reference to its option
                // label cell, so the text written there above feeds the formula. Every other
                // option goes in as literal key=value text.
                KeyValuePair<string, string> kvp = syntax.OptionArg(argCount);

                // Check if this option needs to point to a cell's contents
                if (useFieldLabels && IsNamedArgumentReferenceRequired() && namedArgForReference == kvp.Key)
                {
                    if (transpose)
                    {
                        // The option label cell sits just above the field labels, or above the
                        // joined field list cell when there is one, in the same column as them.
                        formulaStringBuilder.AddParam(origin.Resolve(new Offset(col - 1, isIntradayRaw ? row - 2 : row - 1), true, true));
                    }
                    else
                    {
                        // row - 2 skips back over the field label row to the option label row, and
                        // row - 3 over the joined field list row too.
                        formulaStringBuilder.AddParam(origin.Resolve(new Offset(col, isIntradayRaw ? row - 3 : row - 2), true, true));
                    }
                }
                else
                {
                    // In one-date mode, blocks after the first have their dates option forced to
                    // the mapped false value, which matches their layout without date cells.
                    if (showOnlyOneDateColumn && index > 0 && kvp.Key == this.showDatesKey)
                    {
                        kvp = new KeyValuePair<string, string>(kvp.Key, this.showDatesFalseValue);
                    }

                    string arg = string.Format("{0}={1}", kvp.Key, kvp.Value);
                    formulaStringBuilder.AddParam(formulaStringBuilder.MakeLiteral(arg));
                }
            }

            // The formula lands at the cursor just past all the labels, where Values sized the
            // array to hold it.
            storage[row, col] = formulaStringBuilder.EndFormula();
        }

        /// <summary>
        /// Writes the labels from the start cell along the step direction: the date cells first
        /// unless they have been shrunk away, then the intraday headers or field mnemonics. The
        /// number of cells written equals fieldLabelLength.
        /// </summary>
        private void RenderFields(int startRow, int startCol, int rowIncrement, int columnIncrement)
        {
            if (this.useDateLabel && !this.adjustedValues)
            {
                if (dateFormat == DateFormat.Month ||
                    dateFormat == DateFormat.YearMonth ||
                    !dateFormat.HasValue)
                {
                    storage[startRow, startCol] = "Date";
                    startRow += rowIncrement;
                    startCol += columnIncrement;
                }

                if (dateFormat == DateFormat.Year ||
                    dateFormat == DateFormat.YearMonth)
                {
                    storage[startRow, startCol] = "Period";
                    startRow += rowIncrement;
                    startCol += columnIncrement;
                }
            }

            if (isIntradayRaw)
            {
                foreach (string intradayRawHeader in intradayRawHeaders)
                {
                    storage[startRow, startCol] = intradayRawHeader;
                    startRow += rowIncrement;
                    startCol += columnIncrement;
                }
            }
            else
            {
                foreach (IField field in this.fields)
                {
                    storage[startRow, startCol] = field.Mnemonic;
                    startRow += rowIncrement;
                    startCol += columnIncrement;
                }
            }
        }

        #endregion IReportLayout

        #region Private Methods

        /// <summary>
        /// Returns the position of the first option whose key equals namedArgForReference, or -1 if
        /// there is none.
        /// </summary>
        private int NamedArgumentIndex(IFormulaSyntax syntax)
        {
            int result = -1;

            for (int argCount = 0; argCount < syntax.OptionCount; argCount++)
            {
                if (syntax.OptionArg(argCount).Key == namedArgForReference)
                {
                    result = argCount;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Any non-null name turns on the extra option label row and the reference to it.
        /// </summary>
        private bool IsNamedArgumentReferenceRequired()
        {
            return namedArgForReference != null;
        }

        private IFormulaSyntaxBuilder Builder(int index)
        {
            // The modulo matches how Count and Render pair an index with its builder.
            return builders[index % builders.Length];
        }

        #endregion Private Methods
    }
}
