/*
 * Builds formula syntax from pieces fixed up front. Each Build call puts firstArg and secondArg
 * before the stored additional fixed arguments and passes the same named-argument array, so every
 * formula from one adapter shares those options.
 */
using System.Collections.Generic;
using Talrotro.Util.Collections;

namespace Talrotro.Excel.FormulaRendering
{
    public class FormulaSyntaxBuilderAdapter : IFormulaSyntaxBuilder
    {
        /// <summary>
        /// Shared empty array used by the name-only constructor, which also passes no additional
        /// fixed arguments.
        /// </summary>
        public static readonly KeyValuePair<string, string>[] EMPTY_NAMED_ARGS
            = new KeyValuePair<string, string>[] { };

        private readonly string name;
        private readonly string[] additionalFixedArgs;
        private readonly KeyValuePair<string, string>[] optionArgs;

        public FormulaSyntaxBuilderAdapter(string name) : this(name, new string[] { }, EMPTY_NAMED_ARGS)
        {
        }

        public FormulaSyntaxBuilderAdapter(string name, string[] additionalFixedArgs, KeyValuePair<string, string>[] optionArgs)
        {
            this.name = name;
            this.additionalFixedArgs = additionalFixedArgs;
            this.optionArgs = optionArgs;
        }

        public IFormulaSyntax Build(string firstArg, string secondArg)
        {
            return new FormulaSyntaxAdaptor(name, new StringListJoin(new StringListAdapter(new[] { firstArg, secondArg }), new StringListAdapter(additionalFixedArgs)), optionArgs);
        }
    }
}
