namespace Talrotro.Util.Report
{
    /// <summary>
    /// A report made of Count tables, each placed at its top left offset from the report's own.
    /// </summary>
    public interface IReportLayout
    {
        int Count { get; }

        Offset TopLeft(int index);

        IReportData Values(int index);
    }
}
