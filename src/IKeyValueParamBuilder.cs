/*
 * Writes one key and value into a formula being built.
 */
namespace Talrotro.Excel.FormulaRendering
{
    public interface IKeyValueParamBuilder
    {
        void BuildParams(IFormulaStringBuilder formulaBuilder, string key, string value);
    }
}
