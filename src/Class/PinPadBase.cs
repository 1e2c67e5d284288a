/*
 * Each derived driver calls OnDataSent with a request and OnDataReceived with a reply. Each of
 * these raises its own serial log event first and then a timestamped trace event, with received
 * bytes decoded by Encoding.Default for the trace. Config and tags come in through the constructor
 * and are shared with the rest of the transaction, so IsCardInserted reads T047 at each call and
 * follows whichever reply last set it. ReceivedData is where a derived class takes the pad
 * driver's reply.
 */
using System;
using System.Globalization;
using PINPadEMV.AshraitEmv;

namespace EvviZo.Class
{
    /// <summary>
    /// What every PIN pad driver shares: the settings and tags it works on, its open state, the
    /// last reply, and the log and trace events that carry the serial traffic.
    /// </summary>
    public abstract class PinPadBase
    {
        public delegate void SerialDataReceivedLogHandler(object sender, SerialDataReceivedLogEventArgs e);
        public delegate void SerialDataSentLogEventHandler(object sender, SerialDataSentLogEventArgs e);

        public class SerialDataReceivedLogEventArgs : EventArgs
        {
            public byte[] Data { get; private set; }

            public SerialDataReceivedLogEventArgs(byte[] data)
            {
                Data = data;
            }
        }

        public class SerialDataSentLogEventArgs : EventArgs
        {
            public string Data { get; private set; }

            public SerialDataSentLogEventArgs(string data)
            {
                Data = data;
            }
        }

        protected CTEConfig _configObj;
        protected Tags _tagsObj;
        /// <summary>
        /// Backs IsOpen; it is protected, so only derived drivers set it.
        /// </summary>
        protected bool _open;

        public event EventHandler<EventLogArgs> PINPadEventLog;
        public event EventHandler<TraceEventArgs> PINPadTraceEvent;
        public event SerialDataReceivedLogHandler SerialDataReceivedLog;
        public event SerialDataSentLogEventHandler SerialDataSentLog;

        protected PinPadBase(CTEConfig configObj, Tags tagsObj)
        {
            _configObj = configObj;
            _tagsObj = tagsObj;
        }

        /// <summary>
        /// The text of the last reply.
        /// </summary>
        public string Data { get; protected set; }

        public bool IsOpen
        {
            get { return _open; }
        }

        /// <summary>
        /// As the pad last reported it in T047.
        /// </summary>
        public bool IsCardInserted
        {
            get { return _tagsObj.GetBoolValue(Tags.PrivateElement.T047_IS_CARD_INSIDE); }
        }

        public bool IsSignatureCaptureSupported { get; protected set; }

        public bool IsPinOperationsSupported { get; protected set; }

        protected void OnDataReceived(byte[] data)
        {
            // Copying the event to a local first means a handler removed on another thread between
            // the null test and the call cannot cause a NullReferenceException.
            var handler = SerialDataReceivedLog;
            if (handler != null)
                handler(this, new SerialDataReceivedLogEventArgs(data));
            // The trace gets the same bytes as text, so both events fire for every reply, the log
            // event before the trace.
            OnTrace(TraceEventArgs.Mode.Receive, "Received", System.Text.Encoding.Default.GetString(data));
        }

        protected void OnDataSent(string data)
        {
            var handler = SerialDataSentLog;
            if (handler != null)
                handler(this, new SerialDataSentLogEventArgs(data));
            OnTrace(TraceEventArgs.Mode.Send, "Sent", data);
        }

        private void OnTrace(TraceEventArgs.Mode mode, string direction, string data)
        {
            var handler = PINPadTraceEvent;
            if (handler != null)
                handler(this, new TraceEventArgs(mode, string.Format(CultureInfo.InvariantCulture, "{0:HH:mm:ss.fff} {1}: {2}", DateTime.Now, direction, data) + Environment.NewLine));
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// A derived driver receives the pad driver's reply bytes here.
        /// </summary>
        protected abstract void ReceivedData(object sender, ReceivedDataEventArgs e);
    }
}
