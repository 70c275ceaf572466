/*
 * Lays out one dataset formula for each security and field pair. Pairs run security-major and sit
 * side by side in columns, or stacked in rows when transposed. DatasetLayout reads the renderer's
 * private fields directly. TopLeft uses GetOffset, which places each formula just past the
 * previous pair's data size and caches the result in offsetList. Values writes the formula through
 * the renderer's shared IFormulaStringBuilder: StartFormula, then parameters in a fixed order,
 * then EndFormula. It also collects the label rows shown above the formula. The string builder and
 * any OverrideStyleOffsetHeader are mutable state shared by all calls, so one Values call must
 * finish before the next starts.
 */
using Talrotro.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using Talrotro.Util.Report;
using Talrotro.Util.Api.DataTypes;

namespace Talrotro.Excel.FormulaRendering
{
    public class DatasetFormulaRenderer : IFormulaLayout
    {
        #region Inner Classes

        public class DatasetLayout : IReportLayout
        {
            private readonly DatasetFormulaRenderer renderer;
            private readonly string[] securityList;
            private readonly IField[] fieldList;
            private readonly bool errorSubstitutionSet;
            private readonly string errorSubstitutionString;
            private readonly IOverrideData overrides;
            private readonly IReferenceResolver resolver;
            /// <summary>
            /// Cache of start offsets, one per pair. A computed offset is the previous offset plus
            /// a size plus one, so with non-negative sizes it is never 0. That lets 0 mark an entry
            /// not yet computed.
            /// </summary>
            private readonly int[] offsetList;

            public DatasetLayout(DatasetFormulaRenderer renderer, string[] securityList, IField[] fieldList,
                IOverrideData overrides, bool errorSubstitutionSet, string errorSubstitutionString,
                IReferenceResolver resolver)
            {
                this.renderer = renderer;
                this.securityList = securityList;
                this.fieldList = fieldList;
                this.overrides = overrides;
                this.errorSubstitutionSet = errorSubstitutionSet;
                this.errorSubstitutionString = errorSubstitutionString;
                this.resolver = resolver;
                // An empty security or field list gives Count 0, so GetSecurity and GetField,
                // which divide by the field count, are never reached.
                offsetList = new int[securityList.Length * fieldList.Length];
            }

            public int Count { get { return offsetList.Length; } }

            /// <summary>
            /// Only one axis moves: the row when transposed, otherwise the column. The other
            /// coordinate stays 0.
            /// </summary>
            public Offset TopLeft(int index)
            {
                int col = 0, row = 0;

                if (renderer.transpose)
                    row = GetOffset(index);
                else col = GetOffset(index);

                return new Offset(col, row);
            }

            public IReportData Values(int index)
            {
                Offset topLeft;
                return Values(index, null, out topLeft);
            }

