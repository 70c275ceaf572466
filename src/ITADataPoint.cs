/*
 * Names a study type and the input fields it reads.
 */
namespace Talrotro.Excel.FormulaRendering
{
    public interface ITADataPoint
    {
        string StudyType { get; }
        string[] StudyInputFields { get; }
    }
}
