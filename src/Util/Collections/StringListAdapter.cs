/*
 * Exposes a string array as an IStringList without copying it, so later writes to the array show
 * through.
 */
namespace Talrotro.Util.Collections
{
    /// <summary>
    /// Read-only view over a string array, held by reference.
    /// </summary>
    public class StringListAdapter : IStringList
    {
        #region Fields

        private readonly string[] items;

        #endregion Fields

        #region Methods

        public StringListAdapter(string[] items)
        {
            this.items = items;
        }

        #endregion Methods

        #region Interface Methods

        public int Count
        {
            get { return this.items.Length; }
        }

        public string this[int index]
        {
            // An index outside zero to Count minus one throws the array's
            // IndexOutOfRangeException.
            get { return this.items[index]; }
        }

        #endregion Interface Methods
    }
}
