/*
 * Collects a formula by name and parameters; EndFormula is the only member returning the finished
 * text.
 */
namespace Talrotro.Excel.FormulaRendering
{
    public interface IFormulaStringBuilder
    {
        void StartFormula(string name);

        void AddParam(string value);

        string EndFormula();

        string MakeLiteral(string value);
    }
}
