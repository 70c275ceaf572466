namespace Talrotro.Util.Report
{
    /// <summary>
    /// One table of cells, indexed by column and then row from its top left.
    /// </summary>
    public interface IReportData
    {
        int Columns { get; }

        int Rows { get; }

        object this[int column, int row] { get; }
    }
}
