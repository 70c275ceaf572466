// Stand-in for the data service client, which cannot be had here: only the members the library
// calls, answering reference-data requests from the JSON file named by TALROTROLP_BLPAPI_DATA.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading;

namespace Talrotrolp.Blpapi
{
    /// <summary>
    /// A session with the data service. Start loads the data, shaped
    /// {"IBM US Equity": {"DVD_HIST": [{"Declared": "2024-01-30", "Amount": 1.66}], "NAME": "IBM"}},
    /// from the file that TALROTROLP_BLPAPI_DATA names; each request is answered from it by one
    /// queued RESPONSE event.
    /// </summary>
    public class Session
    {
        #region Fields

        private const string DATA_VARIABLE = "TALROTROLP_BLPAPI_DATA";
        private const string REFDATA_SERVICE = "//blp/refdata";

        private readonly List<Event> queue = new List<Event>();
        private JsonElement data;
        private bool started;
        private bool serviceOpen;

        #endregion Fields

        #region Methods

        public Session(SessionOptions options)
        {
        }

        /// <summary>
        /// False, as with no service running, when the variable is unset or its file is unreadable
        /// or not a JSON object.
        /// </summary>
        public bool Start()
        {
            string path = Environment.GetEnvironmentVariable(DATA_VARIABLE);
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            try
            {
                using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path)))
                {
                    this.data = document.RootElement.Clone();
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is JsonException)
            {
                return false;
            }

            this.started = this.data.ValueKind == JsonValueKind.Object;
            return this.started;
        }

        public void Stop()
        {
            lock (this.queue)
            {
                this.started = false;
                this.serviceOpen = false;
                this.queue.Clear();
            }
        }

        public bool OpenService(string uri)
        {
            this.serviceOpen = this.started && uri == REFDATA_SERVICE;
            return this.serviceOpen;
        }

        /// <summary>
        /// Throws InvalidOperationException for a service that is not open.
        /// </summary>
        public Service GetService(string uri)
        {
            if (!this.serviceOpen || uri != REFDATA_SERVICE)
            {
                throw new InvalidOperationException("Service not open: " + uri);
            }

            return new Service();
        }

        /// <summary>
        /// Queues one RESPONSE event whose "securityData" holds, per security asked for, its
        /// "security" and either "fieldData", with each asked field that the data has, or
        /// "securityError".
        /// </summary>
        public void SendRequest(Request request, CorrelationID correlationID)
        {
            Element response = new Element(request.Operation.Replace("Request", "Response"), false);
            Element securityDataArray = new Element("securityData", true);
            response.AppendElement(securityDataArray);

            Element securities = request.GetElement("securities");
            Element fields = request.GetElement("fields");
            for (int i = 0; i < securities.NumValues; i++)
            {
                string security = securities.GetValueAsString(i);
                Element securityData = new Element("securityData", false);
                securityData.AppendElement(Scalar("security", security));

                JsonElement securityJson;
                if (this.data.TryGetProperty(security, out securityJson) &&
                    securityJson.ValueKind == JsonValueKind.Object)
                {
                    Element fieldData = new Element("fieldData", false);
                    for (int j = 0; j < fields.NumValues; j++)
                    {
                        JsonElement fieldJson;
                        if (securityJson.TryGetProperty(fields.GetValueAsString(j), out fieldJson))
                        {
                            fieldData.AppendElement(FromJson(fields.GetValueAsString(j), fieldJson));
                        }
                    }

                    securityData.AppendElement(fieldData);
                }
                else
                {
                    securityData.AppendElement(Scalar("securityError", "Unknown security " + security));
                }

                securityDataArray.AppendValue(securityData);
            }

            List<Message> messages = new List<Message> { new Message(correlationID, response) };
            lock (this.queue)
            {
                this.queue.Add(new Event(Event.EventType.RESPONSE, messages));
                Monitor.PulseAll(this.queue);
            }
        }

        /// <summary>
        /// Drops the queued events that answer the request of this id.
        /// </summary>
        public void Cancel(CorrelationID correlationID)
        {
            lock (this.queue)
            {
                this.queue.RemoveAll(queued =>
                {
                    foreach (Message message in queued.GetMessages())
                    {
                        if (message.CorrelationID.Value == correlationID.Value)
                        {
                            return true;
                        }
                    }

                    return false;
                });
            }
        }

        /// <summary>
        /// The next queued event, or a TIMEOUT event once timeoutMillis pass with none.
        /// </summary>
        public Event NextEvent(int timeoutMillis)
        {
            lock (this.queue)
            {
                if (this.queue.Count == 0)
                {
                    Monitor.Wait(this.queue, timeoutMillis);
                }

                if (this.queue.Count == 0)
                {
                    return new Event(Event.EventType.TIMEOUT, new List<Message>());
                }

                Event next = this.queue[0];
                this.queue.RemoveAt(0);
                return next;
            }
        }

        /// <summary>
        /// A JSON array becomes an array element, an object an element with one sub-element per
        /// property, and anything else an element holding its text.
        /// </summary>
        private static Element FromJson(string name, JsonElement json)
        {
            if (json.ValueKind == JsonValueKind.Array)
            {
                Element array = new Element(name, true);
                foreach (JsonElement item in json.EnumerateArray())
                {
                    if (item.ValueKind == JsonValueKind.Object || item.ValueKind == JsonValueKind.Array)
                    {
                        array.AppendValue(FromJson(name, item));
                    }
                    else
                    {
                        array.AppendValue(Text(item));
                    }
                }

                return array;
            }

            if (json.ValueKind == JsonValueKind.Object)
            {
                Element group = new Element(name, false);
                foreach (JsonProperty property in json.EnumerateObject())
                {
                    group.AppendElement(FromJson(property.Name, property.Value));
                }

                return group;
            }

            return Scalar(name, Text(json));
        }

        private static Element Scalar(string name, string value)
        {
            Element scalar = new Element(name, false);
            scalar.AppendValue(value);
            return scalar;
        }

        private static string Text(JsonElement json)
        {
            return json.ValueKind == JsonValueKind.String ? json.GetString() : json.GetRawText();
        }

        #endregion Methods
    }
}
