/*
 * Renders an Excel formula string such as =NAME(A1,"key=value") by appending to one StringBuilder.
 * StartFormula must be called first, since it creates the builder and resets the comma state. Each
 * Add call then appends one argument, preceded by a comma unless it is the first, and EndFormula
 * closes the parenthesis and returns the text.
 */
using System.Text;

namespace Talrotro.Excel.FormulaRendering
{
    public class ExcelFormulaStringBuilder : IFormulaStringBuilder
    {
        private bool argAdded;
        private StringBuilder builder;

        public ExcelFormulaStringBuilder()
        {
        }

        public void StartFormula(string name)
        {
            argAdded = false;
            builder = new StringBuilder();
            builder.Append(string.Format("={0}(", name));
        }

        /// <summary>
        /// Joins values with commas and no quotes or spaces, so {1, "A", 2} gives 1,A,2 and an
        /// empty array gives an empty string.
        /// </summary>
        public string MakeValueArray(object[] values)
        {
            var buffer = new StringBuilder();
            var commaAdded = false;
            foreach (var obj in values)
            {
                if (commaAdded)
                {
                    buffer.Append(",");
                }
                else
                {
                    commaAdded = true;
                }
                buffer.Append(obj);
            }
            return buffer.ToString();
        }

        private void AddComma()
        {
            if (argAdded)
            {
                builder.Append(",");
            }
            else
            {
                argAdded = true;
            }
        }

        /// <summary>
        /// Appends the value unquoted, unlike the key and value methods, which wrap their text in
        /// double quotes.
        /// </summary>
        public void AddParam(string value)
        {
            AddComma();
            builder.Append(value);
        }

        public void AddKey(object key)
        {
            AddComma();
            builder.AppendFormat("\"{0}\"", key);
        }

        public void AddValue(object value)
        {
            AddComma();
            builder.AppendFormat("\"{0}\"", value);
        }

        public void AddValue(object[] values)
        {
            AddComma();
            builder.AppendFormat("\"{0}\"", MakeValueArray(values));
        }

        public void AddKeyValue(object key, object value)
        {
            AddComma();
            builder.AppendFormat("\"{0}={1}\"", key, value);
        }

        /// <summary>
        /// The whole joined list sits inside one pair of quotes: key "F" with values {1,2} gives
        /// "F=1,2".
        /// </summary>
        public void AddKeyValue(object key, object[] values)
        {
            AddComma();
            builder.AppendFormat("\"{0}={1}\"", key, MakeValueArray(values));
        }

        public string EndFormula()
        {
            builder.Append(")");
            return builder.ToString();
        }

        public string MakeLiteral(string value)
        {
            return string.Format("\"{0}\"", value);
        }
    }
}
