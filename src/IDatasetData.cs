/*
 * Exposes one optional aggregate flag, where null is a third state beside true and false.
 */
namespace Talrotro.Excel.FormulaRendering
{
    public interface IDatasetData
    {
        bool? Aggregate { get;}
    }
}
