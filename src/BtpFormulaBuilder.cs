/*
 * Builds the "BTP" formula syntax for a single study data point. The study type is appended as a
 * third fixed argument, and each Name=Value study input with exactly one '=' is added as a trimmed
 * named option without metadata mapping.
 */
using Talrotro.OfficeTools.Function.Metadata;
using Talrotro.Util.Collections;

namespace Talrotro.Excel.FormulaRendering
{
    public class BtpFormulaBuilder : FormulaSyntaxBuilderOptions
    {
        private static readonly FunctionMetadataHistory METADATA = new FunctionMetadataHistory();

        private readonly string studyType;

        public BtpFormulaBuilder(ITADataPoint data) : base("BTP", METADATA)
        {
            studyType = data.StudyType;
            UpdateInputFields(data.StudyInputFields);
        }

        /// <summary>
        /// Entries without exactly one '=' are dropped, as in the BTH builder.
        /// </summary>
        private void UpdateInputFields(string[] inputFields)
        {
            foreach (var field in inputFields) // Name1=Value1, Name2=Value2...
            {
                var nv = field.Split('=');
                if (nv.Length == 2)
                {
                    ApplyOption(nv[0].Trim(), nv[1].Trim(), null, false);
                }
            }
        }

        /// <summary>
        /// Yields firstArg, secondArg and studyType, in that order.
        /// </summary>
        protected override IStringList BuildFixedArgument(string firstArg, string secondArg)
        {
            return new StringListJoin(
                base.BuildFixedArgument(firstArg, secondArg),
                new StringListAdapter(new[] { studyType })
            );
        }
    }
}
