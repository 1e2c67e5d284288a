/*
 * Runs CTE's pad jobs end to end against PinpadEmv, which answers each request with its own TLV
 * reply after ReplyDelay milliseconds on a background thread. Each test gets a fresh temp folder
 * and CTE, and Dispose removes the folder. The helpers build on each other: Open gives an open
 * session, Started adds the transaction tags and a successful StartTransaction, and CardRead adds
 * a successful GetCardEntry. Config records every request and reply through the serial log
 * actions, and most assertions read those lists or the tags. The class is in the Globals
 * collection, whose tests run one at a time, because ReplyDelay and LastRequest are static and a
 * change in one test reaches the others.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using EvviZo.Class;
using PINPadEMV.AshraitEmv;
using Xunit;

namespace CTE.Tests
{
    /// <summary>
    /// PIN pad jobs through CTE, as a POS program calls them, on the stand-in pad.
    /// </summary>
    [Collection("Globals")]
    public class CteSessionTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" form is 32 hex digits with no hyphens, so each test instance gets a
        /// folder of its own.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "cte-" + Guid.NewGuid().ToString("N"));
        private readonly EvviZo.Class.CTE _cte;
        /// <summary>
        /// Replies arrive on the pad's background thread while assertions read on the test thread,
        /// so every access to both lists takes a lock on the list.
        /// </summary>
        private readonly List<string> _sent = new List<string>();
        private readonly List<string> _received = new List<string>();

        public CteSessionTests()
        {
            Directory.CreateDirectory(_folder);
            _cte = new EvviZo.Class.CTE(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
            // Also deletes files in the temp folder whose names begin with this test's folder
            // name.
            foreach (string file in Directory.GetFiles(Path.GetTempPath(), Path.GetFileName(_folder) + "*"))
                File.Delete(file);
        }

        private CTEConfig Config(string port = "COM1")
        {
            var config = new CTEConfig();
            config.PINPad = new PINPad { SerialCommPort = port };
            // A sent action is needed: Open_WithoutASerialLogAction_ReturnsNull shows Open giving
            // null without one.
            config.SerialDataSentAction = (sender, e) => { lock (_sent) _sent.Add(e.Data); };
            config.SerialDataReceivedAction = (sender, e) => { lock (_received) _received.Add(Encoding.Default.GetString(e.Data)); };
            return config;
        }

        private string LastSent(string command)
        {
            // A request begins with T001, its length 0003 and the three-character command, so
            // "020" matches "T0010003020..."; Last throws when nothing matches, which fails the
            // test.
            lock (_sent)
                return _sent.Last(s => s.StartsWith("T0010003" + command));
        }

        private CTETxnObject Open()
        {
            CTETxnObject txn = _cte.Open(Config());
            Assert.NotNull(txn);
            return txn;
        }

        /// <summary>
        /// Currency 376 is the default; StartTransaction_WritesDateTimeAndCurrency passes 840 and
        /// expects USD with exponent 2.
        /// </summary>
        private CTETxnObject Started(int currency = 376)
        {
            CTETxnObject txn = Open();
            txn.TagsObj.SetIntValue(Tags.EmvElement.t9F02_PRIMARY_AMOUNT, 1250);
            txn.TagsObj.SetIntValue(Tags.EmvElement.t9F03_SECONDARY_AMOUNT, 0);
            txn.TagsObj.SetIntValue(Tags.EmvElement.t5F2A_CURRENCY_CODE, currency);
            txn.TagsObj.SetStringValue(Tags.EmvElement.t9C_EMV_TXN_TYPE, "00");
            txn.TagsObj.SetIntValue(Tags.PrivateElement.T005_TIMEOUT, 5);
            txn.TagsObj.SetIntValue(Tags.PrivateElement.T007_ALLOWED_INPUT_TYPE, 7);
            txn.TagsObj.SetIntValue(Tags.PrivateElement.T021_MESSAGE_CODE, 1);
            Assert.Equal(TxnObject.PINPadResultCode.Success, _cte.StartTransaction(txn));
            return txn;
        }

        private CTETxnObject CardRead()
        {
            CTETxnObject txn = Started();
            Assert.Equal(TxnObject.PINPadResultCode.Success, _cte.GetCardEntry(txn));
            return txn;
        }

        [Fact]
        public void Open_ReturnsAnOpenSession_AndValidateErrorsReachTheCaller()
        {
            Assert.True(Open().PINPadObj.IsOpen);
            // An empty port fails PINPad.Validate, and the TxnException leaves Open instead of
            // becoming a null result.
            Assert.Throws<TxnException>(() => _cte.Open(Config("")));
        }

        [Fact]
        public void Open_TakesAnEarlyReply_AndAFailedLinkLeavesTheOpenSession()
        {
            CTETxnObject first;
            try
            {
                // With delay 0 the reply comes before Send returns, and Open must still succeed.
                PinpadEmv.ReplyDelay = 0;
                first = Open();
                // With -1 the pad never answers, so this second Open returns null; finally puts
                // back 50 because the delay is static and other tests rely on it.
                PinpadEmv.ReplyDelay = -1;
                Assert.Null(_cte.Open(Config()));
            }
            finally
            {
                PinpadEmv.ReplyDelay = 50;
            }
            // The first session still works after the failed Open.
            Assert.Equal(TxnObject.PINPadResultCode.Success, _cte.GetSerialNumber(first));
        }

        [Fact]
        public void GetSerialNumber_ReadsThePadsSerial()
        {
            CTETxnObject txn = Open();
            Assert.Equal(TxnObject.PINPadResultCode.Success, _cte.GetSerialNumber(txn));
            // "00000001" is PinpadEmv.SerialNumber, which the pad returns in T00E for command 009.
            Assert.Equal("00000001", txn.TagsObj.GetStringValue(Tags.PrivateElement.T00E_PINPAD_SERIAL_NUMBER));
        }

        [Fact]
        public void StartTransaction_WritesDateTimeAndCurrency()
        {
            CTETxnObject txn = Started(840);
            Assert.Equal(DateTime.Now.ToString("yyMMdd"), txn.TagsObj.GetStringValue(Tags.EmvElement.t9A_TRANSACTION_DATE));
            Assert.Matches("^[0-9]{6}$", txn.TagsObj.GetStringValue(Tags.EmvElement.t9F21_TRANSACTION_TIME));
            Assert.Equal("USD", txn.TagsObj.GetStringValue(Tags.PrivateElement.T053_CURRENCY_STRING));
            Assert.Equal(2, txn.TagsObj.GetIntValue(Tags.PrivateElement.T054_CURRENCY_EXPONENT));
        }

        [Fact]
        public void GetCardEntry_PutsTheCardInTheTags()
        {
            CTETxnObject txn = CardRead();
            // The pad's card-entry reply carries T003 "2", T047 "1", the test PAN in T04B and an
            // expiry three years ahead in yyMM in T04C, which the following asserts check.
            Assert.Equal("2", txn.TagsObj.GetStringValue(Tags.PrivateElement.T003_DATA_ORIGIN));
            Assert.True(TxnObject.Mod10Check(txn.TagsObj.GetStringValue(Tags.PrivateElement.T04B_PAN)));
            Assert.True(TxnObject.ExpiryDateCheck(txn.TagsObj.GetStringValue(Tags.PrivateElement.T04C_EXPIRATION_DATE)));
            Assert.True(txn.PINPadObj.IsCardInserted);
        }

        [Fact]
        public void ProcessEMV_WithNoDecisionFlag_AsksForOfflineApproval()
        {
            CTETxnObject txn = CardRead();
            Assert.Equal(TxnObject.PINPadResultCode.Success, _cte.ProcessEMV(txn));
            // With no decision flag set T044 is "400", which the pad maps to decision "1" in T05C
            // and 9F27 "40".
            Assert.Equal("400", txn.TagsObj.GetStringValue(Tags.PrivateElement.T044_ASHRAIT_DECISION_1));
            Assert.Equal("1", txn.TagsObj.GetStringValue(Tags.PrivateElement.T05C_PINPAD_DECISION));
        }

        [Fact]
        public void FinishEMV_AfterHostApproval_KeepsTheFirstCryptogramInformation()
        {
            CTETxnObject txn = CardRead();
            // The force flag gives a T044 starting with 8, so the pad answers decision "3" and
            // 9F27 "80".
            txn.TagsObj.SetBoolValue(Tags.PrivateElement.T061_ASHRAIT_DECISION_FORCE, true);
            Assert.Equal(TxnObject.PINPadResultCode.Success, _cte.ProcessEMV(txn));
            Assert.Equal("80", txn.TagsObj.GetStringValue(Tags.EmvElement.t9F27_CRYPTO_INFO_DATA));
            txn.TagsObj.SetStringValue(Tags.EmvElement.t8A_AUTH_RESPONSE_CODE, "00");
            // FinishEMV sends 8A "00", so the pad answers 9F27 "40", while 19F27 keeps the "80"
            // from ProcessEMV.
            Assert.Equal(TxnObject.PINPadResultCode.Success, _cte.FinishEMV(txn));
            Assert.Equal("40", txn.TagsObj.GetStringValue(Tags.EmvElement.t9F27_CRYPTO_INFO_DATA));
            Assert.Equal("80", txn.TagsObj.GetStringValue(Tags.EmvElement.t19F27_1ST_CRYPTO_INFO_DATA));
        }

        [Fact]
        public void FinishTransaction_SendsTheLanguageAsText()
        {
            CTETxnObject txn = Started();
            Assert.Equal(TxnObject.PINPadResultCode.Success, _cte.FinishTransaction(txn));
            // Language 2 goes out as the five-character text iw_IL (length 0005), while the tag
            // keeps the number 2.
            Assert.Contains("T05B0005iw_IL", LastSent("020"));
            Assert.Equal(2, txn.TagsObj.GetIntValue(Tags.PrivateElement.T05B_DISPLAY_LANGUAGE));
        }

        [Fact]
        public void DisplayMessageAndInputData_SendTheirActions()
        {
            CTETxnObject txn = Started();
            Assert.Equal(TxnObject.PINPadResultCode.Success, _cte.DisplayMessage(txn));
            // DisplayMessage sends T029 "00" and InputData sends T029 "01".
            Assert.Contains("T029000200", LastSent("019"));
            txn.TagsObj.SetIntValue(Tags.PrivateElement.T05B_DISPLAY_LANGUAGE, 0);
            Assert.Equal(TxnObject.PINPadResultCode.Success, _cte.InputData(txn));
            Assert.Contains("T029000201", LastSent("019"));
            // After the language is set to 0 the request carries en_US, and InputData sends no
            // T021.
            Assert.Contains("T05B0005en_US", LastSent("019"));
            Assert.DoesNotContain("T021", LastSent("019"));
            Assert.Equal(TxnObject.PINPadResultCode.Success, _cte.DisplayMessage(txn));
            Assert.Contains("T05B0005en_US", LastSent("019"));
        }

        [Fact]
        public void Maintenance_CommandsSucceed_WithDayBasedPasswords()
        {
            CTETxnObject txn = Open();
            txn.TagsObj.SetIntValue(Tags.PrivateElement.T005_TIMEOUT, 5);
            int day = DateTime.Now.Day;
            Assert.Equal(TxnObject.PINPadResultCode.Success, _cte.Ping(txn));
            Assert.Equal(TxnObject.PINPadResultCode.Success, _cte.CommunicationTest(txn));
            Assert.Equal(TxnObject.PINPadResultCode.Success, _cte.RestartPinPad(txn));
            // Restart writes day+10, then the day, then "10": on day 7 that is "17710".
            Assert.Equal((day + 10) + "" + day + "10", txn.TagsObj.GetStringValue(Tags.PrivateElement.T00C_PASSWORD));
            Assert.Equal(TxnObject.PINPadResultCode.Success, _cte.EnterLltMode(txn));
            // LLT mode writes day+10 twice: on day 7 that is "1717".
            Assert.Equal((day + 10) + "" + (day + 10), txn.TagsObj.GetStringValue(Tags.PrivateElement.T00C_PASSWORD));
        }

        [Fact]
        public void StartParametersUpload_SendsBlocksEndOfFileAndActivate()
        {
            CTETxnObject txn = Open();
            txn.TagsObj.SetIntValue(Tags.PrivateElement.T005_TIMEOUT, 5);
            string file = Path.Combine(_folder, "params.xml");
            // A 2500-character file has to give exactly three block commands (00C), then one end
            // of file (00D) and one activate (00E).
            File.WriteAllText(file, new string('x', 2500));
            var files = new Dictionary<int, PINPadFile> { { 1, new PINPadFile { FileName = file, FolderName = TxnObject.FolderName.SWAP } } };
            Assert.Equal(TxnObject.PINPadResultCode.Success, _cte.StartParametersUpload(txn, files));
            lock (_sent)
            {
                Assert.Equal(3, _sent.Count(s => s.StartsWith("T001000300C")));
                Assert.Single(_sent, s => s.StartsWith("T001000300D"));
                Assert.Single(_sent, s => s.StartsWith("T001000300E"));
            }
            // The activate request is the last one sent and carries only T001 and T057 "001".
            Assert.Equal("T001000300ET0570003001", PinpadEmv.LastRequest);
        }

        [Fact]
        public void CancelAndClose_AbortTheOpenSessionOnly()
        {
            CTEConfig noSentLog = Config();
            noSentLog.SerialDataSentAction = null;
            // Without a sent action Open gives null, and the next Open is still expected to
            // succeed.
            Assert.Null(_cte.Open(noSentLog));
            CTETxnObject txn = Open();
            _cte.CancelCTETxn();
            // The cancel reply comes about 50 ms later on another thread, so the test polls for up
            // to 2000 ms for a 01D reply ending in T00A "0".
            Assert.True(SpinWait.SpinUntil(() => { lock (_received) return _received.Any(r => r.StartsWith("T001000301D") && r.EndsWith("T00A00010")); }, 2000));
            _cte.Close(txn);
            Assert.False(txn.PINPadObj.IsOpen);
            // With the session closed, a second cancel sends nothing, so exactly one 01D request
            // is recorded.
            _cte.CancelCTETxn();
            lock (_sent)
                Assert.Single(_sent, s => s.StartsWith("T001000301D"));
        }

        [Fact]
        public void VersionCall_ReturnsLongNameAndVersion()
        {
            string longName, version;
            DateTime releaseDate;
            _cte.GetZendaNiaInfo(out longName, out version, out releaseDate);
            Assert.Equal("Card transaction engine", longName);
            // The version has the form "1.02.3 (CTE)": digits, exactly two digits after the first
            // dot, more digits, then " (CTE)".
            Assert.Matches(@"^\d+\.\d\d\.\d+ \(CTE\)$", version);
            Assert.NotEqual(default(DateTime), releaseDate);
        }

        [Fact]
        public void Logging_WritesEventLogAndTrace_AndRaisesEvents()
        {
            _cte.Events.EnableLogging = true;
            _cte.Debug.EnableLogging = true;
            int eventLogs = 0, traces = 0, tagUpdates = 0;
            _cte.Events.EventLogEvent += (s, e) => eventLogs++;
            _cte.Debug.PINPadTraceEvent += (s, e) => traces++;
            _cte.Debug.UpdatedTagsEvent += (s, e) => tagUpdates++;
            CTETxnObject txn = Open();
            Assert.Equal(TxnObject.PINPadResultCode.Success, _cte.GetSerialNumber(txn));
            _cte.Close(txn);

            // Both trace files are written under Traces in the working folder, and each must hold
            // a line from this session.
            Assert.Contains("Get Serial Number:", File.ReadAllText(_folder + "\\Traces\\EventLog.txt"));
            Assert.Contains("Sent: T0010003009", File.ReadAllText(_folder + "\\Traces\\PINPad Trace.txt"));
            Assert.True(eventLogs > 0 && traces > 0 && tagUpdates > 0);
            Assert.NotEmpty(_sent);
            Assert.True(SpinWait.SpinUntil(() => { lock (_received) return _received.Count > 0; }, 2000));
        }

        [Fact]
        public void Commands_ReportMissingObjects()
        {
            // A null transaction gives TransactionIsNull; a CTETxnObject built directly, without
            // Open, has no pad object and gives PinPadObjectIsNull.
            Assert.Equal(TxnObject.PINPadResultCode.TransactionIsNull, _cte.GetCardEntry(null));
            Assert.Equal(TxnObject.PINPadResultCode.PinPadObjectIsNull, _cte.GetCardEntry(new CTETxnObject(Config(), new Tags())));
        }

        [Fact]
        public void StartTransaction_RefusesAMissingAmount_ButNotForBalanceEnquiry()
        {
            CTETxnObject txn = Open();
            txn.TagsObj.SetStringValue(Tags.EmvElement.t9C_EMV_TXN_TYPE, "00");
            txn.TagsObj.SetIntValue(Tags.EmvElement.t9F02_PRIMARY_AMOUNT, 0);
            // Type "00" with amount 0 is refused with None, and the pad is closed.
            Assert.Equal(TxnObject.PINPadResultCode.None, _cte.StartTransaction(txn));
            Assert.False(txn.PINPadObj.IsOpen);

            var enquiry = new CTETxnObject(Config(), new Tags());
            // A balance enquiry is accepted with no primary amount, and StartTransaction sets both
            // amounts to 0, clearing the 500.
            enquiry.TagsObj.SetIntValue(Tags.EmvElement.t9C_EMV_TXN_TYPE, (int)TxnObject.TransactionType.BalanceEnquiry);
            enquiry.TagsObj.SetIntValue(Tags.EmvElement.t9F03_SECONDARY_AMOUNT, 500);
            Assert.Equal(TxnObject.PINPadResultCode.Success, _cte.StartTransaction(enquiry));
            Assert.Equal(0, enquiry.TagsObj.GetIntValue(Tags.EmvElement.t9F02_PRIMARY_AMOUNT));
            Assert.Equal(0, enquiry.TagsObj.GetIntValue(Tags.EmvElement.t9F03_SECONDARY_AMOUNT));
        }

        [Fact]
        public void ProcessEMV_FillsTheDecisionSlotsInOrder()
        {
            CTETxnObject txn = CardRead();
            // Decline-offline and force together give the single decision "000" with no T045,
            // which the pad maps to decision "2".
            txn.TagsObj.SetBoolValue(Tags.PrivateElement.T05E_ASHRAIT_DECISION_DECLINE_OFFLINE, true);
            txn.TagsObj.SetBoolValue(Tags.PrivateElement.T061_ASHRAIT_DECISION_FORCE, true);
            Assert.Equal(TxnObject.PINPadResultCode.Success, _cte.ProcessEMV(txn));
            Assert.Equal("000", txn.TagsObj.GetStringValue(Tags.PrivateElement.T044_ASHRAIT_DECISION_1));
            Assert.Null(txn.TagsObj.GetTagItem(Tags.PrivateElement.T045_ASHRAIT_DECISION_2));

            txn.TagsObj.SetBoolValue(Tags.PrivateElement.T05E_ASHRAIT_DECISION_DECLINE_OFFLINE, false);
            txn.TagsObj.SetBoolValue(Tags.PrivateElement.T05F_ASHRAIT_DECISION_CARD_BLOCKED, true);
            txn.TagsObj.SetBoolValue(Tags.PrivateElement.T060_ASHRAIT_DECISION_ABOVE_CEILING, true);
            txn.TagsObj.SetBoolValue(Tags.PrivateElement.T062_ASHRAIT_DECISION_RANDOM, true);
            Assert.Equal(TxnObject.PINPadResultCode.Success, _cte.ProcessEMV(txn));
            // Card blocked, above ceiling and random give "801", "802" and "805", filling T044,
            // T045 and T055 in that order; a T044 starting with 8 gives pad decision "3".
            Assert.Equal("801", txn.TagsObj.GetStringValue(Tags.PrivateElement.T044_ASHRAIT_DECISION_1));
            Assert.Equal("802", txn.TagsObj.GetStringValue(Tags.PrivateElement.T045_ASHRAIT_DECISION_2));
            Assert.Equal("805", txn.TagsObj.GetStringValue(Tags.PrivateElement.T055_ASHRAIT_DECISION_3));
            Assert.Equal("3", txn.TagsObj.GetStringValue(Tags.PrivateElement.T05C_PINPAD_DECISION));
        }

        [Fact]
        public void StartParametersUpload_StopsAtARefusedOrMissingFile_AndANullList()
        {
            CTETxnObject txn = Open();
            txn.TagsObj.SetIntValue(Tags.PrivateElement.T005_TIMEOUT, 5);
            string empty = Path.Combine(_folder, "empty.bin"), file = Path.Combine(_folder, "params.xml");
            File.WriteAllText(empty, "");
            File.WriteAllText(file, "x");
            var refused = new Dictionary<int, PINPadFile> { { 1, new PINPadFile { FileName = empty, FolderName = TxnObject.FolderName.HOST } }, { 2, new PINPadFile { FileName = file } } };
            // The empty file is sent with a size of 0, and the pad refuses it with result 1005,
            // which comes back as InvalidFileSize; the second file and the activate step are then
            // skipped.
            Assert.Equal(TxnObject.PINPadResultCode.InvalidFileSize, _cte.StartParametersUpload(txn, refused));
            lock (_sent)
                Assert.DoesNotContain(_sent, s => s.StartsWith("T001000300E"));
            var missing = new Dictionary<int, PINPadFile> { { 1, new PINPadFile { FileName = Path.Combine(_folder, "none.bin") } } };
            // A file that does not exist gives None and leaves the pad open, while a null list
            // gives None and closes it.
            Assert.Equal(TxnObject.PINPadResultCode.None, _cte.StartParametersUpload(txn, missing));
            Assert.True(txn.PINPadObj.IsOpen);
            Assert.Equal(TxnObject.PINPadResultCode.None, _cte.StartParametersUpload(txn, null));
            Assert.False(txn.PINPadObj.IsOpen);
        }

        [Fact]
        public void Open_WithoutASerialLogAction_ReturnsNull()
        {
            CTEConfig config = Config();
            config.SerialDataSentAction = null;
            Assert.Null(_cte.Open(config));
        }

        [Fact]
        public void EventLog_OverOneMegabyte_IsRolledWhenTheNextLogStarts()
        {
            _cte.Events.EnableLogging = true;
            string log = _folder + "\\Traces\\EventLog.txt";
            // 1048577 is 1048576 (one megabyte) plus one byte, just over the limit, so the next
            // Open moves the whole file to EventLog.txt.old and starts a new log under 1000 bytes.
            File.WriteAllText(log, new string('x', 1048577));
            Open();
            Assert.Equal(1048577, new FileInfo(log + ".old").Length);
            Assert.True(new FileInfo(log).Length < 1000);
        }
    }
}
