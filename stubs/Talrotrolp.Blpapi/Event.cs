// Stand-in for the data service client, which cannot be had here: only the members the library
// calls, answering reference-data requests from the JSON file named by TALROTROLP_BLPAPI_DATA.
using System.Collections.Generic;

namespace Talrotrolp.Blpapi
{
    /// <summary>
    /// What a session hands out: a batch of messages, or a timeout with none.
    /// </summary>
    public class Event
    {
        #region Inner Types

        public enum EventType
        {
            RESPONSE,
            PARTIAL_RESPONSE,
            TIMEOUT
        }

        #endregion Inner Types

        #region Fields

        private readonly EventType type;
        private readonly List<Message> messages;

        #endregion Fields

        #region Methods

        internal Event(EventType type, List<Message> messages)
        {
            this.type = type;
            this.messages = messages;
        }

        public EventType Type
        {
            get { return this.type; }
        }

        public IEnumerable<Message> GetMessages()
        {
            return this.messages;
        }

        #endregion Methods
    }
}
