// Stand-in for the data service client, which cannot be had here: only the members the library
// calls, answering reference-data requests from the JSON file named by TALROTROLP_BLPAPI_DATA.

namespace Talrotrolp.Blpapi
{
    /// <summary>
    /// Connection settings of a session; the stand-in reads its data from a file and needs none.
    /// </summary>
    public class SessionOptions
    {
    }
}
