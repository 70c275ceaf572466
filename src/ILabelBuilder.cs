/*
 * Returns a display label for a value string.
 */
namespace Talrotro.Excel.FormulaRendering
{
    public interface ILabelBuilder
    {
        string BuildValueLabel(string value);
    }
}
