// Stand-in for the vendor's PIN pad serial driver and for the pad itself: no port is opened, and
// each request is answered here the way the pad answers it, on another thread a moment later.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;

namespace PINPadEMV.AshraitEmv
{
    public class PinpadEmv
    {
        public const string SerialNumber = "00000001";
        public const string TestCardPan = "4761739001010010";

        private int _fileSession;
        private int _nextBlock;

        public string PortName { get; set; }
        public int BaudRate { get; set; }
        public bool KeepSerialPortOpen { get; set; }
        public Action<object, ReceivedDataEventArgs> ReceivedAction { get; set; }
        public bool IsOpen { get; private set; }

        /// <summary>
        /// Milliseconds the pad takes to answer. 0 answers before Send returns, as a fast pad can,
        /// and a negative value never answers, as when no pad is on the line.
        /// </summary>
        public static int ReplyDelay { get; set; } = 50;

        /// <summary>
        /// The last request as it went over the line.
        /// </summary>
        public static string LastRequest { get; private set; }

        public void Open()
        {
            if (string.IsNullOrEmpty(PortName))
                throw new InvalidOperationException("The port name is empty");
            IsOpen = true;
        }

        public void Close()
        {
            IsOpen = false;
        }

        /// <summary>
        /// Reads the request's TLV records (4 characters of id, 4 hex digits of value length, the
        /// value) and queues the pad's reply.
        /// </summary>
        public void Send(string data)
        {
            if (!IsOpen)
                throw new InvalidOperationException("The port " + PortName + " is not open");
            LastRequest = data;
            var request = new Dictionary<string, string>();
            for (int loc = 0; loc + 8 <= data.Length;)
            {
                int length = Convert.ToInt32(data.Substring(loc + 4, 4), 16);
                request[data.Substring(loc, 4)] = data.Substring(loc + 8, length);
                loc += 8 + length;
            }
            byte[] reply = Encoding.Default.GetBytes(Answer(request));
            int delay = ReplyDelay;
            Action answer = () =>
            {
                var action = ReceivedAction;
                if (action != null)
                    action(this, new ReceivedDataEventArgs(reply));
            };
            if (delay == 0)
                answer();
            else if (delay > 0)
                new Thread(() => { Thread.Sleep(delay); answer(); }) { IsBackground = true }.Start();
        }

        private string Answer(Dictionary<string, string> request)
        {
            string command;
            request.TryGetValue("T001", out command);
            var reply = new StringBuilder();
            Append(reply, "T001", command);
            Append(reply, "T057", "002");
            string result = "0";
            switch (command)
            {
                case "001": // card entry: a chip card is inserted
                    Append(reply, "T003", "2");
                    Append(reply, "T047", "1");
                    Append(reply, "T04B", TestCardPan);
                    Append(reply, "T04C", DateTime.Now.AddYears(3).ToString("yyMM", CultureInfo.InvariantCulture));
                    break;
                case "004": // EMV step: the decision follows the Ashrait decision in T044
                    string decision = Value(request, "T044");
                    string pinpadDecision = decision == "000" ? "2" : decision == "400" ? "1" : decision.StartsWith("8") ? "3" : "0";
                    Append(reply, "T05C", pinpadDecision);
                    Append(reply, "9F27", pinpadDecision == "1" ? "40" : pinpadDecision == "3" ? "80" : "00");
                    break;
                case "006": // after host authorisation: approved only on response code 00
                    Append(reply, "9F27", Value(request, "008A") == "00" ? "40" : "00");
                    break;
                case "009":
                    Append(reply, "T00E", SerialNumber);
                    break;
                case "00B": // start of file: open a new file session, for a file that is not empty
                    if (Value(request, "T03E") == "0")
                    {
                        result = "1005";
                        break;
                    }
                    _fileSession++;
                    _nextBlock = 0;
                    Append(reply, "T02A", _fileSession.ToString(CultureInfo.InvariantCulture));
                    break;
                case "00C": // file block: must belong to the session and come in order
                    if (Value(request, "T02A") != _fileSession.ToString(CultureInfo.InvariantCulture))
                        result = "1006";
                    else if (Value(request, "T022") != (_nextBlock++).ToString(CultureInfo.InvariantCulture))
                        result = "1007";
                    break;
                case "002":
                case "003":
                case "005":
                case "00A":
                case "00D":
                case "00E":
                case "019":
                case "01D":
                case "020":
                    break;
                default:
                    result = "1000";
                    break;
            }
            Append(reply, "T00A", result);
            return reply.ToString();
        }

        private static string Value(Dictionary<string, string> request, string id)
        {
            string value;
            return request.TryGetValue(id, out value) ? value : "";
        }

        private static void Append(StringBuilder reply, string id, string value)
        {
            value = value ?? "";
            reply.Append(id).Append(value.Length.ToString("X4", CultureInfo.InvariantCulture)).Append(value);
        }
    }
}
