// Stand-in for the data service client, which cannot be had here: only the members the library
// calls, answering reference-data requests from the JSON file named by TALROTROLP_BLPAPI_DATA.

namespace Talrotrolp.Blpapi
{
    /// <summary>
    /// One answer to the request of its correlation id, its contents under named elements.
    /// </summary>
    public class Message
    {
        #region Fields

        private readonly CorrelationID correlationID;
        private readonly Element root;

        #endregion Fields

        #region Methods

        internal Message(CorrelationID correlationID, Element root)
        {
            this.correlationID = correlationID;
            this.root = root;
        }

        public CorrelationID CorrelationID
        {
            get { return this.correlationID; }
        }

        public Name MessageType
        {
            get { return this.root.Name; }
        }

        public Element GetElement(Name name)
        {
            return this.root.GetElement(name);
        }

        #endregion Methods
    }
}
