namespace Talrotro.Util
{
    /// <summary>
    /// Swaps column with row in every offset, and the two name flags with them, before asking the
    /// inner resolver.
    /// </summary>
    public class ReferenceResolverTranspose : IReferenceResolver
    {
        #region Fields

        private readonly IReferenceResolver inner;

        #endregion Fields

        #region Methods

        public ReferenceResolverTranspose(IReferenceResolver inner)
        {
            this.inner = inner;
        }

        #endregion Methods

        #region Interface Methods

        public string Resolve(Offset offset, bool fromColName, bool fromRowName)
        {
            return this.inner.Resolve(new Offset(offset.row, offset.col), fromRowName, fromColName);
        }

        public string ResolveRange(Offset topLeft, Offset bottomRight, bool fromColName, bool fromRowName)
        {
            return this.inner.ResolveRange(new Offset(topLeft.row, topLeft.col),
                new Offset(bottomRight.row, bottomRight.col), fromRowName, fromColName);
        }

        #endregion Interface Methods
    }
}