            /// <summary>
            /// headerOffset only matters when the override style is OverrideStyleOffsetHeader; the
            /// one-argument overload passes null.
            /// </summary>
            public IReportData Values(int index, Offset headerOffset, out Offset topLeft)
            {
                topLeft = TopLeft(index);
                // Label references are resolved relative to this formula's own top-left cell, so
                // row 0 means the first label row above the formula.
                IReferenceResolver innerResolver = new ReferenceResolverOffset(resolver, topLeft);

                string security = GetSecurity(index);
                IField field = GetField(index);
                // The syntax's fixed arguments 0 and 1 stand for the security and field. These are
                // written from the layout's own values below, so the later loop starts at 2.
                IFormulaSyntax syntax = renderer.syntaxBuilder.Build(security, field.Mnemonic);

                renderer.stringBuilder.StartFormula(syntax.Name);

                List<string> rows = new List<string>();

                // Parameter order is security, field, optional Fill, remaining fixed arguments,
                // overrides (only when field labels are on), then options. Each labelled argument
                // also adds one row, so with both labels the rows are security, field, then the
                // formula.
                AddArgument(security, renderer.useSecurityLabel, rows, renderer.stringBuilder, innerResolver);
                AddArgument(field.Mnemonic, renderer.useFieldLabel, rows, renderer.stringBuilder, innerResolver);
                // Emits nothing unless errorSubstitutionSet is true.
                AddFillArgument(resolver, renderer.stringBuilder, errorSubstitutionString);

                for (int i = 2; i < syntax.FixedCount; i++)
                    AddArgument(syntax.FixedArg(i), false, rows, renderer.stringBuilder, innerResolver);

                if (renderer.useFieldLabel)
                {
                    if (renderer.overrideStyle != null)
                    {
                        if(renderer.overrideStyle is OverrideStyleOffsetHeader)
                        {
                            // When the previous pair has the same security and a header offset is
                            // supplied, the override header addresses shift by that header offset.
                            // Otherwise, including index 0, they shift by this formula's topLeft.
                            if(index > 0 && headerOffset != null && security == GetSecurity(index-1))
                            {
                                ((OverrideStyleOffsetHeader)renderer.overrideStyle).AddressOffset = headerOffset;
                            }
                            else
                            {
                                ((OverrideStyleOffsetHeader)renderer.overrideStyle).AddressOffset = topLeft;
                            }
                        }
                        // The style writes its own parameters into the shared string builder; both
                        // resolvers are passed as null.
                        renderer.overrideStyle.AddOverrideParameters(field, renderer.stringBuilder, renderer.useFieldLabel, null, null);
                    }
                    else
                    {
                        // Without an override style, each override becomes a labelled row such as
                        // "PX_SOURCE=LAST" plus a reference to that row. These rows are also
                        // counted in GetOffset's labelRows.
                        foreach (IField overridable in overrides.GetOverriddenFields(field))
                        {
                            string val = overrides.GetOverride(field, overridable);
                            AddArgument(String.Format("{0}={1}", overridable.Mnemonic, val), true, rows, renderer.stringBuilder, innerResolver);
                        }
                    }
                }

                for (int i = 0; i < syntax.OptionCount; i++)
                {
                    KeyValuePair<string, string> pair = syntax.OptionArg(i);
                    // Options are always literals ("key=value"), never labelled rows.
                    AddArgument(String.Format("{0}={1}", pair.Key, pair.Value), false, rows, renderer.stringBuilder, innerResolver);
                }

                string formula = renderer.stringBuilder.EndFormula();
                // The formula text goes last, below every label row referenced above it.
                rows.Add(formula);

                return new ReportDataAdaptor(rows.ToArray(), true);
            }

            private string GetSecurity(int index)
            {
                // Index 4 with three fields gives security 1 here and field 1 in GetField.
                return securityList[index / fieldList.Length];
            }

            private IField GetField(int index)
            {
                return fieldList[index % fieldList.Length];
            }

            private int GetOffset(int index)
            {
                // The first formula always starts at offset 0 and never touches the cache.
                if (index == 0)
                    return 0;

                int offset = offsetList[index];

                if (offset == 0)
                {
                    // A pair's start depends on the data size of the pair before it, so offsets
                    // chain back through the recursive GetOffset call below.
                    string security = GetSecurity(index - 1);
                    string mnemonic = GetField(index - 1).Mnemonic;
                    IFormulaSyntax syntax = renderer.syntaxBuilder.Build(security, mnemonic);
                    Offset size = renderer.formulaSize.GetDataSetSize(syntax);

                    // Widens the previous pair's size when header rows or columns for override
                    // styles have to fit in between.
                    AdjustColsRowsForOverrideHeaders(ref size, index);

                    int labelRows = 0;

                    if (renderer.useSecurityLabel)
                        labelRows++;

                    if (renderer.useFieldLabel)
                        labelRows++;

                    // Without an override style, each override of the previous pair has a label
                    // row too.
                    if (renderer.useFieldLabel && renderer.overrideStyle == null)
                        labelRows += overrides.GetOverriddenFields(GetField(index - 1)).Length;

                    // Example: transposed, previous start 0, size.row 10, two labels → 0+10+1+2 =
                    // 13. Otherwise, previous start 0, size.col 3 → 4. The extra 1 leaves a gap
                    // between formulas. Label rows add only when stacking, since labels take rows,
                    // not columns.
                    if (renderer.transpose)
                        offset = GetOffset(index - 1) + size.row + 1 + labelRows;
                    else
                        offset = GetOffset(index - 1) + size.col + 1;

                    offsetList[index] = offset;
                }

                return offset;
            }

            /// <summary>
            /// Only applies with an override style set and index above 0.
            /// </summary>
            private void AdjustColsRowsForOverrideHeaders(ref Offset size, int index)
            {
                if (renderer.overrideStyle != null && index > 0)
                {
                    if (renderer.overrideStyle is OverrideStyleOffsetHeader)
                    {
                        if (renderer.transpose)
                        {
                            // Transposed with the offset header style: when the security changes,
                            // rows are added for the overrides of the current field.
                            if (GetSecurity(index) != GetSecurity(index - 1))
                            {
                                size = size.Add(0, overrides.GetOverriddenFields(GetField(index)).Length);
                            }
                        }
                        else // regular
                        {
                            // Side by side: a result narrower than two columns gets one more
                            // column when index is 1 or when the previous pair started a new
                            // security.
                            if(size.col < 2 && (index <= 1 || (GetSecurity(index-1) != GetSecurity(index-2))))
                            {
                                size = size.Add(1, 0);
                            }
                        }
                    }
                    else if (renderer.overrideStyle is OverrideStyleHeader && index == 1 && !renderer.transpose)
                    {
                        // With OverrideStyleHeader, only the gap after the first formula grows, by
                        // one column, and only when not transposed.
                        size = size.Add(1, 0);
                    }
                }
            }

