namespace Talrotro.Util
{
    /// <summary>
    /// A cell position relative to the top left of a report, counted in columns and rows.
    /// </summary>
    public class Offset
    {
        #region Fields

        public readonly int col;
        public readonly int row;

        #endregion Fields

        #region Methods

        public Offset(int col, int row)
        {
            this.col = col;
            this.row = row;
        }

        /// <summary>
        /// Gives a new offset moved by the given columns and rows; this one is left as it is.
        /// </summary>
        public Offset Add(int col, int row)
        {
            return new Offset(this.col + col, this.row + row);
        }

        #endregion Methods
    }
}
