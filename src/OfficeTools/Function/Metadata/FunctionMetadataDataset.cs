using System.Collections.Generic;

namespace Talrotro.OfficeTools.Function.Metadata
{
    /// <summary>
    /// Display keys of the bulk data set function's options.
    /// </summary>
    public class FunctionMetadataDataset : FunctionMetadata
    {
        #region Methods

        public FunctionMetadataDataset() : base(new Dictionary<string, string> { { "Aggregate", "Aggr" } })
        {
        }

        #endregion Methods
    }
}
