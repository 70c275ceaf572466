/*
 * Writes override parameters as references to fixed header cells, each shifted by an AddressOffset
 * that DatasetLayout sets before every call. It has no tail columns.
 */
using System;
using Talrotro.Util;
using Talrotro.Util.Api.DataTypes;

namespace Talrotro.Excel.FormulaRendering
{
    public class OverrideStyleOffsetHeader : IOverrideStyle
    {
        #region Fields

        private static readonly IField[] NONE = new IField[0];

        private readonly string[] headerReferences;
        /// <summary>
        /// Starts at (0,0) and can only be written; AddOverrideParameters reads whatever was set
        /// last.
        /// </summary>
        private Offset addressOffset = new Offset(0, 0);

        #endregion Fields

        #region Methods

        public OverrideStyleOffsetHeader(string[] headerReferences)
        {
            this.headerReferences = headerReferences;
        }

        #endregion Methods

        #region Interface Methods

        public Offset AddressOffset
        {
            set
            {
                addressOffset = value;
            }
        }

        /// <summary>
        /// An empty array, so there are no tail columns; TailColumnValue throws
        /// InvalidOperationException if called.
        /// </summary>
        public IField[] TailColumnList { get { return NONE; } }

        public string TailColumnValue(IField overridable)
        {
            throw new InvalidOperationException();
        }

        public void AddOverrideParameters(IField reactive, IFormulaStringBuilder formulaStringBuilder,
            bool tailHasHeader, IReferenceResolver tailHeaderRowResolver, IReferenceResolver tailDataRowResolver)
        {
            // Each header reference adds one parameter, moved by addressOffset. For example, an
            // offset of col 2, row 0 moves every address two columns. The field and both resolvers
            // are ignored.
            foreach (string s in headerReferences)
            {
                formulaStringBuilder.AddParam(new ExcelAddress(s, false).OffsetBy(addressOffset.col, 
                        addressOffset.row).ToString());
            }
            
        }

        #endregion Interface Methods
    }
}
