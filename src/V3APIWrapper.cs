/*
 * Asks the reference data service how large a bulk field's result is for one security. The
 * constructor opens a session and the refdata service. SendBulkFieldRequest then sends one
 * request, arms a one-shot ten-second timer and reads events until a final response arrives or the
 * timer sets timedOut. An array value found in a response gives an Offset; timedOut is shared with
 * the timer's handler under timerLock.
 */
using System;
using System.Timers;
using Talrotro.Util;
using Talrotrolp.Blpapi;
#pragma warning disable CA1859

namespace Talrotro.Excel.FormulaRendering
{
    public class V3APIWrapper
    {
        private Session session;

        /// <summary>
        /// True only when the session started and the refdata service opened; otherwise every
        /// request returns null at once.
        /// </summary>
        private readonly bool sessionSetUp;
        private const string REFDATA_SERVICE = "//blp/refdata";
        private static readonly Name SECURITY_ERROR = new Name("securityError");
        private static readonly Name SECURITY_DATA = new Name("securityData");
        private static readonly Name FIELD_EXCEPTIONS = new Name("fieldExceptions");
        private bool timedOut;
        private System.Timers.Timer timer = new System.Timers.Timer();
        private readonly object timerLock = new object();

        public V3APIWrapper()
        {
            sessionSetUp = false;
            timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
            if (createSession() && session.OpenService(REFDATA_SERVICE))
            {
                sessionSetUp = true;
            }
        }

        /// <summary>
        /// Because AutoReset is false, Enabled is already false when the timer fires for the
        /// current request, so the handler ends the wait by setting timedOut.
        /// </summary>
        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (timerLock)
            {
                // A handler left over from an earlier request finds the timer armed again for the
                // next one, and leaves its timedOut alone.
                if (!timer.Enabled) { StopTimer(); }
            }
        }

        /// <summary>
        /// Clears timedOut and arms a single ten-second wait under the lock, so no handler can run
        /// between those two steps.
        /// </summary>
        private void StartTimer()
        {
            lock (timerLock)
            {
                timedOut = false;
                timer.AutoReset = false;
                timer.Enabled = true;
                timer.Interval = 10000;
            }
        }

        /// <summary>
        /// Callers hold timerLock. Setting timedOut here, even on a normal response, leaves the
        /// flag true until the next StartTimer.
        /// </summary>
        private void StopTimer()
        {
            timer.Enabled = false;
            timedOut = true;
        }

        /// <summary>
        /// Stops any earlier session before replacing it; the return value tells whether the new
        /// session started.
        /// </summary>
        private bool createSession()
        {
            if (session != null)
            {
                session.Stop();
            }

            session = new Session(new SessionOptions());

            return session.Start();
        }

        /// <summary>
        /// Returns the column and row counts the bulk field's result will fill, or null if the
        /// session is not set up, or no event holds the field as an array before the response
        /// ends or the ten-second wait runs out.
        /// </summary>
        public Offset SendBulkFieldRequest(string security, string field)
        {
            if (!sessionSetUp) { return null; }

            Offset size = null;
            var smService = session.GetService(REFDATA_SERVICE);
            Request request;

            // Fields with the PORTFOLIO_ prefix go to PortfolioDataRequest, and the same flag
            // later selects PortfolioDataResponse as the message type to read.
            var isPortfolioRequest = field.StartsWith("PORTFOLIO_");

            if (isPortfolioRequest)
                request = smService.CreateRequest("PortfolioDataRequest");
            else
                request = smService.CreateRequest("ReferenceDataRequest");

            var securities = request.GetElement("securities");
            var fields = request.GetElement("fields");

            securities.AppendValue(security);
            fields.AppendValue(field);

            // Every call uses correlation ID 1, so cancelling it first drops any still-pending
            // earlier request before the new one is sent.
            var correlationId = new CorrelationID(1);
            session.Cancel(correlationId);
            session.SendRequest(request, correlationId);

            StartTimer();

            // Each NextEvent waits at most one second, so the loop checks the ten-second deadline
            // at least that often; a partial response can set size, and a later event without the
            // field keeps it.
            while (!timedOut)
            {
                var eventObj = session.NextEvent(1000);
                size = processEvent(eventObj, session, field, isPortfolioRequest) ?? size;

                // A final response ends the loop; the timer is stopped only if its handler has not
                // already done so.
                if (eventObj.Type == Event.EventType.RESPONSE)
                {
                    lock (timerLock) { if (!timedOut) { StopTimer(); } }
                    break;
                }
            }
            return size;
        }

        /// <summary>
        /// Only response and partial response events are read. Any other event, such as the one
        /// returned when the one-second wait ends with nothing, gives null, as does any exception
        /// while reading.
        /// </summary>
        private Offset processEvent(Event eventObj, Session session, string field, bool isPortfolioRequest)
        {
            try
            {
                switch (eventObj.Type)
                {
                    case Event.EventType.RESPONSE:
                        return processRequestDataEvent(eventObj, session, field, isPortfolioRequest);
                    case Event.EventType.PARTIAL_RESPONSE:
                        return processRequestDataEvent(eventObj, session, field, isPortfolioRequest);
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        private Offset processRequestDataEvent(Event eventObj, Session session, string field, bool isPortfolioRequest)
        {
            foreach (Message msg in eventObj.GetMessages())
            {
                var resp = isPortfolioRequest ? "PortfolioDataResponse" : "ReferenceDataResponse";

                if (msg.MessageType.Equals(Name.GetName(resp)))
                {
                    Element securityDataArray = msg.GetElement(SECURITY_DATA);

                    int numItems = securityDataArray.NumValues;
                    for (int i = 0; i < numItems; ++i)
                    {
                        Element securityData = securityDataArray.GetValueAsElement(i);
                        var fieldData = securityData.GetElement("fieldData");

                        // The first security entry that holds the field decides the result; later
                        // entries are not read.
                        if (fieldData.HasElement(field))
                        {
                            var fieldValue = fieldData.GetElement(field);
                            if (fieldValue.IsArray)
                            {
                                // Columns come from the first row's element count and rows from
                                // the value count, so three rows of two elements give Offset(2,
                                // 3).
                                return new Offset(fieldValue.GetValueAsElement(0).NumElements, fieldValue.NumValues);
                            }
                            return null;
                        }
                    }
                }
            }
            return null;
        }
    }
}
