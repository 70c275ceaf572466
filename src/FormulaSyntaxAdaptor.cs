/*
 * Read-only IFormulaSyntax over a function name, a list of fixed arguments and an array of
 * key/value option pairs, all supplied at construction; every member only reads from these three
 * values.
 */
using System.Collections.Generic;
using Talrotro.OfficeTools.DataModel;
using Talrotro.Util.Api.DataTypes;
using Talrotro.Util.Report;
using Talrotro.Util.Collections;

namespace Talrotro.Excel.FormulaRendering
{
    public class FormulaSyntaxAdaptor : IFormulaSyntax
    {
        #region Fields
        private readonly string name;
        private readonly IStringList fixedArgs;
        private readonly KeyValuePair<string, string>[] optionArgs;
        #endregion

        #region Constructors
        /// <summary>
        /// Stores the references it is given, so later changes to the caller's option array show
        /// through OptionArg.
        /// </summary>
        public FormulaSyntaxAdaptor(string name, IStringList fixedArgs, KeyValuePair<string, string>[] optionArgs)
        {
            this.name = name;
            this.fixedArgs = fixedArgs;
            this.optionArgs = optionArgs;
        }
        #endregion

        #region IFormulaSyntax Members

        public string Name
        {
            get { return this.name; }
        }

        public int FixedCount
        {
            get { return this.fixedArgs.Count; }
        }

        public string FixedArg(int index)
        {
            return this.fixedArgs[index];
        }

        public int OptionCount
        {
            get { return this.optionArgs.Length; }
        }

        /// <summary>
        /// Indexes straight into the array, so an index outside 0 to OptionCount - 1 throws.
        /// </summary>
        public KeyValuePair<string, string> OptionArg(int index)
        {
            return this.optionArgs[index];
        }

        #endregion
    }
}
