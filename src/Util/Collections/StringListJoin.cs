/*
 * Presents two lists end to end without copying; both are read on every call, so changes in either
 * show through.
 */
namespace Talrotro.Util.Collections
{
    /// <summary>
    /// The first list's items, then the second's, as one list.
    /// </summary>
    public class StringListJoin : IStringList
    {
        #region Fields

        private readonly IStringList first;
        private readonly IStringList second;

        #endregion Fields

        #region Methods

        public StringListJoin(IStringList first, IStringList second)
        {
            this.first = first;
            this.second = second;
        }

        #endregion Methods

        #region Interface Methods

        public int Count
        {
            // Recomputed on each read from both lists' current counts.
            get { return this.first.Count + this.second.Count; }
        }

        public string this[int index]
        {
            get
            {
                // With a first list of 2 items and a second of 3, index 1 reads first[1] and index
                // 3 reads second[1]. Indices out of range reach one of the inner indexers, which
                // decides what happens.
                return index < this.first.Count ? this.first[index] : this.second[index - this.first.Count];
            }
        }

        #endregion Interface Methods
    }
}
