// Stand-in for the data service client, which cannot be had here: only the members the library
// calls, answering reference-data requests from the JSON file named by TALROTROLP_BLPAPI_DATA.

namespace Talrotrolp.Blpapi
{
    /// <summary>
    /// Ties a request to the messages that answer it.
    /// </summary>
    public class CorrelationID
    {
        #region Fields

        private readonly long value;

        #endregion Fields

        #region Methods

        public CorrelationID(long value)
        {
            this.value = value;
        }

        public long Value
        {
            get { return this.value; }
        }

        #endregion Methods
    }
}
