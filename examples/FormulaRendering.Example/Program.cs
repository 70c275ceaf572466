/*
 * Builds two renderers over the same two securities and two fields, asks each for a report laid
 * out against a resolver anchored at A1, and prints that report's non-empty cells. Print walks
 * every table of a layout and adds the table's top-left offset to each cell's column and row. It
 * then moves A1 by that total to name the cell.
 */
using System;
using Talrotro.Excel.FormulaRendering;
using Talrotro.Util;
using Talrotro.Util.Api.DataTypes;
using Talrotro.Util.Report;

namespace FormulaRendering.Example
{
    /// <summary>
    /// Lays out a data-point table and an end-of-day history table, as the add-in would, and prints
    /// every cell with its sheet address.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            string[] securities = { "IBM US Equity", "MSFT US Equity" };
            IField[] fields = { new ExampleField("PX_LAST"), new ExampleField("VOLUME") };
            // SheetResolver also counts from A1, so the references inside formulas point at the
            // same addresses Print shows, apart from their "$" marks.
            IReferenceResolver sheet = new SheetResolver();

            IFormulaLayout dataPoints = new DataPointFormulaRenderer(true, true, false, null, false,
                new FormulaSyntaxBuilderAdapter("bdp"), new ExcelFormulaStringBuilder());
            Print("Data points", dataPoints.BuildReport(securities, fields, sheet));

            IFormulaLayout history = new HistoryFormulaRenderer(true, true, true, false, null, false,
                new BdhFormulaBuilder(new WeeklyEuroHistoryRequest()), new ExcelFormulaStringBuilder());
            Print("End-of-day history", history.BuildReport(securities, fields, sheet));
        }

        private static void Print(string title, IReportLayout layout)
        {
            Console.WriteLine(title);
            for (int index = 0; index < layout.Count; index++)
            {
                Offset topLeft = layout.TopLeft(index);
                IReportData table = layout.Values(index);
                for (int row = 0; row < table.Rows; row++)
                {
                    for (int column = 0; column < table.Columns; column++)
                    {
                        // IReportData is indexed column first, then row.
                        object cell = table[column, row];
                        // Null cells and cells whose text is empty are skipped, so only filled
                        // cells print.
                        if (cell != null && cell.ToString().Length > 0)
                        {
                            // A1 is taken without "$" marks, so addresses print relative; e.g. a
                            // table at (0,1) with a cell at column 1, row 0 moves A1 by 1,1 to B2.
                            string address = new ExcelAddress("A1", false)
                                .OffsetBy(topLeft.col + column, topLeft.row + row).ToString();
                            Console.WriteLine("  {0,-5} {1}", address, cell);
                        }
                    }
                }
            }
        }
    }
}
