// Stand-in for the data service client, which cannot be had here: only the members the library
// calls, answering reference-data requests from the JSON file named by TALROTROLP_BLPAPI_DATA.
using System;

namespace Talrotrolp.Blpapi
{
    /// <summary>
    /// The reference data service: it makes the two kinds of request it answers.
    /// </summary>
    public class Service
    {
        #region Methods

        internal Service()
        {
        }

        /// <summary>
        /// Takes "ReferenceDataRequest" or "PortfolioDataRequest"; any other throws
        /// ArgumentException.
        /// </summary>
        public Request CreateRequest(string operation)
        {
            if (operation != "ReferenceDataRequest" && operation != "PortfolioDataRequest")
            {
                throw new ArgumentException("Unknown request type " + operation);
            }

            return new Request(operation);
        }

        #endregion Methods
    }
}
