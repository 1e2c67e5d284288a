using System;
using System.IO;


namespace EvviZo.Class                                
{
    /// <summary>
    /// Debug Trace Events - For tracing of Host Commands and Pin Pad Commands
    /// </summary>
    public class CTEDebugEvents
    {                
        /// <summary>
        /// Files larger than this, in bytes, are rolled to ".old" when a trace is started.
        /// </summary>
        private const int MaxTraceFileSize = 1048576;  // 1048576 = 1MB   
        private string _traceFolder;

        // - - - - - - -         
        /// <summary>
        /// Raised when a new Tag data is available 
        /// </summary>
        public event EventHandler<UpdatedTagsEventArgs> UpdatedTagsEvent;

        /// <summary>
        /// Raised a transaction packet is sent or received to the PINPad
        /// Host->Device or Device->Host        
        /// </summary>
        public event EventHandler<TraceEventArgs> PINPadTraceEvent;

        /// <summary>
        /// Raised a transaction packet is sent or received to the Insert/Tap EMV Reader.
        /// Host->Device or Device->Host        
        /// </summary>
        public event EventHandler<TraceEventArgs> ReaderTraceEvent;

        /// <summary>
        /// Logging mode - On/Off - Off by default.
        /// </summary>
        public bool EnableLogging { get; set; }

        private string _pinpadTraceFileName = "";
        private string _readerTraceFileName = "";
        private string _hostTraceFileName = "";


        // Constructors ------------------------------------------
        /// <summary>
        /// Default Constructor
        /// </summary>
        public CTEDebugEvents()
        {            
        }

        /// <summary>
        /// Second form of constructor with the Trace folder
        /// </summary>
        /// <param name="traceFolder">folder display path</param>
        internal CTEDebugEvents(string traceFolder)
        {
            _traceFolder = traceFolder;
        }


        /// <summary>
        /// Fire Event - TriggerTagsEvent
        /// </summary>
        /// <param name="sender">sender Class</param>
        /// <param name="e">event data</param>
        internal void TriggerTagsEvent(object sender, UpdatedTagsEventArgs e)
        {
            if (UpdatedTagsEvent != null)
            {
                UpdatedTagsEvent(this, e);
            }
        }
        
        /// <summary>
        /// Start Host Trace
        /// </summary>
        /// <param name="fileName">file name for the trace log (w/o path)</param>
        internal void StartHostTrace(string fileName)
        {
            // The folder is joined by plain concatenation, so _traceFolder must end with a path
            // separator or the name is glued onto the last folder name.
            _hostTraceFileName = _traceFolder + fileName;
            ValidateTraceFile(_hostTraceFileName);
            // Header line is the full file name, the version and a 12-hour timestamp, with a blank
            // line before it to set each session apart.
            WriteToTraceFile(_hostTraceFileName, Environment.NewLine + String.Format("{0}\t\tVersion {1}\t\t{2:yyyy/MM/dd hh:mm:ss tt}", _hostTraceFileName, Globals.Instance.Version, DateTime.Now) + Environment.NewLine);
        }

        /// <summary>
        /// Start PINPad Trace
        /// </summary>
        /// <param name="fileName">file name for the trace log (w/o path)</param>
        internal void StartPINPadTrace(string fileName)
        {
            _pinpadTraceFileName = _traceFolder + fileName;
            ValidateTraceFile(_pinpadTraceFileName);    
            WriteToTraceFile(_pinpadTraceFileName, Environment.NewLine + String.Format("{0}\t\tVersion {1}\t\t{2:yyyy/MM/dd hh:mm:ss tt}", _pinpadTraceFileName, Globals.Instance.Version, DateTime.Now) + Environment.NewLine); 
        }

