namespace Talrotro.Util
{
    /// <summary>
    /// Turns a position relative to the report's top left into a cell reference. fromColName marks
    /// a target that is a column's name (a label in a top row), fromRowName one that is a row's
    /// name (a label in a left column).
    /// </summary>
    public interface IReferenceResolver
    {
        string Resolve(Offset offset, bool fromColName, bool fromRowName);

        string ResolveRange(Offset topLeft, Offset bottomRight, bool fromColName, bool fromRowName);
    }
}
