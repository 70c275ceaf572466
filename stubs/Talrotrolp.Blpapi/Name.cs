// Stand-in for the data service client, which cannot be had here: only the members the library
// calls, answering reference-data requests from the JSON file named by TALROTROLP_BLPAPI_DATA.

namespace Talrotrolp.Blpapi
{
    /// <summary>
    /// The name of an element or message type; two names with the same text are equal.
    /// </summary>
    public class Name
    {
        #region Fields

        private readonly string text;

        #endregion Fields

        #region Methods

        public Name(string text)
        {
            this.text = text;
        }

        public static Name GetName(string text)
        {
            return new Name(text);
        }

        public override bool Equals(object obj)
        {
            Name other = obj as Name;
            return other != null && other.text == this.text;
        }

        public override int GetHashCode()
        {
            return this.text.GetHashCode();
        }

        public override string ToString()
        {
            return this.text;
        }

        #endregion Methods
    }
}
