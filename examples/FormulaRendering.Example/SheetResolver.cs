using Talrotro.Util;

namespace FormulaRendering.Example
{
    /// <summary>
    /// The report's top left is A1. A column's name is referenced with its row fixed ("B$1"), a
    /// row's name with its column fixed ("$A2").
    /// </summary>
    public class SheetResolver : IReferenceResolver
    {
        public string Resolve(Offset offset, bool fromColName, bool fromRowName)
        {
            string anchor = (fromRowName ? "$" : string.Empty) + "A" + (fromColName ? "$" : string.Empty) + "1";
            return new ExcelAddress(anchor, false).OffsetBy(offset.col, offset.row).ToString();
        }

        public string ResolveRange(Offset topLeft, Offset bottomRight, bool fromColName, bool fromRowName)
        {
            return this.Resolve(topLeft, fromColName, fromRowName) + ":" +
                this.Resolve(bottomRight, fromColName, fromRowName);
        }
    }
}
