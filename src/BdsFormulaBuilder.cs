/*
 * Builds the "bds" formula syntax, adding an Aggregate named option from the dataset data, mapped
 * through the dataset metadata, when that value is not null.
 */
using Talrotro.OfficeTools.Function.Metadata;
using Talrotro.Util.Api;
using Talrotro.Util;

namespace Talrotro.Excel.FormulaRendering
{
    public class BdsFormulaBuilder : FormulaSyntaxBuilderOptions
    {
        private static readonly FunctionMetadataDataset METADATA = new FunctionMetadataDataset();

        public BdsFormulaBuilder(IDatasetData data) : base("bds", METADATA)
        {
            ApplyOption("Aggregate", data.Aggregate, new ToStringConverter());
        }
    }
}
