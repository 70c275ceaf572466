using System;
using System.Linq;
using System.Text;
using Talrotro.Util;
using System.Globalization;

namespace Talrotro.Excel.FormulaRendering
{
    /// <summary>
    /// Asks a live service for each data set's size, using a normalised security name and the field
    /// from argument 1.
    /// </summary>
    public class DataSetFormulaSizeApiRequest : IDatasetFormulaSize
    {
        #region Fields

        private readonly IOverrideData overrideData;
        private readonly string[] YELLOW_KEYS = new string[] { "Govt", "Corp", "Mtge", "M-Mkt", "Muni", "Pfd", "Equity", "Comdty", "Index", "Curncy", "Client", "Alpha" };

        #endregion Fields

        #region Methods

        public DataSetFormulaSizeApiRequest(IOverrideData overrideData)
        {
            this.overrideData = overrideData;
        }

        #endregion Methods

        #region Interface Methods

        public Offset GetDataSetSize(IFormulaSyntax formulaSyntax)
        {
            Offset offset = V3APIWrapperFactory.Factory().SendBulkFieldRequest(
                GetUniformSecurityName(formulaSyntax.FixedArg(0)),
                formulaSyntax.FixedArg(1)
                );

            // A missing answer falls back to a 1 by 1 block, so layout still goes ahead.
            if (offset == null)
            {
                return new Offset(1, 1);
            }
            return offset;
        }

        /// <summary>
        /// returns the uniform security name, e.g.
        /// "ibm us equity" -> "IBM US Equity"
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        private string GetUniformSecurityName(string val)
        {
            StringBuilder sb = new StringBuilder();
            string[] arr = val.Split(' ');
            int arrLen = arr.Length;
            // Single word input gives an empty name, which is passed on to the request as it is.
            if (arrLen < 2)
            {
                return string.Empty;
            }

            string lastElement;
            // Every part except the last two is upper cased. A part that starts with "#N/A" gives
            // an empty name.
            for (int i = 0; i < arrLen - 2; i++)
            {
                if (arr[i].Length > 0 && arr[i].StartsWith("#N/A", true, CultureInfo.InvariantCulture))
                    return string.Empty;
                sb.Append(arr[i].ToUpper());
                sb.Append(" ");
            }

            //get the last element after the last " "
            lastElement = arr[arrLen - 1];
            // A known final key gives "IBM US Equity" style output, with the key spelled as in the
            // list.
            for (int i = 0; i < YELLOW_KEYS.Length; i++)
            {
                if (string.Compare(lastElement, YELLOW_KEYS[i], true) == 0)
                {
                    sb.Append(arr[arrLen - 2].ToUpper());
                    sb.Append(" ");
                    //just append the last element and exit the loop
                    sb.Append(YELLOW_KEYS[i]);
                    return sb.ToString();
                }
            }

            //if the last element was not yellow key we need to upper
            //case the first letter and lower case the rest
            UpperFirstCharLowerOthers(ref arr[arrLen - 1]);

            if (arrLen > 2)
            {
                for (int i = 0; i < YELLOW_KEYS.Length; i++)
                {
                    if (string.Compare(arr[arrLen - 2], YELLOW_KEYS[i], true) == 0)
                    {
                        UpperFirstCharLowerOthers(ref arr[arrLen - 2]);
                    }
                }
            }

            //insert / at the front of segment
            sb.Insert(0, "/");
            //insert last element at the front of the segment
            sb.Insert(0, arr[arrLen - 1]);
            //insert / to the front
            sb.Insert(0, "/");
            sb.Append(arr[arrLen - 2]);

            return sb.ToString();
        }

        /// <summary>
        /// An empty value is left as it is.
        /// </summary>
        private static void UpperFirstCharLowerOthers(ref string val)
        {
            int len = val.Length;
            if (len > 0)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(char.ToUpper(val[0]));
                for (int i = 1; i < len; i++)
                {
                    sb.Append(char.ToLower(val[i]));
                }

                val = sb.ToString();
            }
        }

        #endregion Interface Methods
    }
}
