/*
 * Drives a PIN pad over a serial link through a PinpadEmv object, one request and one reply at a
 * time. Each command method writes its command code and request direction into the shared tag
 * store, joins selected tags as TLV text, sends that text, and then blocks on comEvent. The wait
 * ends when the receive handler has parsed the reply back into the same tag store, or when it
 * times out. On timeout the method writes ErrorNoResponse into T00A and marks it received, so
 * callers find a result code either way. The _flag field and the auto-reset event together tie
 * each reply to the wait that is running. Failures are logged and rethrown as TxnException.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Text;
using System.Globalization;
using PINPadEMV.AshraitEmv;

namespace EvviZo.Class
{
    /// <summary>
    /// Handles communication with PinPadEMV 
    /// </summary>
    public class CommandObject : PinPadBase, Interface.IPINPad
    {
        /// <summary>
        /// The device link. It is created in the constructor with the port settings, opened by Open
        /// and closed by Close and Dispose, and every command in this class sends through it.
        /// </summary>
        private PinpadEmv pinPad;
        /// <summary>
        /// Signalled by the receive handler once a reply has been stored in the tags. Because it is
        /// auto-reset, a successful WaitOne consumes the signal, so each reply releases one waiting
        /// command. It starts unsignalled, so the first command waits for a real reply.
        /// </summary>
        private AutoResetEvent comEvent = new AutoResetEvent(false);
        /// <summary>
        /// Gates ReceivedData. It is set before each Send, so that a reply that comes at once is
        /// taken, and cleared on timeout, on exception, and in Ping after a reply. The other
        /// commands leave it set after a reply.
        /// </summary>
        private bool _flag;
        /// <summary>
        /// Gets or sets a value indicating whether [use ping] before each command.
        /// </summary>
        /// <value>
        /// <c>true</c> if [use ping]; otherwise, <c>false</c>.
        /// </value>
        public bool UsePing { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandObject"/> class.
        /// </summary>
        /// <param name="configObj">The config object.</param>
        /// <param name="tagsObj">The tags object.</param>
        public CommandObject(CTEConfig configObj, Tags tagsObj)
            : base(configObj, tagsObj)
        {
            // Any failure while reading the config or building the link object is logged and
            // turned into a TxnException carrying the operator connection-error text, so callers
            // see one exception type.
            try
            {
                // UsePing is copied once here from config. Upload, RestartPinPad, GetCardEntry and
                // UiCommand read it before each call to decide whether to ping first, so setting
                // the property later changes their behaviour.
                UsePing = configObj.PINPad.UsePing;
                // Only the port name and the keep-open choice come from config; the baud rate is
                // fixed at 115200. The port is not opened here; Open does that.
                pinPad = new PinpadEmv
                {
                    PortName = configObj.PINPad.SerialCommPort,
                    BaudRate = 115200,
                    KeepSerialPortOpen = configObj.PINPad.KeepPortOpen                    
                };


                // Routes the link's reply callback into a ReceivedData handler, which fills the
                // tags and signals comEvent. Without this hookup no wait is ever released, and
                // every command would run out its timeout.
                pinPad.ReceivedAction = ReceivedData;
               
            }
            catch (Exception exception)
            {
                // Logs the exception with the class and method name, then wraps it. The original
                // message is appended to the operator text, and its type name is passed as the
                // second argument.
                Globals.Instance.Log.Error(exception, GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.COMMS_AGENT_CONNECTION_ERROR) + exception.Message, exception.GetType().Name);
            }
        }
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public void Dispose()
        {
            // Follows the standard dispose pattern: the work is in the overridden Dispose(bool),
            // and the finalizer is skipped for this instance.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">
        ///   <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Closes the link only on an explicit dispose, and only when a link object exists.
            if (disposing && pinPad != null)
            {
                pinPad.Close();
            }
        }
        /// <summary>
        /// Opens this instance.
        /// </summary>
        public void Open()
        {
            try
            {
                // Calling Open twice does nothing the second time: nothing happens when the link
                // object is missing or already open, and _open then keeps its value.
                if (pinPad != null)
                {
                    if (!pinPad.IsOpen)
                    {
                        pinPad.Open();
                        Globals.Instance.Log.Info("Open Communication", GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

                        // _open mirrors the link's state after the attempt. Cancel reads it to
                        // decide whether there is anything to abort.
                        _open = pinPad.IsOpen;
                    }
                }
            }
            catch (Exception exception)
            {
                Globals.Instance.Log.Error(exception, GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.COMMS_AGENT_CONNECTION_ERROR) + exception.Message, exception.GetType().Name);
            }
        }
        /// <summary>
        /// Closes this instance.
        /// </summary>
        public void Close()
        {
            try
            {
                pinPad.Close();
                Globals.Instance.Log.Info("Close Communication", GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

                // _open is refreshed from whatever the link reports after closing, so a later
                // Cancel sends nothing.
                _open = pinPad.IsOpen;
            }
            catch (Exception exception)
            {
                Globals.Instance.Log.Error(exception, GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.COMMS_AGENT_CONNECTION_ERROR) + exception.Message, exception.GetType().Name);
            }
        }
        /// <summary>
        /// In case data received in PinPadEMV
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void ReceivedData(Object sender, PINPadEMV.AshraitEmv.ReceivedDataEventArgs e)
        {
            // Replies are handled only while _flag is set. Each command sets it right before Send,
            // and a timeout or exception clears it. A reply that arrives after the caller has
            // stopped waiting is then dropped instead of overwriting tags or signalling the next
            // command's wait.
            if (!_flag) return;
            // The raw reply bytes are turned into text with the system default code page. That
            // text is what Tags.StringToList parses and what GetSerialNumber returns.
            Data = Encoding.Default.GetString(e.Data);
            Globals.Instance.Log.Info(Data, GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Received");
            // The tags are filled before comEvent is set, so the command thread that wakes up
            // reads T00A and the other reply tags already updated.
            ReceivedDataToTags();
            comEvent.Set();
            // Listeners are notified on a new thread, so a slow handler cannot hold up the link's
            // receive callback. They may run after the waiting command has already resumed.
            new Thread(() => { OnDataReceived(e.Data); }).Start();
        }

        /// <summary>
        /// Byte-array form of the handler, with the same _flag gate. Here OnDataReceived runs on
        /// the calling thread before the tags are filled, and comEvent is set last.
        /// </summary>
        protected void ReceivedData(byte[] dataBytes)
        {
            if (!_flag) return;
            Data = Encoding.Default.GetString(dataBytes);
            OnDataReceived(dataBytes);
            ReceivedDataToTags();
            comEvent.Set();
        }

        /// <summary>
        /// Gets the serial number of PINPad.
        /// </summary>
        public string GetSerialNumber()
        {
            // Returned when no reply arrives within three seconds. A caller can tell a timeout by
            // the empty string and by T00A holding ErrorNoResponse.
            const string result = "";
            
            try
            {
                Globals.Instance.Log.Info("Begin Method", GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                // Uses the GetStatus command. Command ids are written as three upper-case hex
                // digits, so an id of 26 becomes "01A".
                _tagsObj.SetStringValue(Tags.PrivateElement.T001_COMMAND, ((int)Message.PinPadCommands.GetStatus).ToString("X3"));
                // The direction tag is set but is not part of this request. Only the command is
                // sent, plus the date-time and parameter tags when they hold a value.
                _tagsObj.SetStringValue(Tags.PrivateElement.T057_PACKET_DIRECTION, ((int)Message.PinPadPacketDirections.Request).ToString("X3"));
                // Resets the received marks before sending, so the marks that ReceivedDataToTags
                // sets afterwards belong to this reply.
                _tagsObj.SetReceivedAllTags(false);
                var dataToSend = new StringBuilder();
                dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T001_COMMAND).ToTLV());
                var tagItem = _tagsObj.GetTagItem(Tags.PrivateElement.T004_DATETIME);
                // Optional tags are included only when present and non-empty. An unset date-time
                // or parameter vector is left out of the request rather than sent as an empty TLV.
                if (tagItem != null && !tagItem.TagValue.Equals(string.Empty))
                    dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T004_DATETIME).ToTLV());
                tagItem = _tagsObj.GetTagItem(Tags.PrivateElement.T04A_PINPAD_PARAMETERS_VECTOR);
                if (tagItem != null && !tagItem.TagValue.Equals(string.Empty))
                    dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T04A_PINPAD_PARAMETERS_VECTOR).ToTLV());
                _flag = true;
                pinPad.Send(dataToSend.ToString());
                OnDataSent(dataToSend.ToString());
                // Fixed three-second wait, independent of T005.
                if (!comEvent.WaitOne(new TimeSpan(0, 0, 3)))
                {
                    _flag = false;
                    _tagsObj.SetIntValue(Tags.PrivateElement.T00A_RESULT_CODE, (int)Message.PinPadResultCodes.ErrorNoResponse);
                    _tagsObj.SetReceivedValue(_tagsObj.GetTagItem(Tags.PrivateElement.T00A_RESULT_CODE), true);
                    return result;
                }
                // Returns the whole reply text as received, not the value of a single tag; the
                // parsed fields are also stored in the tags.
                return Data;

            }
            catch (Exception exception)
            {
                _flag = false;
                Globals.Instance.Log.Error(exception, GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                // Connection-error text is used here; Upload is the only method that uses the
                // agent-exception text instead.
                throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.COMMS_AGENT_CONNECTION_ERROR) + exception.Message, exception.GetType().Name);
            }
        }

        /// <summary>
        /// Transfers a file to the device in four phases: an UpdateSoftware request announcing the
        /// name and size, numbered SendFile blocks of 1000 bytes, a final block holding the
        /// remainder, and a FileTransferFinish packet. Any step that times out or gets a non-zero
        /// result code stops the transfer and returns false.
        /// </summary>
        public bool Upload(string fileName)
        {
            var fileSessionNumber = string.Empty;
            // When pinging is enabled, a failed ping ends the upload before anything is read from
            // disk. This call is outside the try, so a TxnException from Ping reaches the caller
            // unchanged.
            if(UsePing)
                if (!Ping()) return false;

            try
            {
                Globals.Instance.Log.Info("Begin Method", GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

                // A missing file fails here once Length is read, and the catch turns that failure
                // into a TxnException.
                var fileInfo = new FileInfo(fileName);
                _tagsObj.SetStringValue(Tags.PrivateElement.T001_COMMAND, ((int)Message.PinPadCommands.UpdateSoftware).ToString("X3"));
                // Only the bare file name is sent, without its directory.
                _tagsObj.SetStringValue(Tags.PrivateElement.T03D_FILENAME, fileInfo.Name);
                // The size goes as decimal digits; a 2500-byte file sends "2500".
                _tagsObj.SetStringValue(Tags.PrivateElement.T03E_FILESIZE, fileInfo.Length.ToString(CultureInfo.CurrentCulture));
                _tagsObj.SetStringValue(Tags.PrivateElement.T057_PACKET_DIRECTION, ((int)Message.PinPadPacketDirections.Request).ToString("X3"));
                var dataToSend = new StringBuilder();
                dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T001_COMMAND).ToTLV());
                // Folder name, file number and total file count are not set by this method; they
                // are sent with whatever the tags already hold.
                dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T027_FOLDER_NAME).ToTLV());
                dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T03D_FILENAME).ToTLV());
                dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T03E_FILESIZE).ToTLV());
                dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T048_FILE_NUMBER).ToTLV());
                dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T049_TOTAL_NUMBER_OF_FILES).ToTLV());
                _tagsObj.SetReceivedAllTags(false);
                _flag = true;
                pinPad.Send(dataToSend.ToString());
                OnDataSent(dataToSend.ToString());
                // Each step waits T005 seconds, so a T005 of 10 gives every packet 10 seconds to
                // be answered.
                if (!comEvent.WaitOne(new TimeSpan(0, 0, _tagsObj.GetIntValue(Tags.PrivateElement.T005_TIMEOUT))))
                {
                    _flag = false;
                    _tagsObj.SetIntValue(Tags.PrivateElement.T00A_RESULT_CODE, (int)Message.PinPadResultCodes.ErrorNoResponse);
                    _tagsObj.SetReceivedValue(_tagsObj.GetTagItem(Tags.PrivateElement.T00A_RESULT_CODE), true);
                    return false;
                }

                // The first reply must carry result 0 in T00A. Anything else ends the upload
                // before any block is sent.
                if (_tagsObj.GetIntValue(Tags.PrivateElement.T00A_RESULT_CODE) != 0) return false;

                // The session number the device returned for the UpdateSoftware request is kept,
                // so the loop can put it back into T02A before each block.
                fileSessionNumber = _tagsObj.GetStringValue(Tags.PrivateElement.T02A_FILE_SESSION_NUMBER);
                var fileBytes = File.ReadAllBytes(fileName);
                
                // Blocks are 1000 bytes, and blockQuantity counts full blocks only. For a
                // 2500-byte file it is 2: blocks 0 and 1 go in the loop, and the last 500 bytes go
                // as block 2 after it.
                var blockBytes = new byte[1000];
                var blockQuantity = fileBytes.Length / 1000;
                _tagsObj.SetStringValue(Tags.PrivateElement.T001_COMMAND, ((int)Message.PinPadCommands.SendFile).ToString("X3"));
                // With zero full blocks (a file under 1000 bytes, or an empty one) the loop is
                // skipped, and the whole file goes below as block 0.
                for (int i = 0; i < blockQuantity; i++)
                {
                    // The same 1000-byte buffer is reused for every full block. It is fully
                    // overwritten each time, so no bytes from the previous block remain.
                    Buffer.BlockCopy(fileBytes, i * 1000, blockBytes, 0, 1000);
                    // The block bytes travel inside the T03F tag as default-code-page text.
                    _tagsObj.SetStringValue(Tags.PrivateElement.T03F_FILE_BLOCK_DATA, Encoding.Default.GetString(blockBytes));
                    _tagsObj.SetIntValue(Tags.PrivateElement.T022_BLOCK_NUMBER, i);
                    // T02A is rewritten before each block because each reply's tags are stored
                    // into the same tag set and could replace it.
                    _tagsObj.SetStringValue(Tags.PrivateElement.T02A_FILE_SESSION_NUMBER, fileSessionNumber);
                    _tagsObj.SetStringValue(Tags.PrivateElement.T057_PACKET_DIRECTION, ((int)Message.PinPadPacketDirections.Request).ToString("X3"));
                    // Empties the builder from the previous packet. Capacity is set after Length
                    // because a capacity below the current length is not allowed.
                    dataToSend.Length = 0;
                    dataToSend.Capacity = 0;
                    dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T001_COMMAND).ToTLV());
                    dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T03F_FILE_BLOCK_DATA).ToTLV());
                    dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T022_BLOCK_NUMBER).ToTLV());
                    dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T02A_FILE_SESSION_NUMBER).ToTLV());
                    _tagsObj.SetReceivedAllTags(false);
                    _flag = true;
                    pinPad.Send(dataToSend.ToString());
                    OnDataSent(dataToSend.ToString());
                    // Each block waits for its own acknowledgement before the next one is sent, so
                    // at most one block is in flight.
                    if (!comEvent.WaitOne(new TimeSpan(0, 0, _tagsObj.GetIntValue(Tags.PrivateElement.T005_TIMEOUT))))
                    {
                        _flag = false;
                        _tagsObj.SetIntValue(Tags.PrivateElement.T00A_RESULT_CODE, (int)Message.PinPadResultCodes.ErrorNoResponse);
                        _tagsObj.SetReceivedValue(_tagsObj.GetTagItem(Tags.PrivateElement.T00A_RESULT_CODE), true);
                        return false;
                    }

                    // The block reply is checked by parsing Data directly. A reply with no T00A
                    // counts as failure. A reply whose T00A is not the text "0" has that code
                    // copied into the tags, and the method returns false.
                    var tagsReceived = Tags.StringToList(Data);
                    var resultTagItem = tagsReceived.FirstOrDefault(x => x.PrivateElement == Tags.PrivateElement.T00A_RESULT_CODE);
                    if (resultTagItem == null || resultTagItem.TagValue != "0")
                    {
                        if (resultTagItem != null)
                            _tagsObj.SetStringValue(Tags.PrivateElement.T00A_RESULT_CODE, resultTagItem.TagValue);
                        return false;
                    }
                }

                // The remainder is fileBytes.Length - blockQuantity*1000 bytes. That is 500 for a
                // 2500-byte file, and 0 when the size is an exact multiple of 1000, in which case
                // an empty block is still sent.
                blockBytes = new byte[fileBytes.Length - blockQuantity * 1000];
                Buffer.BlockCopy(fileBytes, blockQuantity * 1000, blockBytes, 0, fileBytes.Length - blockQuantity * 1000);
                _tagsObj.SetStringValue(Tags.PrivateElement.T03F_FILE_BLOCK_DATA, Encoding.Default.GetString(blockBytes));
                // Its block number continues the sequence and equals the count of full blocks
                // sent: 2 in the 2500-byte example.
                _tagsObj.SetIntValue(Tags.PrivateElement.T022_BLOCK_NUMBER, blockQuantity);
                _tagsObj.SetStringValue(Tags.PrivateElement.T057_PACKET_DIRECTION, ((int)Message.PinPadPacketDirections.Request).ToString("X3"));
                dataToSend.Length = 0;
                dataToSend.Capacity = 0;
                dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T001_COMMAND).ToTLV());
                dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T03F_FILE_BLOCK_DATA).ToTLV());
                dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T022_BLOCK_NUMBER).ToTLV());
                // T02A is not rewritten for this packet. It carries what the tags hold after the
                // last block reply, or after the first reply when there were no full blocks.
                dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T02A_FILE_SESSION_NUMBER).ToTLV());
                _tagsObj.SetReceivedAllTags(false);
                _flag = true;
                pinPad.Send(dataToSend.ToString());
                OnDataSent(dataToSend.ToString());
                if (!comEvent.WaitOne(new TimeSpan(0, 0, _tagsObj.GetIntValue(Tags.PrivateElement.T005_TIMEOUT))))
                {
                    _flag = false;
                    _tagsObj.SetIntValue(Tags.PrivateElement.T00A_RESULT_CODE, (int)Message.PinPadResultCodes.ErrorNoResponse);
                    _tagsObj.SetReceivedValue(_tagsObj.GetTagItem(Tags.PrivateElement.T00A_RESULT_CODE), true);
                    return false;
                }

                // The last block's reply is judged the same way as the loop's: T00A must be
                // present and equal to the text "0".
                var tagsReceivedFinal = Tags.StringToList(Data);
                var finalResultTagItem = tagsReceivedFinal.FirstOrDefault(x => x.PrivateElement == Tags.PrivateElement.T00A_RESULT_CODE);
                // Only an acknowledged last block leads to the end packet, and SendEOF reuses the
                // same builder.
                if (finalResultTagItem != null && finalResultTagItem.TagValue == "0")
                    SendEOF(dataToSend);
                else
                {
                    if (finalResultTagItem != null)
                        _tagsObj.SetStringValue(Tags.PrivateElement.T00A_RESULT_CODE, finalResultTagItem.TagValue);
                    return false;
                }
                
                // Reached once the last block is acknowledged and SendEOF has returned. The end
                // packet's result is left in T00A for the caller and is not checked here.
                return true;
            }
            catch (Exception exception)
            {
                _flag = false;
                Globals.Instance.Log.Error(exception, GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                // Upload's errors are wrapped with the agent-exception text rather than the
                // connection-error text the other commands use.
                throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.COMMS_AGENT_EXCEPTION) + exception.Message, exception.GetType().Name);
            }
        }

        /// <summary>
        /// Sends SoftwareActivate and waits T005 seconds. It has no try/catch and no return value,
        /// so exceptions from Send reach the caller unwrapped. The outcome is read from T00A, which
        /// holds ErrorNoResponse after a timeout.
        /// </summary>
        public void SendSoftwareActivate()
        {
            _tagsObj.SetStringValue(Tags.PrivateElement.T001_COMMAND, ((int)Message.PinPadCommands.SoftwareActivate).ToString("X3"));
            _tagsObj.SetStringValue(Tags.PrivateElement.T057_PACKET_DIRECTION, ((int)Message.PinPadPacketDirections.Request).ToString("X3"));
            var dataToSend = new StringBuilder();
            dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T001_COMMAND).ToTLV());
            // The payload is the command and direction tags only.
            dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T057_PACKET_DIRECTION).ToTLV());
            _tagsObj.SetReceivedAllTags(false);
            _flag = true;
            pinPad.Send(dataToSend.ToString());
            OnDataSent(dataToSend.ToString());
            if (!comEvent.WaitOne(new TimeSpan(0, 0, _tagsObj.GetIntValue(Tags.PrivateElement.T005_TIMEOUT))))
            {
                _flag = false;
                _tagsObj.SetIntValue(Tags.PrivateElement.T00A_RESULT_CODE, (int)Message.PinPadResultCodes.ErrorNoResponse);
                _tagsObj.SetReceivedValue(_tagsObj.GetTagItem(Tags.PrivateElement.T00A_RESULT_CODE), true);
            }
        }
        /// <summary>
        /// Sends the End of file packet for update software
        /// </summary>
        /// <param name="dataToSend"></param>
        private void SendEOF(StringBuilder dataToSend)
        {
            // Ends a file transfer started by Upload, which calls it only after the last block was
            // acknowledged.
            _tagsObj.SetStringValue(Tags.PrivateElement.T001_COMMAND, ((int)Message.PinPadCommands.FileTransferFinish).ToString("X3"));
            _tagsObj.SetStringValue(Tags.PrivateElement.T057_PACKET_DIRECTION, ((int)Message.PinPadPacketDirections.Request).ToString("X3"));
            // The builder passed in still holds the last block packet, so it is emptied first.
            dataToSend.Length = 0;
            dataToSend.Capacity = 0;
            dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T001_COMMAND).ToTLV());
            // The end packet repeats the file size, file number and total file count from the tags
            // set up for the UpdateSoftware request, plus the current session number.
            dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T03E_FILESIZE).ToTLV());
            dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T048_FILE_NUMBER).ToTLV());
            dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T049_TOTAL_NUMBER_OF_FILES).ToTLV());
            dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T02A_FILE_SESSION_NUMBER).ToTLV());
            _tagsObj.SetReceivedAllTags(false);
            _flag = true;
            pinPad.Send(dataToSend.ToString());
            OnDataSent(dataToSend.ToString());
            // A timeout only sets T00A. Nothing is returned, so Upload goes on to return true.
            if (!comEvent.WaitOne(new TimeSpan(0, 0, _tagsObj.GetIntValue(Tags.PrivateElement.T005_TIMEOUT))))
            {
                _flag = false;
                _tagsObj.SetIntValue(Tags.PrivateElement.T00A_RESULT_CODE, (int)Message.PinPadResultCodes.ErrorNoResponse);
                _tagsObj.SetReceivedValue(_tagsObj.GetTagItem(Tags.PrivateElement.T00A_RESULT_CODE), true);
            }
        }

        /// <summary>
        /// Sends Restart with the password tag and reports success only when the reply's T00A is
        /// Success. A failed ping, a timeout or any other code gives false.
        /// </summary>
        public bool RestartPinPad()
        {
            if(UsePing)
                if (!Ping()) return false;

            try
            {
                Globals.Instance.Log.Info("Begin Method", GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                _tagsObj.SetStringValue(Tags.PrivateElement.T001_COMMAND, ((int)Message.PinPadCommands.Restart).ToString("X3"));
                _tagsObj.SetStringValue(Tags.PrivateElement.T057_PACKET_DIRECTION, ((int)Message.PinPadPacketDirections.Request).ToString("X3"));
                _tagsObj.SetReceivedAllTags(false);
                var dataToSend = new StringBuilder();
                dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T001_COMMAND).ToTLV());
                dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T00C_PASSWORD).ToTLV());
                // The wait uses T005, read before sending, in whole seconds.
                var timeout = _tagsObj.GetIntValue(Tags.PrivateElement.T005_TIMEOUT);
                _flag = true;
                pinPad.Send(dataToSend.ToString());
                OnDataSent(dataToSend.ToString());
                if (!comEvent.WaitOne(new TimeSpan(0, 0, timeout)))
                {
                    _flag = false;
                    _tagsObj.SetIntValue(Tags.PrivateElement.T00A_RESULT_CODE, (int)Message.PinPadResultCodes.ErrorNoResponse);
                    _tagsObj.SetReceivedValue(_tagsObj.GetTagItem(Tags.PrivateElement.T00A_RESULT_CODE), true);
                    return false;
                }

                // T00A is read as an integer and cast to the result enum. ReceivedDataToTags
                // stored it before the wait ended.
                var pinPadResultCode = (TxnObject.PINPadResultCode)_tagsObj.GetIntValue(Tags.PrivateElement.T00A_RESULT_CODE);
                if (pinPadResultCode == TxnObject.PINPadResultCode.Success)
                {
                    return true;
                }

                return false;
            }
            catch (Exception exception)
            {
                _flag = false;
                Globals.Instance.Log.Error(exception, GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.COMMS_AGENT_CONNECTION_ERROR) + exception.Message, exception.GetType().Name);
            }
        }

        /// <summary>
        /// Sends AbortTransaction with a fixed 3-second wait and no ping. It waits for its own reply,
        /// so that the reply is not left signalled for the next command, and returns true only
        /// when T00A holds Success. A link that is not open has nothing to abort: it sends nothing
        /// and returns false.
        /// </summary>
        public bool Cancel()
        {
            if (!_open)
            {
                return false;
            }
            try
            {
                Globals.Instance.Log.Info("Begin Method", GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                _tagsObj.SetStringValue(Tags.PrivateElement.T001_COMMAND, ((int)Message.PinPadCommands.AbortTransaction).ToString("X3"));
                _tagsObj.SetStringValue(Tags.PrivateElement.T057_PACKET_DIRECTION, ((int)Message.PinPadPacketDirections.Request).ToString("X3"));
                _tagsObj.SetReceivedAllTags(false);
                var dataToSend = new StringBuilder();
                dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T001_COMMAND).ToTLV());
                dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T057_PACKET_DIRECTION).ToTLV());
                // The flag is raised only after the open check, so a closed link leaves _flag as
                // it was.
                _flag = true;
                pinPad.Send(dataToSend.ToString());
                OnDataSent(dataToSend.ToString());
                if (!comEvent.WaitOne(new TimeSpan(0, 0, 3)))
                {
                    _flag = false;
                    _tagsObj.SetIntValue(Tags.PrivateElement.T00A_RESULT_CODE, (int)Message.PinPadResultCodes.ErrorNoResponse);
                    _tagsObj.SetReceivedValue(_tagsObj.GetTagItem(Tags.PrivateElement.T00A_RESULT_CODE), true);
                    return false;
                }
                var pinPadResultCode = (TxnObject.PINPadResultCode)_tagsObj.GetIntValue(Tags.PrivateElement.T00A_RESULT_CODE);
                if (pinPadResultCode == TxnObject.PINPadResultCode.Success)
                {
                    return true;
                }

                return false;
            }
            catch (Exception exception)
            {
                _flag = false;
                Globals.Instance.Log.Error(exception, GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.COMMS_AGENT_CONNECTION_ERROR) + exception.Message, exception.GetType().Name);
            }
        }

        /// <summary>
        /// Starts the EMV transaction on the device and returns true as soon as any reply arrives.
        /// It does not look at T00A, so callers judge the outcome from the tags.
        /// </summary>
        public bool EmvExecute()
        {
            var result = false;
            // Data is cleared first, so text from an earlier reply is not mistaken for this one
            // after a timeout.
            Data = null;
            try
            {
                Globals.Instance.Log.Info("Begin Method", GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                _tagsObj.SetStringValue(Tags.PrivateElement.T001_COMMAND, ((int)Message.PinPadCommands.EmvTransaction).ToString("X3"));
                _tagsObj.SetStringValue(Tags.PrivateElement.T057_PACKET_DIRECTION, ((int)Message.PinPadPacketDirections.Request).ToString("X3"));
                _tagsObj.SetReceivedAllTags(false);
                var dataToSend = new StringBuilder();
                dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T001_COMMAND).ToTLV());
                dataToSend.Append(_tagsObj.GetTagItem(Tags.EmvElement.t9A_TRANSACTION_DATE).ToTLV());
                dataToSend.Append(_tagsObj.GetTagItem(Tags.EmvElement.t9F21_TRANSACTION_TIME).ToTLV());
                dataToSend.Append(_tagsObj.GetTagItem(Tags.EmvElement.t9F02_PRIMARY_AMOUNT).ToTLV());
                dataToSend.Append(_tagsObj.GetTagItem(Tags.EmvElement.t5F2A_CURRENCY_CODE).ToTLV());
                dataToSend.Append(_tagsObj.GetTagItem(Tags.EmvElement.t9C_EMV_TXN_TYPE).ToTLV());
                dataToSend.Append(_tagsObj.GetTagItem(Tags.EmvElement.t9F03_SECONDARY_AMOUNT).ToTLV());
                // T005 is sent to the device and is also used as the host's wait below, so both
                // sides count the same number of seconds.
                dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T005_TIMEOUT).ToTLV());
                dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T044_ASHRAIT_DECISION_1).ToTLV());
                // The required tags above call ToTLV directly, so a null from GetTagItem there
                // would throw and be wrapped in a TxnException. From here on, tags are added only
                // when present.
                var tagItem = _tagsObj.GetTagItem(Tags.PrivateElement.T045_ASHRAIT_DECISION_2);
                if (tagItem != null)
                    dataToSend.Append(tagItem.ToTLV());
                tagItem = _tagsObj.GetTagItem(Tags.PrivateElement.T015_TARGET_TELIUM_APPLICATION_TYPE);
                if (tagItem != null)
                    dataToSend.Append(tagItem.ToTLV());
                tagItem = _tagsObj.GetTagItem(Tags.PrivateElement.T04E_SKIP_CARD_REMOVAL);
                if (tagItem != null)
                    dataToSend.Append(tagItem.ToTLV());
                tagItem = _tagsObj.GetTagItem(Tags.PrivateElement.T04F_SKIP_TRANSACTION_DECLINED_MESSAGE);
                if (tagItem != null)
                    dataToSend.Append(tagItem.ToTLV());
                tagItem = _tagsObj.GetTagItem(Tags.PrivateElement.T055_ASHRAIT_DECISION_3);
                if (tagItem != null)
                    dataToSend.Append(tagItem.ToTLV());
                var timeout = _tagsObj.GetIntValue(Tags.PrivateElement.T005_TIMEOUT);
                _flag = true;
                pinPad.Send(dataToSend.ToString());
                OnDataSent(dataToSend.ToString());
                if (!comEvent.WaitOne(new TimeSpan(0, 0, timeout)))
                {
                    _flag = false;
                    _tagsObj.SetIntValue(Tags.PrivateElement.T00A_RESULT_CODE, (int)Message.PinPadResultCodes.ErrorNoResponse);
                    _tagsObj.SetReceivedValue(_tagsObj.GetTagItem(Tags.PrivateElement.T00A_RESULT_CODE), true);
                    return result;
                }
                // A reply arrived in time; its content is not checked here.
                result = true;
            }
            catch (Exception exception)
            {
                _flag = false;
                Globals.Instance.Log.Error(exception, GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.COMMS_AGENT_CONNECTION_ERROR) + exception.Message, exception.GetType().Name);
            }
            return result;
        }

        /// <summary>
        /// Sends the authorization outcome (the 8A response code and, when present, the 91 issuer
        /// data and the 71/72 scripts) to the device as a NotificationToPinPad command. Like
        /// EmvExecute, it returns true on any reply within T005 seconds.
        /// </summary>
        public bool EmvFinish()
        {
            var result = false;
            Data = null;
            try
            {
                Globals.Instance.Log.Info("Begin Method", GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                _tagsObj.SetStringValue(Tags.PrivateElement.T001_COMMAND, ((int)Message.PinPadCommands.NotificationToPinPad).ToString("X3"));
                _tagsObj.SetStringValue(Tags.PrivateElement.T057_PACKET_DIRECTION, ((int)Message.PinPadPacketDirections.Request).ToString("X3"));
                _tagsObj.SetReceivedAllTags(false);
                var dataToSend = new StringBuilder();
                dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T001_COMMAND).ToTLV());
                dataToSend.Append(_tagsObj.GetTagItem(Tags.EmvElement.t9A_TRANSACTION_DATE).ToTLV());
                dataToSend.Append(_tagsObj.GetTagItem(Tags.EmvElement.t9F21_TRANSACTION_TIME).ToTLV());
                dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T005_TIMEOUT).ToTLV());
                dataToSend.Append(_tagsObj.GetTagItem(Tags.EmvElement.t8A_AUTH_RESPONSE_CODE).ToTLV());
                // Issuer data and both script tags are optional and are appended only when
                // present, in the order 91, 71, 72.
                var tagItem = _tagsObj.GetTagItem(Tags.EmvElement.t91_ISSUER_AUTH_DATA);
                if (tagItem != null)
                    dataToSend.Append(tagItem.ToTLV());
                tagItem = _tagsObj.GetTagItem(Tags.EmvElement.t71_ISSUER_SCRIPT);
                if (tagItem != null)
                    dataToSend.Append(tagItem.ToTLV());
                tagItem = _tagsObj.GetTagItem(Tags.EmvElement.t72_ISSUER_SCRIPT);
                if (tagItem != null)
                    dataToSend.Append(tagItem.ToTLV());
                tagItem = _tagsObj.GetTagItem(Tags.PrivateElement.T015_TARGET_TELIUM_APPLICATION_TYPE);
                if (tagItem != null)
                    dataToSend.Append(tagItem.ToTLV());
                // T03B is also optional; when present it follows the target application type.
                tagItem = _tagsObj.GetTagItem(Tags.PrivateElement.T03B_AUTHORIZATION_COMMUNICATION_STATUS);
                if (tagItem != null)
                    dataToSend.Append(tagItem.ToTLV());
                var timeout = _tagsObj.GetIntValue(Tags.PrivateElement.T005_TIMEOUT);
                _flag = true;
                pinPad.Send(dataToSend.ToString());
                OnDataSent(dataToSend.ToString());
                if (!comEvent.WaitOne(new TimeSpan(0, 0, timeout)))
                {
                    _flag = false;
                    _tagsObj.SetIntValue(Tags.PrivateElement.T00A_RESULT_CODE, (int)Message.PinPadResultCodes.ErrorNoResponse);
                    _tagsObj.SetReceivedValue(_tagsObj.GetTagItem(Tags.PrivateElement.T00A_RESULT_CODE), true);
                    return result;
                }
                // Reaching here only means a reply arrived; the device's result is in T00A.
                result = true;
            }
            catch (Exception exception)
            {
                _flag = false;
                Globals.Instance.Log.Error(exception, GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.COMMS_AGENT_CONNECTION_ERROR) + exception.Message, exception.GetType().Name);
            }
            return result;
        }

        /// <summary>
        /// Sends a Message command carrying a message code and display language, and returns true
        /// on any reply within T005 plus two seconds. The result code is not checked.
        /// </summary>
        public bool FinishTransaction()
        {
            var result = false;
            Data = null;
            try
            {
                Globals.Instance.Log.Info("Begin Method", GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                _tagsObj.SetStringValue(Tags.PrivateElement.T001_COMMAND, ((int)Message.PinPadCommands.Message).ToString("X3"));
                _tagsObj.SetStringValue(Tags.PrivateElement.T057_PACKET_DIRECTION, ((int)Message.PinPadPacketDirections.Request).ToString("X3"));
                _tagsObj.SetReceivedAllTags(false);
                var dataToSend = new StringBuilder();
                dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T001_COMMAND).ToTLV());
                dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T021_MESSAGE_CODE).ToTLV());
                dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T057_PACKET_DIRECTION).ToTLV());
                dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T05B_DISPLAY_LANGUAGE).ToTLV());
                // Sound options and timeout are appended only when present.
                var tagItem = _tagsObj.GetTagItem(Tags.PrivateElement.T063_SOUND_OPTIONS);
                if (tagItem != null)
                    dataToSend.Append(tagItem.ToTLV());
                tagItem = _tagsObj.GetTagItem(Tags.PrivateElement.T005_TIMEOUT);
                if (tagItem != null)
                    dataToSend.Append(tagItem.ToTLV());
                var timeout = _tagsObj.GetIntValue(Tags.PrivateElement.T005_TIMEOUT);
                _flag = true;
                pinPad.Send(dataToSend.ToString());
                OnDataSent(dataToSend.ToString());
                // The host waits two seconds longer than the device timeout, so with T005 = 30 it
                // waits 32 seconds, giving the reply time to arrive after the device's own period
                // ends.
                if (!comEvent.WaitOne(new TimeSpan(0, 0, timeout + 2)))
                {
                    _flag = false;
                    _tagsObj.SetIntValue(Tags.PrivateElement.T00A_RESULT_CODE, (int)Message.PinPadResultCodes.ErrorNoResponse);
                    _tagsObj.SetReceivedValue(_tagsObj.GetTagItem(Tags.PrivateElement.T00A_RESULT_CODE), true);
                    return result;
                }
                result = true;
            }
            catch(Exception exception)
            {
                _flag = false;
                Globals.Instance.Log.Error(exception, GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.COMMS_AGENT_CONNECTION_ERROR) + exception.Message, exception.GetType().Name);
            }
            return result;
        }

        /// <summary>
        /// Asks the device to read a card for the given amount, currency and allowed input types,
        /// and returns true once any reply arrives. A failed ping or a timeout gives false.
        /// </summary>
        public bool GetCardEntry()
        {
            // Cleared before the optional ping. After a successful ping, Data holds the ping reply
            // until the card-entry reply replaces it.
            Data = null;

            if (UsePing)
                if (!Ping()) return false;
            try
            {
                Globals.Instance.Log.Info("Begin Method", GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                _tagsObj.SetStringValue(Tags.PrivateElement.T001_COMMAND, ((int)Message.PinPadCommands.CardEntry).ToString("X3"));
                _tagsObj.SetStringValue(Tags.PrivateElement.T057_PACKET_DIRECTION, ((int)Message.PinPadPacketDirections.Request).ToString("X3"));

                _tagsObj.SetReceivedAllTags(false);
                var dataToSend = new StringBuilder();
                dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T001_COMMAND).ToTLV());
                dataToSend.Append(_tagsObj.GetTagItem(Tags.EmvElement.t9A_TRANSACTION_DATE).ToTLV());
                dataToSend.Append(_tagsObj.GetTagItem(Tags.EmvElement.t9F21_TRANSACTION_TIME).ToTLV());
                dataToSend.Append(_tagsObj.GetTagItem(Tags.EmvElement.t9F02_PRIMARY_AMOUNT).ToTLV());
                dataToSend.Append(_tagsObj.GetTagItem(Tags.EmvElement.t5F2A_CURRENCY_CODE).ToTLV());
                dataToSend.Append(_tagsObj.GetTagItem(Tags.EmvElement.t9C_EMV_TXN_TYPE).ToTLV());
                dataToSend.Append(_tagsObj.GetTagItem(Tags.EmvElement.t9F03_SECONDARY_AMOUNT).ToTLV());
                dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T005_TIMEOUT).ToTLV());
                // T007, T053 and T054 are required here and appended directly.
                dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T007_ALLOWED_INPUT_TYPE).ToTLV());
                dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T053_CURRENCY_STRING).ToTLV());
                dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T054_CURRENCY_EXPONENT).ToTLV());
                // T065 and T069 are optional flags, sent only when present.
                var tagItem = _tagsObj.GetTagItem(Tags.PrivateElement.T065_SKIP_TRANSACTION_APPROVED_MESSAGE);
                if (tagItem != null) dataToSend.Append(tagItem.ToTLV());
                tagItem = _tagsObj.GetTagItem(Tags.PrivateElement.T069_WAIT_FOR_FINISH_TRANSACTION);
                if (tagItem != null) dataToSend.Append(tagItem.ToTLV());
                var timeout = _tagsObj.GetIntValue(Tags.PrivateElement.T005_TIMEOUT);
                _flag = true;
                pinPad.Send(dataToSend.ToString());
                OnDataSent(dataToSend.ToString());
                if (!comEvent.WaitOne(new TimeSpan(0, 0, timeout)))
                {
                    _flag = false;
                    _tagsObj.SetIntValue(Tags.PrivateElement.T00A_RESULT_CODE, (int)Message.PinPadResultCodes.ErrorNoResponse);
                    _tagsObj.SetReceivedValue(_tagsObj.GetTagItem(Tags.PrivateElement.T00A_RESULT_CODE), true);
                    return false;
                }
            }
            catch (Exception exception)
            {
                _flag = false;
                Globals.Instance.Log.Error(exception, GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.COMMS_AGENT_CONNECTION_ERROR) + exception.Message, exception.GetType().Name);
            }
            // T00A is not checked. The card data and the result code are left in the tags for the
            // caller.
            return true;
        }

        /// <summary>
        /// Sends a UI command built from optional action, input-type, message, timeout and keypad
        /// tags. Success needs a reply whose T00A equals Success within T005 + 2 seconds.
        /// </summary>
        public bool UiCommand()
        {
            var result = false;
            if (UsePing)
                if (!Ping()) return false;
            try
            {
                Globals.Instance.Log.Info("Begin Method", GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                _tagsObj.SetStringValue(Tags.PrivateElement.T001_COMMAND, ((int)Message.PinPadCommands.UICommand).ToString("X3"));
                _tagsObj.SetStringValue(Tags.PrivateElement.T057_PACKET_DIRECTION, ((int)Message.PinPadPacketDirections.Request).ToString("X3"));
                _tagsObj.SetReceivedAllTags(false);
                var dataToSend = new StringBuilder();
                dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T001_COMMAND).ToTLV());
                dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T057_PACKET_DIRECTION).ToTLV());
                dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T05B_DISPLAY_LANGUAGE).ToTLV());
                var tagItem = _tagsObj.GetTagItem(Tags.PrivateElement.T029_ACTION);
                if (tagItem != null)
                    dataToSend.Append(tagItem.ToTLV());
                tagItem = _tagsObj.GetTagItem(Tags.PrivateElement.T02C_MANUAL_INPUT_TYPE_VECTOR);
                if (tagItem != null)
                    dataToSend.Append(tagItem.ToTLV());
                tagItem = _tagsObj.GetTagItem(Tags.PrivateElement.T021_MESSAGE_CODE);
                if (tagItem != null)
                    dataToSend.Append(tagItem.ToTLV());
                tagItem = _tagsObj.GetTagItem(Tags.PrivateElement.T005_TIMEOUT);
                if (tagItem != null)
                    dataToSend.Append(tagItem.ToTLV());
                tagItem = _tagsObj.GetTagItem(Tags.PrivateElement.T056_KEYPAD_ENABLED_VECTOR);
                if (tagItem != null)
                    dataToSend.Append(tagItem.ToTLV());
                var timeout = _tagsObj.GetIntValue(Tags.PrivateElement.T005_TIMEOUT);
                _flag = true;
                pinPad.Send(dataToSend.ToString());
                OnDataSent(dataToSend.ToString());
                if (!comEvent.WaitOne(new TimeSpan(0, 0, timeout + 2)))
                {
                    _flag = false;
                    _tagsObj.SetIntValue(Tags.PrivateElement.T00A_RESULT_CODE, (int)Message.PinPadResultCodes.ErrorNoResponse);
                    _tagsObj.SetReceivedValue(_tagsObj.GetTagItem(Tags.PrivateElement.T00A_RESULT_CODE), true);
                    return result;
                }

                // Unlike EmvExecute and GetCardEntry, this command also requires a Success result,
                // not just a reply.
                var pinPadResultCode = (TxnObject.PINPadResultCode)_tagsObj.GetIntValue(Tags.PrivateElement.T00A_RESULT_CODE);
                if (pinPadResultCode == TxnObject.PINPadResultCode.Success)
                {
                    return true;
                }
                return false;
            }
            catch (Exception exception)
            {
                _flag = false;
                Globals.Instance.Log.Error(exception, GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.COMMS_AGENT_CONNECTION_ERROR) + exception.Message, exception.GetType().Name);
            }
        }

        /// <summary>
        /// Checks that the device answers a PingPinPadTest request. It sends up to three times: two
        /// tries with a 2-second wait each, then a last try with a 1-second wait. A silent device
        /// therefore costs about 5 seconds before false is returned.
        /// </summary>
        public bool Ping(bool closePort = false)
        {
            var result = false;
            int timeOut;
            var iCount = 0;
            try
            {
                Globals.Instance.Log.Info("Begin Method", GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                _tagsObj.SetStringValue(Tags.PrivateElement.T001_COMMAND, ((int)Message.PinPadCommands.PingPinPadTest).ToString("X3"));
                _tagsObj.SetStringValue(Tags.PrivateElement.T057_PACKET_DIRECTION, ((int)Message.PinPadPacketDirections.Request).ToString("X3"));
                _tagsObj.SetReceivedAllTags(false);
                var dataToSend = new StringBuilder();
                dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T001_COMMAND).ToTLV());
                dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T057_PACKET_DIRECTION).ToTLV());
                // The date-time tag is sent only when it holds a value.
                var tagItem = _tagsObj.GetTagItem(Tags.PrivateElement.T004_DATETIME);
                if (tagItem != null && !tagItem.TagValue.Equals(string.Empty))
                    dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T004_DATETIME).ToTLV());
                // T005 is appended on every ping, unlike the date-time tag.
                dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T005_TIMEOUT).ToTLV());
                timeOut = 2;
                // Once a reply ends a wait, _flag is cleared and the loop stops. result becomes
                // true only at the break, so the loop runs at most twice.
                do
                {
                    // The flag stays set between tries, so a late reply to an earlier try can
                    // still end the current wait.
                    _flag = true;
                    pinPad.Send(dataToSend.ToString());

                    OnDataSent(dataToSend.ToString());
                    if (comEvent.WaitOne(new TimeSpan(0, 0, timeOut)))
                    {
                        _flag = false;
                        result = true;
                        break;
                    }
                    iCount++;
                } while (iCount < 2 || result);
                
                // Third and last try with a shorter wait. Only its timeout writes ErrorNoResponse
                // into T00A.
                if (!result)
                {
                    _flag = true;
                    pinPad.Send(dataToSend.ToString());

                    OnDataSent(dataToSend.ToString());
                    if (!comEvent.WaitOne(new TimeSpan(0, 0, 1)))
                    {
                        _flag = false;
                        _tagsObj.SetIntValue(Tags.PrivateElement.T00A_RESULT_CODE, (int)Message.PinPadResultCodes.ErrorNoResponse);
                        _tagsObj.SetReceivedValue(_tagsObj.GetTagItem(Tags.PrivateElement.T00A_RESULT_CODE), true);
                        return false;
                    }
                }
      
                // A reply alone is not enough; the stored T00A must be Success.
                var pinPadResultCode = (TxnObject.PINPadResultCode)_tagsObj.GetIntValue(Tags.PrivateElement.T00A_RESULT_CODE);
                if (pinPadResultCode == TxnObject.PINPadResultCode.Success)
                {
                    return true;
                }
                
                return false;
            }
            catch(Exception exception)
            {
                _flag = false;
                Globals.Instance.Log.Error(exception, GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.COMMS_AGENT_CONNECTION_ERROR) + exception.Message, exception.GetType().Name);
            }
        }

        /// <summary>
        /// Copies every tag in the reply text held by Data into the shared tag set and marks each
        /// one as received. Private elements are stored by their enum, and other tags by their tag
        /// id.
        /// </summary>
        private void ReceivedDataToTags()
        {
            var tagsReceivedList = Tags.StringToList(Data);
            foreach (var t in tagsReceivedList)
            {
                if (t.IsPrivateElement)
                    _tagsObj.SetStringValue(t.PrivateElement, t.TagValue);
                else
                    _tagsObj.SetStringValue(t.TagID, t.TagValue);
                // Marking happens per tag, so tags absent from the reply keep the received state
                // they had, which is normally the cleared state set before sending.
                _tagsObj.SetReceivedValue(t, true);
            }
        }
        /// <summary>
        /// Sends EnterLLTMode with the password tag, using a fixed 3-second wait and no ping, and
        /// returns true only when T00A is Success.
        /// </summary>
        public bool EnterLltMode()
        {
            try
            {
                Globals.Instance.Log.Info("Begin Method", GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                _tagsObj.SetStringValue(Tags.PrivateElement.T001_COMMAND, ((int)Message.PinPadCommands.EnterLLTMode).ToString("X3"));
                _tagsObj.SetStringValue(Tags.PrivateElement.T057_PACKET_DIRECTION, ((int)Message.PinPadPacketDirections.Request).ToString("X3"));
                _tagsObj.SetReceivedAllTags(false);
                var dataToSend = new StringBuilder();
                dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T001_COMMAND).ToTLV());
                dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T00C_PASSWORD).ToTLV());
                _flag = true;
                pinPad.Send(dataToSend.ToString());
                OnDataSent(dataToSend.ToString());
                if (!comEvent.WaitOne(new TimeSpan(0, 0, 3)))
                {
                    _flag = false;
                    _tagsObj.SetIntValue(Tags.PrivateElement.T00A_RESULT_CODE, (int)Message.PinPadResultCodes.ErrorNoResponse);
                    _tagsObj.SetReceivedValue(_tagsObj.GetTagItem(Tags.PrivateElement.T00A_RESULT_CODE), true);
                    return false;
                }
                var pinPadResultCode = (TxnObject.PINPadResultCode)_tagsObj.GetIntValue(Tags.PrivateElement.T00A_RESULT_CODE);
                if (pinPadResultCode == TxnObject.PINPadResultCode.Success)
                {
                    return true;
                }

                return false;
            }
            catch (Exception exception)
            {
                _flag = false;
                Globals.Instance.Log.Error(exception, GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.COMMS_AGENT_CONNECTION_ERROR) + exception.Message, exception.GetType().Name);
            }
        }

        /// <summary>
        /// Sends CommunicationTest with a fixed 3-second wait and no ping, and returns true only
        /// when the reply's T00A is Success. Unlike Ping, it sends only once.
        /// </summary>
        public bool CommunicationTest()
        {
            try
            {
                Globals.Instance.Log.Info("Begin Method", GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                _tagsObj.SetStringValue(Tags.PrivateElement.T001_COMMAND, ((int)Message.PinPadCommands.CommunicationTest).ToString("X3"));
                _tagsObj.SetStringValue(Tags.PrivateElement.T057_PACKET_DIRECTION, ((int)Message.PinPadPacketDirections.Request).ToString("X3"));
                _tagsObj.SetReceivedAllTags(false);
                var dataToSend = new StringBuilder();
                dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T001_COMMAND).ToTLV());
                dataToSend.Append(_tagsObj.GetTagItem(Tags.PrivateElement.T057_PACKET_DIRECTION).ToTLV());
                _flag = true;
                pinPad.Send(dataToSend.ToString());
                OnDataSent(dataToSend.ToString());
                if (!comEvent.WaitOne(new TimeSpan(0, 0, 3)))
                {
                    _flag = false;
                    _tagsObj.SetIntValue(Tags.PrivateElement.T00A_RESULT_CODE, (int)Message.PinPadResultCodes.ErrorNoResponse);
                    _tagsObj.SetReceivedValue(_tagsObj.GetTagItem(Tags.PrivateElement.T00A_RESULT_CODE), true);
                    return false;
                }
                var pinPadResultCode = (TxnObject.PINPadResultCode)_tagsObj.GetIntValue(Tags.PrivateElement.T00A_RESULT_CODE);
                if (pinPadResultCode == TxnObject.PINPadResultCode.Success)
                {
                    return true;
                }
                
                return false;

            }
            catch (Exception exception)
            {
                _flag = false;
                Globals.Instance.Log.Error(exception, GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.COMMS_AGENT_CONNECTION_ERROR) + exception.Message, exception.GetType().Name);
            }
        }
    }
}
