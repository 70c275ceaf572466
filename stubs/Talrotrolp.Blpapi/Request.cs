// Stand-in for the data service client, which cannot be had here: only the members the library
// calls, answering reference-data requests from the JSON file named by TALROTROLP_BLPAPI_DATA.

namespace Talrotrolp.Blpapi
{
    /// <summary>
    /// A request for fields of securities: its "securities" and "fields" elements take one value
    /// each per security and field asked for.
    /// </summary>
    public class Request
    {
        #region Fields

        private readonly string operation;
        private readonly Element root;

        #endregion Fields

        #region Methods

        internal Request(string operation)
        {
            this.operation = operation;
            this.root = new Element(operation, false);
            this.root.AppendElement(new Element("securities", true));
            this.root.AppendElement(new Element("fields", true));
        }

        internal string Operation
        {
            get { return this.operation; }
        }

        public Element GetElement(string name)
        {
            return this.root.GetElement(name);
        }

        #endregion Methods
    }
}
