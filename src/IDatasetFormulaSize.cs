/*
 * Works out the size of a data set, as an Offset, from the formula syntax that produces it.
 */
using Talrotro.Util;
using Talrotro.Util.Api.DataTypes;
using Talrotro.Util.Report;

namespace Talrotro.Excel.FormulaRendering
{
    public interface IDatasetFormulaSize
    {
        #region Properties
        Offset GetDataSetSize(IFormulaSyntax formulaSyntax);
        #endregion
    }
}
