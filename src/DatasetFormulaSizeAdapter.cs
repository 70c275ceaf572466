/*
 * Sizes every dataset identically: GetDataSetSize ignores the syntax and returns the constructor's
 * Offset, so DatasetLayout spaces all formulas evenly.
 */
using Talrotro.Util;
using Talrotro.Excel.FormulaRendering;

namespace Talrotro.Excel.FormulaRendering
{
    public class DatasetFormulaSizeAdapter : IDatasetFormulaSize
    {
        #region Fields

        private readonly Offset defaultSize;

        #endregion Fields

        #region Methods

        public DatasetFormulaSizeAdapter(Offset defaultSize)
        {
            this.defaultSize = defaultSize;
        }

        #endregion Methods

        #region Interface Methods

        public Offset GetDataSetSize(IFormulaSyntax formulaSyntax)
        {
            return defaultSize;
        }

        #endregion Interface Methods
    }
}
