/*
 * Supplies the tail columns of override fields and their values. It also adds override parameters
 * to a formula, taking separate resolvers for the tail header row and data row; the tailHasHeader
 * flag says whether a header row is present.
 */
using Talrotro.Util;
using Talrotro.Util.Api.DataTypes;

namespace Talrotro.Excel.FormulaRendering
{
    public interface IOverrideStyle
    {
        IField[] TailColumnList
        {
            get;
        }

        void AddOverrideParameters(IField reactive, IFormulaStringBuilder formulaStringBuilder, bool tailHasHeader, IReferenceResolver tailHeaderRowResolver, IReferenceResolver tailDataRowResolver);

        string TailColumnValue(IField overridable);
    }
}
