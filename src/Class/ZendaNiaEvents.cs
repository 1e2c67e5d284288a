using System;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Globalization;

namespace EvviZo.Class
{
    /// <summary>
    /// ZendaNia Events - for Event Logging, Printer Trace, Engine Callback
    /// </summary>
    public class ZendaNiaEvents
    {                
        /// <summary>
        /// Byte limit for the event log and the printer trace, checked only when each one is
        /// started.
        /// </summary>
        private const int MaxTraceFileSize = 1048576;  // 1048576 = 1MB  

        private bool _enableLogging;
        private string _eventLogFolder;
        private string _printerTraceFolder;

        // - - - - - -  
        /// <summary>
        /// Raised by the engine when processing. Used to send information to an event log.
        /// The event log is very helpful in debugging. 
        /// </summary>
        public event EventHandler<EventLogArgs> EventLogEvent;

        /// <summary>
        /// Raised when the Engine requires extra input. For example when a TAG_ID datum is missing.
        /// Occasionally this tag is required for a transaction. In these cases the transaction is paused and the application
        /// is required to respond with the requested data to continue with the transaction.
        /// </summary>
        public event EventHandler<EngineCallbackEventArgs> EngineCallbackEvent;

        /// <summary>
        /// Logging mode - On/Off - Off by default.
        /// </summary>
        public bool EnableLogging
        {
            get { return _enableLogging; }
            set { _enableLogging = value; }
        }
        private string _eventLogFileName = "";  // Event Log File name    
        private string _printerTraceFileName = "";  // Printer Trace File name


        // - - - - - -  
        /// <summary>
        /// Event Logger - Constructor
        /// </summary>
        public ZendaNiaEvents()
        {
        }

        /// <summary>
        /// Second form of Event Logger constructor.
        /// </summary>
        /// <param name="eventLogFolder">Event Log folder path</param>
        /// <param name="printerTraceFolder">Printer Trace Path</param>
        internal ZendaNiaEvents(string eventLogFolder, string printerTraceFolder)
        {
            _eventLogFolder = eventLogFolder;
            _printerTraceFolder = printerTraceFolder;
        }

        /// <summary>
        /// Start Event Log - Trace host events
        /// </summary>
        /// <param name="fileName">file name for the trace log (w/o path)</param>
        /// <param name="eventLogTitle">Event Log Title</param>
        internal void StartEventLog(string fileName, string eventLogTitle)
        {
            // The folder is concatenated without a separator, so _eventLogFolder must end with
            // one.
            _eventLogFileName = _eventLogFolder + fileName;
            ValidateEventLogFile(_eventLogFileName);            
            // The file must be validated before these writes, because the writes do not create the
            // folder.
            WriteToEventLog(EventLogArgs.Level.TopLevel, Environment.NewLine + String.Format("{0}\t\tVersion {1}\t\t{2:yyyy/MM/dd hh:mm:ss tt}", _eventLogFileName, Globals.Instance.Version, DateTime.Now)); 
            WriteToEventLog(EventLogArgs.Level.TopLevel, String.Format(CultureInfo.InvariantCulture, "{0:HH:mm:ss.fff} {{StartLog}}", DateTime.Now));                        
            // The title goes through TriggerEventLog, so it reaches subscribers as well as the
            // file; the two header lines above go to the file only.
            TriggerEventLog(this, new EventLogArgs( EventLogArgs.Level.TopLevel, eventLogTitle, false) );
        }

        /// <summary>
        /// End Event log
        /// </summary>
        internal void EndEventLog()
        {   
            WriteToEventLog(EventLogArgs.Level.TopLevel, String.Format(CultureInfo.InvariantCulture, "{0:HH:mm:ss.fff} {{EndLog}}", DateTime.Now));
        }


