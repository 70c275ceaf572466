namespace Talrotro.Util.Collections
{
    /// <summary>
    /// A read-only list of strings, indexed from zero to Count minus one.
    /// </summary>
    public interface IStringList
    {
        int Count { get; }

        string this[int index] { get; }
    }
}
