/*
 * An override style that writes a field's overrides into its formula as key/value parameters and
 * adds no tail columns.
 */
using System;
using Talrotro.OfficeTools.DataModel;
using Talrotro.Util;
using Talrotro.Util.Api.DataTypes;

namespace Talrotro.Excel.FormulaRendering
{
    public class OverrideStyleInline : IOverrideStyle
    {
        private static IField[] _EMPTY = new IField[0];

        public delegate IOverrideLookup ReactiveFieldLookupDelegate(IField reactive);

        private readonly ReactiveFieldLookupDelegate reactiveFieldLookup;
        private readonly IKeyValueParamBuilder keyValueBuilder;

        public OverrideStyleInline(IKeyValueParamBuilder keyValueBuilder, ReactiveFieldLookupDelegate reactiveFieldLookup)
        {
            this.keyValueBuilder = keyValueBuilder;
            this.reactiveFieldLookup = reactiveFieldLookup;
        }

        public IField[] TailColumnList
        {
            get { return _EMPTY; }
        }

        /// <summary>
        /// TailColumnList is always empty, so a caller that asks only for tail column values never
        /// gets here.
        /// </summary>
        public string TailColumnValue(IField overridable)
        {
            throw new InvalidOperationException();
        }

        public void AddOverrideParameters(IField reactive, IFormulaStringBuilder formulaStringBuilder, bool tailHasHeader, IReferenceResolver tailHeaderRowResolver, IReferenceResolver tailDataRowResolver)
        {
            // The delegate supplies the overrides for the reactive field. Each overridden field's
            // mnemonic and value go through the key/value builder in the order the lookup
            // enumerates them, and the resolvers are not used.
            IOverrideLookup overrides = reactiveFieldLookup(reactive);
            foreach (IField overridableField in overrides.Overridden)
            {
                // Retrieve the override variables from the packet.
                string overridableMnemonic = overridableField.Mnemonic;
                string overridableValue = overrides[overridableField];

                keyValueBuilder.BuildParams(formulaStringBuilder, overridableMnemonic, overridableValue);
            }
        }
    }
}
