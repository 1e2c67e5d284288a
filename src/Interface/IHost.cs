using System;
using System.Collections.Generic;
using EvviZo.Class;


namespace EvviZo.Interface
{
    /// <summary>
    /// Contract every payment host driver implements. The engine asks the Is...Allowed checks
    /// before running a transaction, and each bool call reports whether the host step succeeded.
    /// </summary>
    public interface IHost
    {
        //-----------------------
        // PUBLIC EVENTS AND CALLBACK FUNCTIONS
        //-----------------------
        // Host driver callback event
        event EventHandler<HostDriverCallbackEventArgs> HostDriverCallbackEvent;

        // Event raised to log event messages to the log viewer
        event EventHandler<EventLogArgs> HostEventLog;

        // Event raised to log trace messages to the log viewer  
        event EventHandler<TraceEventArgs> HostTraceEvent;

        //-----------------------
        // PUBLIC PROPERTIES 
        //-----------------------
        // Host port status flag
        bool IsOpen { get; }

        //-----------------------
        // PUBLIC FUNCTIONS 
        //-----------------------
        // Host exposed internal functions which can be called externally
        void Open();
        void Close();
        bool IsAdminTransactionTypeAllowed(TxnObject.TransactionType txnType);
        bool IsManualTransactionTypeAllowed(TxnObject.TransactionType txnType, TxnObject.TxnClass txnClass);
        bool IsMsrTransactionTypeAllowed(TxnObject.TransactionType txnType, TxnObject.TxnClass txnClass);
        /// <summary>
        /// EMV checks also take the card application id, so the same transaction type can be
        /// allowed for one application and refused for another.
        /// </summary>
        bool IsEmvTransactionTypeAllowed(TxnObject.TransactionType txnType, TxnObject.TxnClass txnClass, string aid);
        bool IsAdjustmentReqd();
        /// <summary>
        /// Decided from the type of the original transaction being reversed, not from the reversal
        /// itself.
        /// </summary>
        bool isReversalAllowed(TxnObject.TransactionType originalTxnType, TxnObject.TxnClass txnClass);

        // Host exposed functions which executes host host transactions
        bool GetOfflineApproval();                                                                       // Offline approval processing  
        bool Transaction();                                                                              // Financial transaction
        bool Adjustment();                                                                               // Adjustment transaction
        /// <summary>
        /// The reversal type is passed in so one entry point covers every reversal reason.
        /// </summary>
        bool Reversal(TxnObject.ReversalType reversalType);                                              // Reversal transaction
        /// <summary>
        /// Receives the list of stored transaction records to settle; the host works from that
        /// list, not from its own state.
        /// </summary>
        bool Settlement(List<TxnRecord> txnList);                                                        // Settlement transaction
        bool ParameterDownload();                                                                        // Parameter download

        void Dispose();
    }
}
