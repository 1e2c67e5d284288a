using System;
using System.IO.Ports;
using EvviZo.Class;


namespace EvviZo.Interface
{
    /// <summary>
    /// Contract every PIN pad driver implements over a serial port. Log events report traffic in
    /// both directions so serial exchanges can be traced.
    /// </summary>
    public interface IPINPad
    {
        //-----------------------
        // PUBLIC EVENTS AND CALLBACK FUNCTIONS
        //-----------------------
        event System.EventHandler<EventLogArgs> PINPadEventLog;                                     // Event raised to log event messages off CPS300 error and debugging
        event System.EventHandler<TraceEventArgs> PINPadTraceEvent;                                 // Event raised to log trace messages off CPS300 error and debugging
        /// <summary>
        /// Carries raw received serial data, separate from the formatted event and trace logs.
        /// </summary>
        event PinPadBase.SerialDataReceivedLogHandler SerialDataReceivedLog;                        // Log the serial data from the serial port
        event PinPadBase.SerialDataSentLogEventHandler SerialDataSentLog;                           // Log the serial data which sent to the serial port
 
        //-----------------------
        // PUBLIC PROPERTIES 
        //-----------------------
        bool IsOpen { get; }                                                                        // Port status flag
        /// <summary>
        /// Reports the current state of the card slot, so callers can check it before a prompt such
        /// as remove card.
        /// </summary>
        bool IsCardInserted { get; }                                                                // Card present in the drive flag
        bool IsSignatureCaptureSupported { get; }                                                   // Is signature capture support flag
        bool IsPinOperationsSupported { get; }                                                      // Is pin operations support flag
        /// <summary>
        /// When false, the driver is not expected to use ping messages, so callers check this
        /// before relying on Ping.
        /// </summary>
        bool UsePing { get; }                                                                       // Use ping serial message flag

        //-----------------------
        // PUBLIC FUNCTIONS 
        //-----------------------
        // Open and close
        void Open();                                                                                // Open serial port 
        void Close();                                                                               // Close serial port

        // Pin pad info
        string GetSerialNumber();                                                                   // Return the pin pad serial number

        // Pin pad functions
        bool Upload(string fileName);                                                               // To upload a file to the device
        bool Cancel();                                                                              // To send cancel transaction message to the pin pad
        bool FinishTransaction();                                                                   // To send finish transaction message to the device
        /// <summary>
        /// EmvExecute starts the EMV step and EmvFinish closes it, so they are used as a pair
        /// around host authorisation.
        /// </summary>
        bool EmvExecute();                                                                          // To send EMV execute command
        bool EmvFinish();                                                                           // To send EMV finish command
        void Dispose();                                                                             // To release all memory

        // PIN PAD Functions
        bool GetCardEntry();                                                                        // To get card data
        /// <summary>
        /// Unlike GetCardEntry, this runs the full customer interaction on the pad and reads the
        /// card as part of it.
        /// </summary>
        bool UiCommand();                                                                           // To start the customer experiance. READS CARD DATA.
        /// <summary>
        /// The flag chooses whether the serial port is closed once the ping completes.
        /// </summary>
        bool Ping(bool closePort);                                                                  // To send ping message
        /// <summary>
        /// Only sends the launch command and returns nothing, so the caller gets no confirmation
        /// that the app started.
        /// </summary>
        void SendSoftwareActivate();                                                                // Command pin pad to launch our android app.

        bool EnterLltMode();                                                                        // To enter the PIN pad to LLT mode
        bool RestartPinPad();                                                                       // To restart the pinpad
        bool CommunicationTest();                                                                   // To execute CommunicationTest
    }
}
