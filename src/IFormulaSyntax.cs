/*
 * Describes a formula as a name, indexed fixed arguments from 0 to FixedCount - 1 and indexed
 * key/value options; FormulaSyntaxAdaptor implements it.
 */
using System.Collections.Generic;
using Talrotro.Util;

namespace Talrotro.Excel.FormulaRendering
{
    public interface IFormulaSyntax
    {
        string Name { get; }

        int FixedCount { get; }

        string FixedArg(int index);

        int OptionCount { get; }

        KeyValuePair<string, string> OptionArg(int index);
    }
}
