/*
 * Presents the overridden fields as a two-column report with one row per field. Column 0 holds the
 * mnemonic and column 1 the override value formatted by the label builder. The field array is read
 * once from the lookup at construction, so Rows always matches what the indexer reads.
 */
using System;
using Talrotro.OfficeTools.DataModel;
using Talrotro.Util.Api.DataTypes;
using Talrotro.Util.Report;

namespace Talrotro.Excel.FormulaRendering
{
    public class ReportDataOverrideHeader : IReportData
    {
        private readonly ILabelBuilder labelBuilder;
        private readonly IOverrideLookup lookup;
        private readonly IField[] overridden;

        public ReportDataOverrideHeader(ILabelBuilder labelBuilder, IOverrideLookup lookup)
        {
            this.labelBuilder = labelBuilder;
            this.lookup = lookup;
            overridden = lookup.Overridden;
        }

        #region IReportData Members

        public int Columns
        {
            get { return 2; }
        }

        public int Rows
        {
            get { return overridden.Length; }
        }

        public Object this[int column, int row]
        {
            get
            {
                if (column == 0)
                {
                    return overridden[row].Mnemonic;
                }
                else if (column == 1)
                {
                    return labelBuilder.BuildValueLabel(lookup[overridden[row]]);
                }
                else
                {
                    // Only columns 0 and 1 exist; a row out of range fails in the array index
                    // instead.
                    throw new ArgumentOutOfRangeException();
                }
            }
        }

        #endregion
    }
}
