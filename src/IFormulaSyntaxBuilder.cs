/*
 * Produces an IFormulaSyntax from two leading string arguments.
 */
using Talrotro.Util;

namespace Talrotro.Excel.FormulaRendering
{
    public interface IFormulaSyntaxBuilder
    {
        IFormulaSyntax Build(string firstArg, string secondArg);
    }
}
