/*
 * Lays out overridden fields as a tail table beside the data fields and adds the matching
 * arguments to a cell formula. The overridden field array is read once from the lookup at
 * construction. That one array serves as the tail column list and sets the width of the ranges the
 * formula references. Each tail cell value is the lookup's value for its field, formatted by the
 * label builder.
 */
using System;
using Talrotro.OfficeTools.DataModel;
using Talrotro.Util;
using Talrotro.Util.Api.DataTypes;

namespace Talrotro.Excel.FormulaRendering
{
    public class OverrideStyleTailTable : IOverrideStyle
    {
        private readonly ILabelBuilder labelBuilder;
        private readonly IOverrideLookup overrideLookup;
        private readonly IField[] overridden;

        public OverrideStyleTailTable(ILabelBuilder labelBuilder, IOverrideLookup overrideLookup)
        {
            this.labelBuilder = labelBuilder;
            this.overrideLookup = overrideLookup;
            overridden = overrideLookup.Overridden;
        }

        #region IOverrideStyle Members

        public IField[] TailColumnList
        {
            get { return overridden; }
        }

        public string TailColumnValue(IField overridable)
        {
            return labelBuilder.BuildValueLabel(overrideLookup[overridable]);            
        }

        public void AddOverrideParameters(IField reactive, IFormulaStringBuilder formulaStringBuilder, bool tailHasHeader, IReferenceResolver tailHeaderRowResolver, IReferenceResolver tailDataRowResolver)
        {
            int count = overridden.Length;
            // With no overridden fields nothing is added; otherwise two parameters follow, the
            // header and then the data row range.
            if (count == 0)
            {
                return;
            }
            // The range spans count columns of a single row: with 3 overrides, offsets (0,0)
            // through (2,0).
            var topLeft = new Offset(0, 0);
            var bottomRight = new Offset(count - 1, 0);
            string tailDataString;
            if (tailHasHeader)
            {
                string headerString = tailHeaderRowResolver.ResolveRange(topLeft, bottomRight, true, true);
                formulaStringBuilder.AddParam(headerString);
            }
            else
            {
                // Without a header row the mnemonics go in as one literal, e.g. fields A, B and C
                // give "A,B,C".
                string[] mnemonics = Array.ConvertAll(overridden, f => f.Mnemonic);
                string commaList = String.Join(",", mnemonics);
                formulaStringBuilder.AddParam(formulaStringBuilder.MakeLiteral(commaList));
            }
            tailDataString = tailDataRowResolver.ResolveRange(topLeft, bottomRight, false, true);
            formulaStringBuilder.AddParam(tailDataString);
        }

        #endregion
    }
}
