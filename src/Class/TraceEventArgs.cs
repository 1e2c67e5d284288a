using System;

namespace EvviZo.Class
{
    /// <summary>
    /// Event class used to handle trace notifications
    /// </summary>
    public class TraceEventArgs : EventArgs
    {
        #region Variables
        private Mode _traceMode;
        private string _traceText;
        #endregion

        #region Properties
        public Mode TraceMode
        {
            get { return _traceMode;}
            set { _traceMode = value; }
        }

        public string TraceText
        {
            get { return _traceText; }
            set { _traceText = value; }
        }

        /// <summary>
        /// Tells listeners how to present TraceText, for example as a title or as sent or received
        /// data.
        /// </summary>
        public enum Mode
        {
            Hidden = 0,
            Title = 1,
            Send = 2,
            Receive = 3,
        }
        #endregion

        /// <summary>
        /// Leaves TraceMode as Hidden (0) and TraceText null until they are set.
        /// </summary>
        public TraceEventArgs() { }

        /// <summary>
        /// Constructor for object, set trace type and text
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="text"></param>
        public TraceEventArgs(Mode mode, string text) {
            _traceMode = mode;
            _traceText = text;
        }
    }
}
