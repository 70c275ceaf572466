using Talrotro.Util.Api.DataTypes;

namespace FormulaRendering.Example
{
    /// <summary>
    /// A field as the add-in hands it in: just its mnemonic.
    /// </summary>
    public class ExampleField : IField
    {
        private readonly string mnemonic;

        public ExampleField(string mnemonic)
        {
            this.mnemonic = mnemonic;
        }

        public string Mnemonic
        {
            get { return this.mnemonic; }
        }
    }
}