            /// <summary>
            /// A labelled argument becomes a row plus a reference to that row (the row is
            /// rows.Count-1 after adding). An unlabelled one is written inline as a literal.
            /// </summary>
            private static void AddArgument(string arg, bool useLabel, List<string> rows,
                IFormulaStringBuilder formulaStringBuilder, IReferenceResolver resolver)
            {
                if (useLabel)
                {
                    rows.Add(arg);
                    formulaStringBuilder.AddParam(resolver.Resolve(new Offset(0, rows.Count - 1),
                        true, true));
                }
                else
                {
                    formulaStringBuilder.AddParam(formulaStringBuilder.MakeLiteral(arg));
                }
            }

            private void AddFillArgument(IReferenceResolver resolver, IFormulaStringBuilder formulaStringBuilder,
                string errorSubstitutionString)
            {
                if (errorSubstitutionSet)
                {
                    // Example: substitution "N.A." gives the literal parameter "Fill=N.A.".
                    string fillParam = "Fill=" + errorSubstitutionString;
                    string paramDecoration = formulaStringBuilder.MakeLiteral(fillParam);
                    formulaStringBuilder.AddParam(paramDecoration);
                }
            }
        }

        #endregion Inner Classes

        #region Methods

        /// <summary>
        /// Chains with a null override style, which selects the IOverrideData path in Values and
        /// the extra override label rows in GetOffset.
        /// </summary>
        public DatasetFormulaRenderer(bool useSecurityLabel, bool useFieldLabel, bool errorSubstitutionSet,
          string errorSubstitutionString, bool transpose, IOverrideData overrides, IDatasetFormulaSize formulaSize,
            IFormulaSyntaxBuilder syntaxBuilder, IFormulaStringBuilder stringBuilder) :
            this(useSecurityLabel, useFieldLabel, errorSubstitutionSet, errorSubstitutionString, transpose, overrides,
            formulaSize, syntaxBuilder, stringBuilder, null) { }

        public DatasetFormulaRenderer(bool useSecurityLabel, bool useFieldLabel, bool errorSubstitutionSet,
          string errorSubstitutionString, bool transpose, IOverrideData overrides, IDatasetFormulaSize formulaSize,
            IFormulaSyntaxBuilder syntaxBuilder, IFormulaStringBuilder stringBuilder, IOverrideStyle overrideStyle)
        {
            this.useSecurityLabel = useSecurityLabel;
            this.useFieldLabel = useFieldLabel;
            this.errorSubstitutionSet = errorSubstitutionSet;
            this.errorSubstitutionString = errorSubstitutionString;
            this.transpose = transpose;
            this.overrides = overrides;
            this.formulaSize = formulaSize;
            this.syntaxBuilder = syntaxBuilder;
            this.stringBuilder = stringBuilder;
            this.overrideStyle = overrideStyle;
        }

        #endregion Methods

        #region Fields

        private readonly bool useSecurityLabel;
        private readonly bool useFieldLabel;
        private readonly bool errorSubstitutionSet;
        private readonly string errorSubstitutionString;
        private readonly bool transpose;
        private readonly IOverrideData overrides;
        private readonly IDatasetFormulaSize formulaSize;
        private readonly IFormulaSyntaxBuilder syntaxBuilder;
        private readonly IFormulaStringBuilder stringBuilder;
        /// <summary>
        /// When this is an OverrideStyleOffsetHeader, its AddressOffset is overwritten on every
        /// Values call, so formulas cannot be built concurrently from one renderer.
        /// </summary>
        private readonly IOverrideStyle overrideStyle;

        #endregion Fields

        #region Interface Methods

        /// <summary>
        /// Each call gets a new layout with an empty offset cache, while all layouts share this
        /// renderer's builders and style.
        /// </summary>
        public IReportLayout BuildReport(string[] securityList, IField[] fieldList, IReferenceResolver resolver)
        {
            return new DatasetLayout(this, securityList, fieldList, overrides,
               errorSubstitutionSet, errorSubstitutionString, resolver);
        }

        #endregion Interface Methods
    }
}
