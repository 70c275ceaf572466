/*
 * Supplies an override style with no tail columns. The column list is empty, asking for a tail
 * value throws InvalidOperationException, and adding override parameters appends nothing to the
 * formula.
 */
using System;
using Talrotro.Util;
using Talrotro.Util.Api.DataTypes;

namespace Talrotro.Excel.FormulaRendering
{
    public class OverrideStyleNone : IOverrideStyle
    {
        #region IOverrideStyle Members

        public IField[] TailColumnList
        {
            get { return new IField[0]; }
        }

        public string TailColumnValue(IField overridable)
        {
            throw new InvalidOperationException();
        }

        public void AddOverrideParameters(IField reactive, IFormulaStringBuilder formulaStringBuilder, bool tailHasHeader, IReferenceResolver tailHeaderRowResolver, IReferenceResolver tailDataRowResolver)
        {
        }

        #endregion
    }
}
