using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Talrotro.Util
{
    /// <summary>
    /// One cell read from A1 text such as "B2" or "$B$2". It is written back as A1 text, keeping
    /// its "$" marks, or as R1C1 text ("R2C2") when r1c1 is set.
    /// </summary>
    public class ExcelAddress
    {
        #region Fields

        private static readonly Regex A1_PATTERN = new Regex(@"^(\$?)([A-Za-z]+)(\$?)([0-9]+)$");

        private readonly int column;
        private readonly int row;
        private readonly bool absoluteColumn;
        private readonly bool absoluteRow;
        private readonly bool r1c1;

        #endregion Fields

        #region Methods

        /// <summary>
        /// Text that is not one A1 cell, or a row or column below 1, throws FormatException.
        /// </summary>
        public ExcelAddress(string reference, bool r1c1)
        {
            Match match = A1_PATTERN.Match(reference.Trim());
            if (!match.Success)
            {
                throw new FormatException("Not an A1 cell reference: " + reference);
            }

            foreach (char letter in match.Groups[2].Value.ToUpperInvariant())
            {
                this.column = this.column * 26 + (letter - 'A' + 1);
            }

            this.row = int.Parse(match.Groups[4].Value);
            if (this.row < 1)
            {
                throw new FormatException("Not an A1 cell reference: " + reference);
            }

            this.absoluteColumn = match.Groups[1].Length > 0;
            this.absoluteRow = match.Groups[3].Length > 0;
            this.r1c1 = r1c1;
        }

        private ExcelAddress(int column, int row, bool absoluteColumn, bool absoluteRow, bool r1c1)
        {
            this.column = column;
            this.row = row;
            this.absoluteColumn = absoluteColumn;
            this.absoluteRow = absoluteRow;
            this.r1c1 = r1c1;
        }

        /// <summary>
        /// Gives the cell moved right by cols and down by rows, with the same "$" marks; "B2" by
        /// 3, 1 gives "E3".
        /// </summary>
        public ExcelAddress OffsetBy(int cols, int rows)
        {
            return new ExcelAddress(this.column + cols, this.row + rows, this.absoluteColumn, this.absoluteRow,
                this.r1c1);
        }

        public override string ToString()
        {
            if (this.r1c1)
            {
                return string.Format("R{0}C{1}", this.row, this.column);
            }

            StringBuilder letters = new StringBuilder();
            for (int rest = this.column; rest > 0; rest = (rest - 1) / 26)
            {
                letters.Insert(0, (char)('A' + (rest - 1) % 26));
            }

            return string.Format("{0}{1}{2}{3}", this.absoluteColumn ? "$" : string.Empty, letters,
                this.absoluteRow ? "$" : string.Empty, this.row);
        }

        #endregion Methods
    }
}