        /// <summary>
        /// Fire File and Event Callback - Trace Event Callback
        /// </summary>
        /// <param name="sender">sender Class</param>
        /// <param name="e">event data</param>
        internal void TriggerEventLog(object sender, EventLogArgs e)
        {
            // The file is written first, so a throwing subscriber cannot stop the entry from being
            // logged.
            WriteToEventLog(e.EventLevel, e.EventText);

            try
            {   
                if (EventLogEvent != null)
                {
                    EventLogEvent(this, e);
                }
            }
            catch (Exception ex)
            {
                throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.EVENTLOG_DELEGATE_ERROR) + ": " + ex.Message, ex.GetType().Name);
            }
        }

        /// <summary>
        /// Write Event Log File - One line
        /// </summary>
        /// <param name="level">Print Level</param>
        /// <param name="eventText">text to trace</param>
        private void WriteToEventLog(EventLogArgs.Level level, string eventText)
        {
            // Locks the same instance as the printer writer, so event and printer writes never run
            // at the same time.
            lock (this)
            {
                if (EnableLogging && !String.IsNullOrEmpty(_eventLogFileName) && eventText != null)
                {
                    try
                    {
                        // Opened in append mode for each line; the file is created when missing,
                        // but the folder must already exist.
                        using (TextWriter writer = new StreamWriter(_eventLogFileName, true))
                        {
                            // Format Text Line
                            writer.WriteLine(FormatEventLogText(level, eventText));
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.EVENTLOG_WRITE_ERROR) + ": " + ex.Message, ex.GetType().Name);
                    }
                }
            }
        }

        /// <summary>
        /// Write Event Log File - Multiple lines
        /// </summary>
        /// <param name="level">Print Level</param>
        /// <param name="eventTextLines">Multiple line text</param>
        private void WriteToEventLog(EventLogArgs.Level level, List<string> eventTextLines)
        {
            // All lines go through one open and close, so the block stays together in the file
            // while the lock is held.
            lock (this)
            {
                if (EnableLogging && !String.IsNullOrEmpty(_eventLogFileName) && eventTextLines != null)
                {
                    try
                    {
                        using (TextWriter writer = new StreamWriter(_eventLogFileName, true))
                        {
                            // Format Text Line
                            foreach (string s in eventTextLines)
                            {
                                writer.WriteLine(FormatEventLogText(level, s));
                            }                            
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.EVENTLOG_WRITE_ERROR) + ": " + ex.Message, ex.GetType().Name);
                    }
                }
            }
        }
        
        /// <summary>
        /// Format Event Text - Multiple Indent levels.
        /// </summary>
        /// <param name="level">Event Level</param>
        /// <param name="eventText">input text</param>
        /// <returns>formated string</returns>
        private string FormatEventLogText(EventLogArgs.Level level, string eventText)
        {
            // Each level adds one more tab before a "+ " marker; TopLevel and any level not listed
            // are written as given.
            switch (level)
            {
                case EventLogArgs.Level.TopLevel:
                    return eventText;
                case EventLogArgs.Level.Level2:
                    return "\t+ " + eventText;
                case EventLogArgs.Level.Level3:
                    return "\t\t+ " + eventText;
                case EventLogArgs.Level.Level4:
                    return "\t\t\t+ " + eventText;
                default:
                    return eventText;
            }
        }

        /// <summary>
        /// Callback when Engine requires a Tag Data from the caller.
        /// </summary>
        /// <param name="txnObj">Transaction Object to store additional TAG_ID received</param>
        /// <param name="tagRequired">Tag_ID required</param>
        /// <param name="minDigits">minimum Digits</param>
        /// <param name="maxDigits">maximum Digits</param>
        /// <param name="regexValidate">Regular Expression String used to validate for allowed characters (e.g. numeric "^[0-9]+$" )</param>
        /// <param name="allowEmptyEntry">Reject if only on spaces or empty</param>
        internal bool TriggerCallbackEvent(CTETxnObject txnObj, Tags.EmvElement tagRequired, int minDigits, int maxDigits, string regexValidate, bool allowEmptyEntry)
        {
            try
            {
                // Every request is logged before the handler runs, so the log shows it even when
                // the handler is missing or fails.
                TriggerEventLog(this, new EventLogArgs(EventLogArgs.Level.Level2, "Engine Callback: " + tagRequired.ToString()));
          
                if (EngineCallbackEvent == null)
                {
                    // Caught below and rewrapped, so the caller sees CALLBACK_DELEGATE_ERROR with
                    // this text as its inner message.
                    throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.CALLBACK_HANDLER_NOT_DEFINED));
                }

                EngineCallbackEventArgs eventArgs = new EngineCallbackEventArgs(tagRequired, minDigits, maxDigits, regexValidate, allowEmptyEntry);                
                EngineCallbackEvent(this, eventArgs);

                // Cancel returns false without storing anything, so the caller decides whether the
                // transaction stops.
                if (eventArgs.Cancel)
                {
                    return false;
                }

                // The handler may have changed AllowEmptyEntry, and its value is what is checked
                // here, not the argument passed in.
                if (eventArgs.AllowEmptyEntry == false && string.IsNullOrWhiteSpace(eventArgs.TagData))
                {
                    throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.INVALID_CALLBACK_DATA));
                }

                // The regex is applied only to non-empty data; empty data that was allowed is
                // stored without a match. The pattern is the argument, not a value the handler
                // changed. minDigits and maxDigits are passed to the handler but are not checked
                // here.
                if (eventArgs.TagData != null && eventArgs.TagData.Length > 0 && regexValidate != null && regexValidate.Length > 0)
                {
                    // Reg Expression Validation - https://msdn.microsoft.com/en-us/library/az24scfc(v=vs.110).aspx
                    if (!Regex.IsMatch(eventArgs.TagData, regexValidate))
                    {
                        throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.INVALID_CALLBACK_DATA));
                    }                    
                }
                                
                // The tag id is read back from the event args, so the value is stored under
                // whichever tag the handler left there.
                txnObj.TagsObj.SetStringValue(eventArgs.TagRequired, eventArgs.TagData);
                
                return true;
            }
            catch (Exception ex)
            {
                throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.CALLBACK_DELEGATE_ERROR) + ": " + ex.Message, ex.GetType().Name);         
            }
        }

        /// <summary>
        /// Start Printer Trace
        /// </summary>
        /// <param name="fileName">file name for the trace (without path)</param>
        internal void StartPrinterTrace(string fileName)
        {
            // _printerTraceFolder must end with a separator, since the name is appended directly.
            _printerTraceFileName = _printerTraceFolder + fileName;

            // Validation runs before the header write, so the folder and file exist and any
            // rollover has been done first.
            ValidatePrinterFile(_printerTraceFileName);

            // Write Trace Info            
            WriteToPrinterFile( String.Format("<p><br />{0}<br />Version {1}<br />{2}</p></html>", _printerTraceFileName, Globals.Instance.Version, DateTime.Now) );            
        }

        /// <summary>
        /// Write Trace Text to File 
        /// </summary>
        /// <param name="printerText">text to write</param>
        private void WriteToPrinterFile(string printerText)
        {
            lock (this)
            {
                // Skipped while logging is off or before StartPrinterTrace has set a file name.
                if (EnableLogging && _printerTraceFileName != null && _printerTraceFileName.Length > 0 && printerText != null)
                {
                    try
                    {
                        using (StreamWriter sw = new StreamWriter(_printerTraceFileName, true))
                        {
                            sw.Write(printerText);
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.PRINTER_FILE_WRITE_ERROR) + ": " + _printerTraceFileName + ": " + ex.Message, ex.GetType().Name);
                    }
                }
            }
        }


        /// <summary>
        /// Validate Event Log file - File should exist and should not be too large. Directory should exist.
        /// </summary>
        /// <param name="fileName">file name</param>
        private void ValidateEventLogFile(string fileName)
        {
            if (!_enableLogging)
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
                throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.EVENTLOG_FOLDER_ERROR) + ": " + ex.Message, ex.GetType().Name);
            }   

            try
            {
                if (File.Exists(fileName))
                {
                    // Open and close makes a locked file fail with EVENTLOG_FILE_ERROR before the
                    // size check.
                    FileStream fs = new FileStream(fileName, FileMode.Open);
                    fs.Close();
                    FileInfo fi = new FileInfo(fileName);
                    long fileSize = fi.Length;

                    // Keeps a single ".old" backup, replacing any earlier one, and starts an empty
                    // log.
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
                throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.EVENTLOG_FILE_ERROR) + ": " + fileName + ": " + ex.Message, ex.GetType().Name);
            }
        }

        /// <summary>
        /// Validate Printer Trace file - File should exist and should not be too large. Directory should exist.
        /// </summary>
        /// <param name="fileName">file name</param>
        private void ValidatePrinterFile(string fileName)
        {
            if (!_enableLogging)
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
                throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.PRINTER_FOLDER_ERROR) + ": " + ex.Message, ex.GetType().Name);
            }

            try
            {
                if (File.Exists(fileName))
                {
                    FileStream fs = new FileStream(fileName, FileMode.Open);
                    fs.Close();
                    FileInfo fi = new FileInfo(fileName);
                    long fileSize = fi.Length;

                    // Same rollover rule as the event log: anything above 1048576 bytes moves to
                    // ".old".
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
                throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.PRINTER_FILE_ERROR) + ": " + fileName + ": " + ex.Message, ex.GetType().Name);
            }
        }
    }
}
