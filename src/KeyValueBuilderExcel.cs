/*
 * Turns key/value pairs into formula parameters and value labels. Any non-null value that the
 * supplied parser reads as a cell address is handled as a reference rather than as text.
 */
using Talrotro.Util;

namespace Talrotro.Excel.FormulaRendering
{
    public class KeyValueBuilderExcel : IKeyValueParamBuilder, ILabelBuilder
    {
        public delegate bool ReferenceParser(string s, out ExcelAddress address);

        private readonly string keyValueFormat;
        private readonly string concatenationString;
        private readonly ReferenceParser ParseReference;

        public KeyValueBuilderExcel(
            string keyValueFormat,
            string concatenationString,
            ReferenceParser parseReference)
        {
            this.keyValueFormat = keyValueFormat;
            this.concatenationString = concatenationString;
            this.ParseReference = parseReference;
        }

        /// <summary>
        /// For a reference, the key is formatted with an empty value, made a literal and joined to
        /// the address by the concatenation text, so the pair is built from the cell's contents.
        /// Otherwise the whole formatted pair becomes one literal.
        /// </summary>
        public void BuildParams(IFormulaStringBuilder formulaBuilder, string key, string value)
        {
            ExcelAddress addr;
            if (this.IsReference(value, out addr))
            {
                // Concatenate key / value where value is a reference
                string lhs = formulaBuilder.MakeLiteral(string.Format(this.keyValueFormat, key, string.Empty));
                string arg = lhs + concatenationString + addr.ToString();
                formulaBuilder.AddParam(arg);
            }
            else
            {
                // Concatenate key / value where value is an immediate
                string label = string.Format(this.keyValueFormat, key, value);
                formulaBuilder.AddParam(formulaBuilder.MakeLiteral(label));
            }
        }

        /// <summary>
        /// For a reference, it formats the address with an empty key and returns it as plain text,
        /// not a literal; any other value comes back unchanged.
        /// </summary>
        public string BuildValueLabel(string value)
        {
            ExcelAddress addr;
            if (this.IsReference(value, out addr))
            {
                return string.Format(keyValueFormat, string.Empty, addr.ToString());
            }

            return value;
        }

        /// <summary>
        /// A null value is never passed to the parser and never counts as a reference.
        /// </summary>
        private bool IsReference(string value, out ExcelAddress testAddress)
        {
            testAddress = null;
            return value != null && ParseReference(value, out testAddress);
        }
    }
}
