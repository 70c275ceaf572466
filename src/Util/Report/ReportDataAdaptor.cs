/*
 * Puts IReportData's column-first indexer over an array stored as [row, column], swapping the two
 * on each read. The second constructor builds a single column or single row from strings.
 */
namespace Talrotro.Util.Report
{
    /// <summary>
    /// A table over a two-dimensional array indexed [row, column].
    /// </summary>
    public class ReportDataAdaptor : IReportData
    {
        #region Fields

        private readonly object[,] cells;

        #endregion Fields

        #region Methods

        public ReportDataAdaptor(object[,] cells)
        {
            // The array is held by reference, so later changes to it show through.
            this.cells = cells;
        }

        /// <summary>
        /// One column of the values when vertical, else one row.
        /// </summary>
        public ReportDataAdaptor(string[] values, bool vertical)
        {
            // Three values give 3 rows and 1 column when vertical, or 1 row and 3 columns
            // otherwise. An empty array gives zero rows or zero columns.
            this.cells = vertical ? new object[values.Length, 1] : new object[1, values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                if (vertical)
                {
                    this.cells[i, 0] = values[i];
                }
                else
                {
                    this.cells[0, i] = values[i];
                }
            }
        }

        #endregion Methods

        #region Interface Methods

        public int Columns
        {
            // The array's second dimension holds columns, its first holds rows.
            get { return this.cells.GetLength(1); }
        }

        public int Rows
        {
            get { return this.cells.GetLength(0); }
        }

        public object this[int column, int row]
        {
            // The arguments are swapped; this[2,0] reads cells[0,2].
            get { return this.cells[row, column]; }
        }

        #endregion Interface Methods
    }
}
