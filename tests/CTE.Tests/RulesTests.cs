/*
 * Checks rules of the transaction and settings classes: the static checks on TxnObject, the
 * Validate methods of the configuration types, XML save and load of CTEConfig, EngineStatistics
 * and DriverSettings, and the language helpers. SettingsTests gives each test its own temporary
 * folder and removes it afterwards. LanguageTests changes the process-wide
 * Globals.Instance.SystemLanguage and puts it back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;
using EvviZo.Class;
using Xunit;

namespace CTE.Tests
{
    public class TxnObjectTests
    {
        [Fact]
        public void Mod10Check_ValidatesTheCheckDigit()
        {
            // The Luhn sum for 79927398713 doubles every second digit from the right (1, 8, 3, 2,
            // 9 become 2, 7, 6, 4, 9 after digit-summing) for 28, plus 42 from the rest, giving
            // 70, a multiple of 10. Ending in 0 instead gives 67, which fails.
            Assert.True(TxnObject.Mod10Check("79927398713"));
            Assert.False(TxnObject.Mod10Check("79927398710"));
        }

        [Fact]
        public void ExpiryDateCheck_AcceptsTheCurrentMonthAndUnderTwentyYears()
        {
            DateTime now = DateTime.Now;
            // Builds the four-character YYMM form, so 2031 and 4 give "3104".
            Func<int, int, string> yymm = (year, month) => (year % 100).ToString("00") + month.ToString("00");
            Assert.True(TxnObject.ExpiryDateCheck(yymm(now.Year, now.Month)));
            // December of last year is already past, while the current month is still valid.
            Assert.False(TxnObject.ExpiryDateCheck(yymm(now.Year - 1, 12)));
            // Twenty years ahead in the same month is rejected, but the month before it is
            // accepted, so the window ends just short of twenty years.
            Assert.False(TxnObject.ExpiryDateCheck(yymm(now.Year + 20, now.Month)));
            // In January, month - 1 would be 0, so this case is skipped.
            if (now.Month > 1)
                Assert.True(TxnObject.ExpiryDateCheck(yymm(now.Year + 20, now.Month - 1)));
            // Three characters are not a YYMM value and must be rejected.
            Assert.False(TxnObject.ExpiryDateCheck("251"));
        }

        [Fact]
        public void IsSafTransaction_DependsOnClass()
        {
            // For Return the answer depends on the class (Credit yes, Debit no), and for
            // Completion Debit is accepted while GiftCard is not.
            Assert.True(TxnObject.IsSafTransaction(TxnObject.TransactionType.Return, TxnObject.TxnClass.Credit));
            Assert.False(TxnObject.IsSafTransaction(TxnObject.TransactionType.Return, TxnObject.TxnClass.Debit));
            Assert.True(TxnObject.IsSafTransaction(TxnObject.TransactionType.Completion, TxnObject.TxnClass.Debit));
            Assert.False(TxnObject.IsSafTransaction(TxnObject.TransactionType.Completion, TxnObject.TxnClass.GiftCard));
        }

        [Fact]
        public void IsFullEmvDataTransaction_ByTypeThenByAid()
        {
            // Purchase is accepted even with a null AID, so the AID matters only for the other
            // types.
            Assert.True(TxnObject.IsFullEmvDataTransaction(TxnObject.TransactionType.Purchase, null));
            Assert.True(TxnObject.IsFullEmvDataTransaction(TxnObject.TransactionType.Return, "A0000000043060"));
            // The same AID that makes a Return qualify does not help a VoidPurchase.
            Assert.False(TxnObject.IsFullEmvDataTransaction(TxnObject.TransactionType.VoidPurchase, "A0000000043060"));
            Assert.True(TxnObject.IsFullEmvDataTransaction(TxnObject.TransactionType.Return, "A0000002771010"));
            Assert.False(TxnObject.IsFullEmvDataTransaction(TxnObject.TransactionType.Return, "A0000000031010"));
        }

        [Fact]
        public void GetCryptogramType_MasksTheTopBits()
        {
            // The expected values match the first byte ANDed with 0xC0: 0x9F & 0xC0 = 0x80 and
            // 0x5A & 0xC0 = 0x40. An empty string has no first byte and throws TxnException.
            Assert.Equal(0x80, TxnObject.GetCryptogramType("9F"));
            Assert.Equal(0x40, TxnObject.GetCryptogramType("5A00"));
            Assert.Throws<TxnException>(() => TxnObject.GetCryptogramType(""));
        }

        [Fact]
        public void EnhancedMessage_NamesTheRaisingClassAndMethod()
        {
            // The enhanced message keeps the plain text first and then adds a bracket with the
            // raising class, method and line.
            var ex = Assert.Throws<TxnException>(() => new Merchant { Name = "" }.Validate());
            Assert.StartsWith("MerchantName is empty", ex.EnhancedMessage);
            Assert.Contains("[Merchant - Validate() - Line", ex.EnhancedMessage);
        }
    }

    public class SettingsTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own folder under the
        /// temp path.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "cte-settings-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // The folder exists only for tests that create it or write into it, so Dispose checks
            // first and then deletes recursively.
            if (Directory.Exists(_folder))
                Directory.Delete(_folder, true);
        }

        [Fact]
        public void CTEConfig_SavesAndLoadsThePINPad()
        {
            Directory.CreateDirectory(_folder);
            string file = Path.Combine(_folder, "cte.xml");
            var config = new CTEConfig();
            // SetDefaultValues fills the PINPad section; KeepPortOpen is never set here, so its
            // true value after loading comes from those defaults being saved.
            config.SetDefaultValues();
            config.PINPad.SerialCommPort = "COM7";
            config.PINPad.UsePing = true;
            config.Validate();
            config.SaveToFile(file, "CTESettings");

            var loaded = new CTEConfig();
            loaded.LoadFromFile(file, "CTESettings");
            Assert.Equal("COM7", loaded.PINPad.SerialCommPort);
            Assert.True(loaded.PINPad.UsePing);
            Assert.True(loaded.PINPad.KeepPortOpen);

            // After loading, an empty port must fail validation, so Validate checks the loaded
            // object and not only freshly built ones.
            loaded.PINPad.SerialCommPort = "";
            Assert.Throws<TxnException>(() => loaded.Validate());
        }

        [Fact]
        public void CTEConfig_LoadFallsBackToCTESettings_AndReportsAMissingFile()
        {
            Directory.CreateDirectory(_folder);
            string file = Path.Combine(_folder, "cte.xml");
            var config = new CTEConfig();
            config.PINPad = new PINPad { SerialCommPort = "COM3" };
            // The data is saved under "CTESettings" and read back with another section name.
            // Getting COM3 back shows the load falls back to "CTESettings".
            config.SaveToFile(file, "CTESettings");
            config.LoadFromFile(file, "OtherSettings");
            Assert.Equal("COM3", config.PINPad.SerialCommPort);

            // A missing file surfaces as TxnException with a fixed message prefix rather than a
            // raw IO error.
            var ex = Assert.Throws<TxnException>(() => config.LoadFromFile(Path.Combine(_folder, "none.xml"), "CTESettings"));
            Assert.StartsWith("Error loading the configuration file", ex.Message);
        }

        [Fact]
        public void EngineStatistics_RoundTripsItsStatList()
        {
            var serializer = new XmlSerializer(typeof(EngineStatistics));
            var text = new StringWriter();
            // Serializes to a string and back, checking that the list's description and value both
            // survive XML.
            serializer.Serialize(text, new EngineStatistics { StatList = new List<EngineStatistics.StatItem> { new EngineStatistics.StatItem("Purchases", 3) } });
            var loaded = (EngineStatistics)serializer.Deserialize(new StringReader(text.ToString()));
            Assert.Equal("Purchases", loaded.StatList[0].Description);
            Assert.Equal(3, loaded.StatList[0].Value);
        }

        [Fact]
        public void EMV_DefaultsValidate_AndSupportVisa()
        {
            var emv = new EMV();
            emv.SetDefaultValues();
            emv.Validate();
            // The default EMV settings pass validation and support Visa but not MasterCard.
            Assert.True(emv.IsCardBrandSupported(TxnObject.CardBrand.Visa));
            Assert.False(emv.IsCardBrandSupported(TxnObject.CardBrand.MasterCard));
        }

        [Fact]
        public void EMV_RetrieveAid_MatchesAPrefixOfOverTenCharacters()
        {
            var emv = new EMV();
            emv.SetDefaultValues();
            // A 16-character ID that begins with the first supported AID returns that same object,
            // not a copy. A 10-character ID gets null, even though it is itself a prefix.
            Assert.Same(emv.SupportedAIDs[0], emv.RetrieveAid("A000000003101001"));
            Assert.Null(emv.RetrieveAid("A000000003"));
        }

        /// <summary>
        /// Runs one Validate call and returns the message of the TxnException it must throw. Each
        /// Validate stops at its first failing rule, so this is that rule's message.
        /// </summary>
        private static string FirstFailure(Action validate)
        {
            return Assert.Throws<TxnException>(validate).Message;
        }

        [Fact]
        public void Validate_ReportsTheFirstFailingRule()
        {
            var emv = new EMV();
            emv.SetDefaultValues();
            // A two-character AppVersion fails the length rule, while the four-character "0002"
            // passes below.
            emv.SupportedAIDs[0].AppVersion = "08";
            Assert.StartsWith("AppVersion is incorrect length", FirstFailure(emv.Validate));
            emv.SupportedAIDs.Clear();
            // With no AIDs left, the message is exact and has no extra detail.
            Assert.Equal("No EMV AIDs are defined", FirstFailure(emv.Validate));

            var tac = new TAC { TACDefault = "00", TACDenial = "0000000000", TACOnline = "0000000000" };
            var contactless = new Contactless { ID = "A0000000041010", AppVersion = "0002", TACode = tac };
            // With this ID the two-character TACDefault fails the length check. With the ID
            // changed below, the same TAC passes, so the TAC rule depends on the ID.
            Assert.StartsWith("TACDefault is incorrect length", FirstFailure(contactless.Validate));
            contactless.ID = "A0000000031010";
            contactless.Validate();

            var key = new CAKey { RID = "A00000000", Modulus = "AB", Exponent = "03", Hash = "CD", ExpiryDate = "20301231" };
            // Nine characters fail the RID length rule and ten pass. The short Modulus and Hash
            // then raise no error before the non-digit in ExpiryDate does.
            Assert.StartsWith("RID is incorrect length", FirstFailure(key.Validate));
            key.RID = "A000000003";
            key.ExpiryDate = "2030123A";
            Assert.StartsWith("ExpiryDate has invalid character(s)", FirstFailure(key.Validate));

            var host = new Host();
            host.SetDefaultValues();
            // A zero timeout passes for the default host type but fails once the type is Ashrait.
            host.HostTimeout = 0;
            host.Validate();
            host.HostType = HostObjectList.HostType.Ashrait;
            Assert.StartsWith("Host Timeout", FirstFailure(host.Validate));

            var terminal = new Terminal();
            terminal.SetDefaultValues();
            terminal.Validate();
            // The message says "less than 120", so 120 itself is rejected.
            terminal.PinEntryTimer = 120;
            Assert.StartsWith("PinEntryTimeout must be less than 120", FirstFailure(terminal.Validate));
        }

        /// <summary>
        /// Sample settings type for DriverSettings; its constructor defaults (COM1, empty list) are
        /// what a newly created file holds.
        /// </summary>
        public class Settings
        {
            public string Port { get; set; }
            public List<Record> Records { get; set; }

            public Settings()
            {
                Port = "COM1";
                Records = new List<Record>();
            }
        }

        /// <summary>
        /// Sample list item for the record-keyed DriverSettings; Key is the field the test looks
        /// records up by.
        /// </summary>
        public class Record
        {
            public string Key { get; set; }
            public int Value { get; set; }
        }

        [Fact]
        public void DriverSettings_CreatesThenReadsTheFile()
        {
            // The folder is not created first, so Open must create what it needs. It returns true
            // and yields the constructor defaults.
            string file = Path.Combine(_folder, "driver.xml");
            var first = new DriverSettings<Settings>();
            Assert.True(first.Open(file));
            Assert.Equal("COM1", first.DriverProperties.Port);
            first.DriverProperties.Port = "COM9";
            // Save writes the changed port, and a second instance reads COM9 back from the same
            // file.
            first.Save();

            var second = new DriverSettings<Settings>();
            second.Open(file);
            Assert.Equal("COM9", second.DriverProperties.Port);
        }

        [Fact]
        public void DriverSettings_MovesAnUnreadableFileAside()
        {
            Directory.CreateDirectory(_folder);
            string file = Path.Combine(_folder, "driver.xml");
            // A file that is not XML makes Open throw. The original content is kept in a ".error"
            // copy and the original path is left free.
            File.WriteAllText(file, "not xml");
            Assert.Throws<TxnException>(() => new DriverSettings<Settings>().Open(file));
            Assert.Equal("not xml", File.ReadAllText(file + ".error"));
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void DriverSettingsList_AddsBlankRecords_AndSetsOnlyKnownOnes()
        {
            string file = Path.Combine(_folder, "records.xml");
            var settings = new DriverSettings<Settings, Record>();
            settings.Open(file);
            // With no record whose Key is "A", GetRecord adds a blank record with that key and
            // returns it.
            Record record = settings.GetRecord("Key", "A");
            Assert.Equal("A", record.Key);
            // SetRecord only replaces records that already exist and reports false for an unknown
            // key.
            Assert.False(settings.SetRecord("Key", "B", new Record { Key = "B" }));
            Assert.True(settings.SetRecord("Key", "A", new Record { Key = "A", Value = 5 }));

            var reread = new DriverSettings<Settings, Record>();
            reread.Open(file);
            // The reread file has record A, added by GetRecord, but Value is still 0, so the
            // SetRecord change was not written to the file by itself.
            Assert.Equal(0, reread.GetRecord("Key", "A").Value);
            Assert.Contains("<Key>A</Key>", File.ReadAllText(file));
        }
    }

    /// <summary>
    /// This class shares a collection with the other users of Globals, so xUnit does not run them
    /// in parallel while SystemLanguage is changed.
    /// </summary>
    [Collection("Globals")]
    public class LanguageTests
    {
        [Fact]
        public void LanguageUtils_GivesCurrencyAndHebrewBytes()
        {
            Assert.Equal("ILS", LanguageUtils.GetCurrencyString(TxnObject.CurrencyCode.ILS));
            Assert.Equal(new byte[] { 0xF9, 0xEC, 0xE5, 0xED }, LanguageUtils.GetEncodedLanguageByteArray("שלום"));
            Assert.Equal("שלום", LanguageUtils.GetEncodedLanguageString(new byte[] { 0xF9, 0xEC, 0xE5, 0xED }, 0, 4));
            // Each character becomes exactly one byte, including a character outside the Hebrew
            // set.
            Assert.Equal(new byte[] { 0x41, 0x3F }, LanguageUtils.GetEncodedLanguageByteArray("Aé"));
        }

        [Fact]
        public void LanguageUtils_FormatsEuroInFrench_AndRefusesOtherCodes()
        {
            Assert.Equal("fr-FR", LanguageUtils.GetCurrencyCultureInfo(TxnObject.CurrencyCode.EUR).Name);
            // A currency code with no mapping throws TxnException from both the culture and the
            // region lookups.
            Assert.Throws<TxnException>(() => LanguageUtils.GetCurrencyCultureInfo((TxnObject.CurrencyCode)1));
            Assert.Throws<TxnException>(() => LanguageUtils.GetRegionInfo((TxnObject.CurrencyCode)1));
        }

        [Fact]
        public void PINPadMessage_ReadsTheResourceOfTheSystemLanguage()
        {
            TxnObject.Language language = Globals.Instance.SystemLanguage;
            try
            {
                Globals.Instance.SystemLanguage = TxnObject.Language.English;
                Assert.Equal("Remove card", TxnObject.PINPadMessage.RemoveCard.ToDescription());
                // IdleMessage comes back as a bracketed placeholder token, not as display text.
                Assert.Equal("[[IDLE_MESSAGE]]", TxnObject.PINPadMessage.IdleMessage.ToDescription());
                Globals.Instance.SystemLanguage = TxnObject.Language.Hebrew;
                Assert.Equal("הוצא כרטיס", TxnObject.PINPadMessage.RemoveCard.ToDescription());
            }
            finally
            {
                // Restores the shared language even when an assertion fails, so other tests see
                // the setting they expect.
                Globals.Instance.SystemLanguage = language;
            }
        }
    }
}
