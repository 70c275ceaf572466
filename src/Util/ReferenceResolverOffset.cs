/*
 * Wraps a resolver so that offsets counted from a table's own top left become offsets from the
 * report's top left before they are resolved.
 */
namespace Talrotro.Util
{
    /// <summary>
    /// Adds the origin to every offset before asking the inner resolver.
    /// </summary>
    public class ReferenceResolverOffset : IReferenceResolver
    {
        #region Fields

        private readonly IReferenceResolver inner;
        private readonly Offset origin;

        #endregion Fields

        #region Methods

        public ReferenceResolverOffset(IReferenceResolver inner, Offset origin)
        {
            this.inner = inner;
            this.origin = origin;
        }

        #endregion Methods

        #region Interface Methods

        public string Resolve(Offset offset, bool fromColName, bool fromRowName)
        {
            // With origin (2,1), offset (0,3) reaches the inner resolver as (2,4); the name flags
            // pass through unchanged.
            return this.inner.Resolve(this.origin.Add(offset.col, offset.row), fromColName, fromRowName);
        }

        public string ResolveRange(Offset topLeft, Offset bottomRight, bool fromColName, bool fromRowName)
        {
            // Both corners move by the same origin, so the range keeps its size. Offset.Add
            // returns new offsets, so the origin stays unchanged across calls.
            return this.inner.ResolveRange(this.origin.Add(topLeft.col, topLeft.row),
                this.origin.Add(bottomRight.col, bottomRight.row), fromColName, fromRowName);
        }

        #endregion Interface Methods
    }
}