        /// <summary>
        /// Fire File and Event Callback - PINPad Trace Callback
        /// </summary>
        /// <param name="sender">sender Class</param>
        /// <param name="e">event data</param>
        internal void TriggerPINPadTraceEvent(object sender, TraceEventArgs e)
        {
            // The file write comes first and is outside the try, so a write failure keeps its
            // TRACE_FILE_WRITE_ERROR message instead of being reported as a delegate error.
            WriteToTraceFile(_pinpadTraceFileName, e.TraceText);

            try
            {   
                // Handlers are not called for Mode.Hidden, yet the text is still written to the
                // file above.
                if (PINPadTraceEvent != null && e.TraceMode != TraceEventArgs.Mode.Hidden)
                {
                    PINPadTraceEvent(this, e);
                }
            }
            catch (Exception ex)
            {
                throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.TRACE_DELEGATE_ERROR) + ": " + ex.Message, ex.GetType().Name);
            }
        }

         /// <summary>
        /// Start Reader Trace
        /// </summary>
        /// <param name="fileName">file name for the trace log (w/o path)</param>
        internal void StartReaderTrace(string fileName)
        {
            _readerTraceFileName = _traceFolder + fileName;
            ValidateTraceFile(_readerTraceFileName);
            WriteToTraceFile(_readerTraceFileName, Environment.NewLine + String.Format("{0}\t\tVersion {1}\t\t{2:yyyy/MM/dd hh:mm:ss tt}", _readerTraceFileName, Globals.Instance.Version, DateTime.Now) + Environment.NewLine);
        }

        /// <summary>
        /// Fire File and Event Callback - Reader Trace Callback
        /// </summary>
        /// <param name="sender">sender Class</param>
        /// <param name="e">event data</param>
        internal void TriggerReaderTraceEvent(object sender, TraceEventArgs e)
        {
            // Same order as the PIN pad trace: file first, then the handler, which is skipped for
            // Mode.Hidden.
            WriteToTraceFile(_readerTraceFileName, e.TraceText);

            try
            {
                if (ReaderTraceEvent != null && e.TraceMode != TraceEventArgs.Mode.Hidden)
                {
                    ReaderTraceEvent(this, e);
                }
            }
            catch (Exception ex)
            {
                throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.TRACE_DELEGATE_ERROR) + ": " + ex.Message, ex.GetType().Name);
            }
        }

        /// <summary>
        /// Write Trace Text to File
        /// </summary>
        /// <param name="fileName">file name</param>
        /// <param name="traceText">text to write</param>
        internal void WriteToTraceFile(string fileName, string traceText)
        {
            // One lock per instance serialises the host, PIN pad and reader writes, so lines from
            // different threads are not interleaved within a file.
            lock (this)
            {
                // Nothing is written while logging is off or before the matching Start method has
                // set a file name.
                if (EnableLogging && !String.IsNullOrEmpty(fileName) && traceText != null)
                {
                    try
                    {
                        // The file is opened in append mode and closed after every write, so no
                        // handle is held between calls.
                        using (StreamWriter sw = new StreamWriter(fileName, true))
                        {
                            sw.Write(traceText);
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.TRACE_FILE_WRITE_ERROR) + ": " + fileName + ": " + ex.Message, ex.GetType().Name);
                    }
                }
            }
        }

        // - - - - - - - - -
        /// <summary>
        /// Validate Trace files
        /// </summary>
        /// <param name="fileName">file name</param>
        private void ValidateTraceFile(string fileName)
        {
            // With logging off, neither the folder nor the file is touched.
            if (!EnableLogging)
            {
                return;
            }

            try
            {                
                if (!Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(fileName))))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fileName)));
                }
            }
            catch (Exception ex)
            {
                throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.TRACE_FOLDER_ERROR) + ": " + ex.Message, ex.GetType().Name);
            }            
         
            try
            {
                if (File.Exists(fileName))
                {
                    // Opening and closing the file first makes a locked or unreadable file fail
                    // here with TRACE_FILE_ERROR before the size is checked.
                    FileStream fs = new FileStream(fileName, FileMode.Open);
                    fs.Close();
                    FileInfo fi = new FileInfo(fileName);
                    long fileSize = fi.Length;

                    // Rollover keeps one backup only: the previous ".old" is deleted, the current
                    // file becomes ".old", and an empty file takes its place. Example: a
                    // 1048577-byte file is rolled over, while one of exactly 1048576 bytes is
                    // kept.
                    if (fileSize > MaxTraceFileSize)
                    {
                        File.Delete(fileName + ".old");
                        File.Move(fileName, fileName + ".old");
                        fs = File.Create(fileName);
                        fs.Close();
                    }
                }
                else
                {
                    FileStream fs = File.Create(fileName);
                    fs.Close();
                }
            }            
            catch (Exception ex)
            {
                throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.TRACE_FILE_ERROR) + ": " + fileName + ": " + ex.Message, ex.GetType().Name);
            }
        }
    }
}
