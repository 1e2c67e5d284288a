/*
 * Maps operator message ids to their display text, and gives the pad protocol's command, direction
 * and result codes names of their own. GetOperatorText reads each id's Description attribute
 * through ToDescription, so the text sits beside the id. The three code enums take their numbers
 * by cast from TxnObject enums, so a plain cast moves a value between the two and both change
 * together.
 */
using System.ComponentModel;

namespace EvviZo.Class
{
    /// <summary>
    /// Operator texts and the codes of the PIN pad protocol.
    /// </summary>
    public static class Message
    {
        /// <summary>
        /// An id with no Description gives its member name, and a number with no member gives that
        /// number as text.
        /// </summary>
        public static string GetOperatorText(OperatorMessageID id)
        {
            return id.ToDescription();
        }

        /// <summary>
        /// The members take 0, 1, 2 and so on in declaration order, so inserting one renumbers
        /// every member after it.
        /// </summary>
        public enum OperatorMessageID
        {
            [Description("Callback handler error")]
            CALLBACK_DELEGATE_ERROR,
            [Description("Callback handler is not defined")]
            CALLBACK_HANDLER_NOT_DEFINED,
            [Description("Invalid callback data")]
            INVALID_CALLBACK_DATA,
            /// <summary>
            /// Unlike the other texts, this one and the next end with a colon and a space.
            /// </summary>
            [Description("PIN pad connection error: ")]
            COMMS_AGENT_CONNECTION_ERROR,
            [Description("PIN pad communication exception: ")]
            COMMS_AGENT_EXCEPTION,
            [Description("Driver settings folder error")]
            DRIVER_SETTINGS_FOLDER_ERROR,
            [Description("Driver settings file error")]
            DRIVER_SETTINGS_FILE_ERROR,
            [Description("Driver settings file write error")]
            DRIVER_SETTINGS_FILE_WRITE_ERROR,
            [Description("Driver settings object error")]
            DRIVER_SETTINGS_OBJECT_ERROR,
            [Description("Event log handler error")]
            EVENTLOG_DELEGATE_ERROR,
            [Description("Event log folder error")]
            EVENTLOG_FOLDER_ERROR,
            [Description("Event log file error")]
            EVENTLOG_FILE_ERROR,
            [Description("Event log write error")]
            EVENTLOG_WRITE_ERROR,
            [Description("Printer trace folder error")]
            PRINTER_FOLDER_ERROR,
            [Description("Printer trace file error")]
            PRINTER_FILE_ERROR,
            [Description("Printer trace write error")]
            PRINTER_FILE_WRITE_ERROR,
            [Description("Trace handler error")]
            TRACE_DELEGATE_ERROR,
            [Description("Trace folder error")]
            TRACE_FOLDER_ERROR,
            [Description("Trace file error")]
            TRACE_FILE_ERROR,
            [Description("Trace file write error")]
            TRACE_FILE_WRITE_ERROR,
            [Description("Tags handler error")]
            TAGSOBJECT_DELEGATE_ERROR,
            [Description("Error loading the configuration file")]
            LOAD_CONFIG_FILE_ERROR,
            [Description("Error saving the configuration file")]
            SAVE_CONFIG_FILE_ERROR,
            [Description("File not found")]
            FILE_NOT_FOUND,
            [Description("Parameter download error")]
            PARAMETER_DOWNLOAD_ERROR,
            [Description("Missing or invalid data element")]
            MISSING_OR_INVALID_DATA_ELEMENT,
            [Description("Transaction object is not defined")]
            TXN_OBJECT_NOT_DEFINED,
            [Description("PIN pad object is not defined")]
            PINPAD_OBJECT_NOT_DEFINED,
            [Description("Unsupported currency code")]
            UNSUPPORTED_CURRENCY_CODE,
        }

        /// <summary>
        /// The command codes sent in T001, numbered as TxnObject.Command.
        /// </summary>
        public enum PinPadCommands
        {
            /// <summary>
            /// Each member carries the number of a TxnObject.Command member, and the names differ,
            /// so look up the pairing here rather than by name.
            /// </summary>
            CardEntry = (int)TxnObject.Command.t1_GetCardData,
            EnterLLTMode = (int)TxnObject.Command.t2_EnterLltMode,
            CommunicationTest = (int)TxnObject.Command.t3_CommunicationTest,
            EmvTransaction = (int)TxnObject.Command.t4_ProcessEmv,
            Restart = (int)TxnObject.Command.t5_RestartPINPad,
            /// <summary>
            /// NotificationToPinPad carries the t6_FinishEMV number, GetStatus the
            /// t9_PINPadConfiguration number, and Message, below, the t20_FinishTransaction number.
            /// </summary>
            NotificationToPinPad = (int)TxnObject.Command.t6_FinishEMV,
            GetStatus = (int)TxnObject.Command.t9_PINPadConfiguration,
            PingPinPadTest = (int)TxnObject.Command.tA_Ping,
            UpdateSoftware = (int)TxnObject.Command.tB_StartOfFile,
            SendFile = (int)TxnObject.Command.tC_FileBlockData,
            FileTransferFinish = (int)TxnObject.Command.tD_EOF,
            SoftwareActivate = (int)TxnObject.Command.tE_SoftwareActivate,
            UICommand = (int)TxnObject.Command.t19_UICommand,
            AbortTransaction = (int)TxnObject.Command.t1D_AbortTransaction,
            Message = (int)TxnObject.Command.t20_FinishTransaction,
        }

        public enum PinPadPacketDirections
        {
            /// <summary>
            /// A cast in either direction moves a value between this enum and
            /// TxnObject.PINPadDirection.
            /// </summary>
            Request = (int)TxnObject.PINPadDirection.ToPINPad,
            Response = (int)TxnObject.PINPadDirection.FromPINPad,
        }

        public enum PinPadResultCodes
        {
            /// <summary>
            /// ErrorNoResponse has the TimeoutEvent number, so once cast, a no-response error and a
            /// timeout compare equal.
            /// </summary>
            ErrorNoResponse = (int)TxnObject.PINPadResultCode.TimeoutEvent,
        }
    }
}
