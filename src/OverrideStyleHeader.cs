/*
 * An override style that appends preformatted header reference strings to each formula unchanged,
 * in array order, whatever the field or resolvers are.
 */
using System;
using Talrotro.Util;
using Talrotro.Util.Api.DataTypes;

namespace Talrotro.Excel.FormulaRendering
{
    public class OverrideStyleHeader : IOverrideStyle
    {
        private static readonly IField[] NONE = new IField[0];

        private readonly string[] headerReferences;

        public OverrideStyleHeader(string[] headerReferences)
        {
            this.headerReferences = headerReferences;
        }

        public IField[] TailColumnList
        {
            get { return NONE; }
        }

        /// <summary>
        /// TailColumnList is always empty, so a caller that asks for values only in tail columns
        /// never reaches this throw.
        /// </summary>
        public string TailColumnValue(IField overridable)
        {
            throw new InvalidOperationException();
        }

        public void AddOverrideParameters(IField reactive, IFormulaStringBuilder formulaStringBuilder, bool tailHasHeader, IReferenceResolver tailHeaderRowResolver, IReferenceResolver tailDataRowResolver)
        {
            foreach (string reference in headerReferences)
            {
                formulaStringBuilder.AddParam(reference);
            }
        }
    }
}
