/*
 * Wraps one table as a report of a single table at offset (0,0), for code that walks Count tables
 * as Program's Print does.
 */
namespace Talrotro.Util.Report
{
    /// <summary>
    /// A report of one table, placed at the report's top left.
    /// </summary>
    public class ReportLayoutAdaptor : IReportLayout
    {
        #region Fields

        private readonly IReportData data;

        #endregion Fields

        #region Methods

        public ReportLayoutAdaptor(IReportData data)
        {
            this.data = data;
        }

        #endregion Methods

        #region Interface Methods

        public int Count
        {
            get { return 1; }
        }

        /// <summary>
        /// The index is ignored, so every index gives (0,0); Values below likewise returns the same
        /// table for any index.
        /// </summary>
        public Offset TopLeft(int index)
        {
            return new Offset(0, 0);
        }

        public IReportData Values(int index)
        {
            return this.data;
        }

        #endregion Interface Methods
    }
}
