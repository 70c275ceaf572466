/*
 * Base class for the formula builders. A subclass calls ApplyOption from its constructor to
 * collect named options, and each key and value is normally mapped from its standard form to its
 * display form by the function metadata. Build then combines the fixed arguments from the
 * overridable BuildFixedArgument with a snapshot of the collected options.
 */
using System.Collections.Generic;
using Talrotro.OfficeTools.Function.Metadata;
using Talrotro.Util.Api.DataTypes;
using Talrotro.Util.Collections;

namespace Talrotro.Excel.FormulaRendering
{
    public class FormulaSyntaxBuilderOptions : IFormulaSyntaxBuilder
    {
        private readonly string name;
        private readonly FunctionMetadata metadata;

        /// <summary>
        /// Holds options in the order ApplyOption added them; duplicates are kept.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> optionArgs
            = new List<KeyValuePair<string, string>>();

        public FormulaSyntaxBuilderOptions(string name, FunctionMetadata metadata)
        {
            this.name = name;
            this.metadata = metadata;
        }

        public IFormulaSyntax Build(string firstArg, string secondArg)
        {
            // ToArray copies the list, so options applied after this call do not change the
            // returned syntax.
            return new FormulaSyntaxAdaptor(name, BuildFixedArgument(firstArg, secondArg), optionArgs.ToArray());
        }

        private KeyValuePair<string, string> CreateNamedParam(string standardKey, string standardValue)
        {
            metadata.MapStandardKeyValueToDisplay(ref standardKey, ref standardValue);
            return new KeyValuePair<string, string>(standardKey, standardValue);
        }

        private KeyValuePair<string, string> CreateNamedParam(string standardKey, string standardValue, bool mapStandard)
        {
            // An overload function that decides of applying the key value to standard format 
            if (mapStandard)
            {
                metadata.MapStandardKeyValueToDisplay(ref standardKey, ref standardValue);
            }
            return new KeyValuePair<string, string>(standardKey, standardValue);

        }

        /// <summary>
        /// The default fixed arguments are just the two leading ones; subclasses append more after
        /// them.
        /// </summary>
        protected virtual IStringList BuildFixedArgument(string firstArg, string secondArg)
        {
            return new StringListAdapter(new[] { firstArg, secondArg });
        }

        /// <summary>
        /// A null data point adds nothing. Otherwise the converter, which must not be null here,
        /// turns the value into a code before mapping.
        /// </summary>
        protected void ApplyOption(string standardKey, object dataPoint, ICodeConverter converter)
        {
            if (dataPoint != null)
            {
                optionArgs.Add(CreateNamedParam(standardKey, converter.ToCode(dataPoint)));
            }
        }

        /// <summary>
        /// With applyStd false the converter is never used, so callers pass null. A null key also
        /// adds nothing, and the pair is stored unmapped.
        /// </summary>
        protected void ApplyOption(string standardKey, string dataPoint, ICodeConverter converter, bool applyStd)
        {
            if (dataPoint != null)
            {
                if (applyStd)
                {
                    optionArgs.Add(CreateNamedParam(standardKey, converter.ToCode(dataPoint)));
                }
                else
                {
                    if (standardKey != null)
                    {
                        optionArgs.Add(CreateNamedParam(standardKey, dataPoint, false));
                    }
                }
            }
        }

        protected interface ICodeConverter
        {
            string ToCode(object dataPoint);
        }

        protected class ToStringConverter : ICodeConverter
        {
            public string ToCode(object dataPoint)
            {
                return dataPoint.ToString();
            }
        }
    }
}
