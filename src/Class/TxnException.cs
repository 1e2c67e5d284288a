using System;
using System.Diagnostics;
using System.Resources;
using System.Runtime.Serialization;

namespace EvviZo.Class
{
    /// <summary>
    /// Class is used to catch an exception and return details back to the caller
    /// Inherits from Exception and adds the class, method and line where it was raised
    /// </summary>
    [Serializable]
    public class TxnException : Exception, ISerializable
    {
        #region Variables
        private int _lineNumber;
        private String _className = "";
        private String _methodName = "";
        private String _exceptionType = "";
        #endregion

        #region Properties
        /// <summary>
        /// Appends the raise location to Message, adding the exception type only when one was
        /// given, e.g. "[Terminal - Validate() - Line 141]".
        /// </summary>
        public string EnhancedMessage
        {
            get {
                String _strMessage;
                if (_exceptionType.Length == 0)
                {
                    _strMessage = Message + Environment.NewLine + "[" + _className + " - " + _methodName + "() - Line " + _lineNumber + "]";
                }
                else
                {
                    _strMessage = Message + Environment.NewLine + "[" + _className + " - " + _methodName + "() - Line " + _lineNumber + " - " + _exceptionType + "]";
                }
                return _strMessage;
            }
        }
        #endregion


        /// <summary>
        /// Constructor that accepts the message
        /// </summary>
        /// <param name="errorMessage"></param>
        public TxnException(String errorMessage) : base(errorMessage) {
            // Sets the HResult only for this overload; the overload that takes an exception type
            // keeps the base default.
            HResult = -2147467259;
            // Frame 1 is the method that ran new TxnException, so the location is where the error
            // was raised. Without a PDB the file line number is 0.
            StackFrame _stackframe = new StackFrame(1, true);
            // DeclaringType.Name gives the short class name with no namespace.
            _className = _stackframe.GetMethod().DeclaringType.Name;
            _methodName = _stackframe.GetMethod().Name;
            _lineNumber = _stackframe.GetFileLineNumber();
        }

        /// <summary>
        /// Constructor that accepts the message and the exception type
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <param name="exceptionType"></param>
        public TxnException(String errorMessage, String exceptionType) : base(errorMessage) {
            _exceptionType = exceptionType;
            StackFrame _stackframe = new StackFrame(1, true);
            _className = _stackframe.GetMethod().DeclaringType.Name;
            _methodName = _stackframe.GetMethod().Name;
            _lineNumber = _stackframe.GetFileLineNumber();
        }

        /// <summary>
        /// Adds the information to the exception
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The class name is not added here, so it is not carried in the serialized data.
            base.GetObjectData(info, context);
            info.AddValue("MethodName", _methodName);
            info.AddValue("LineNumber", _lineNumber);
            info.AddValue("ExceptionType", _exceptionType);
        }
    }
}
