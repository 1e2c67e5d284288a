/*
 * Holds a payment terminal's shared vocabulary: static helpers that check card data and decide how
 * a transaction is handled, plus the enumerations for transaction kinds, card classes, pinpad
 * commands and result codes, outcomes, brands and country and currency codes. The helpers keep no
 * state and do not call one another. Mod10Check and ExpiryDateCheck test a card number and a YYMM
 * expiry. IsSafTransaction and IsFullEmvDataTransaction decide from the transaction type, card
 * class and application identifier. GetCryptogramType reads the first byte of the 9F27 element.
 * Several enums use explicit or position-dependent numbers, so reordering or inserting members can
 * change the values they stand for.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ComponentModel;

namespace EvviZo.Class
{
    /// <summary>
    /// Has only static methods and nested enums and no instance state, so other code uses its
    /// members as TxnObject.Member.
    /// </summary>
    public class TxnObject
    {
        /// <summary>
        /// Validates a card number with the Luhn (mod 10) algorithm
        /// </summary>
        public static bool Mod10Check(string pan)
        {
            // A check digit alone gives nothing to check, so an empty or one-character number
            // returns false before any summing. A null pan throws NullReferenceException here.
            if (pan.Length < 2)
                return false;

            // The walk starts at the rightmost character, the check digit, which is added as it
            // is. From there, every second digit moving left is doubled.
            char[] digits = pan.ToCharArray();
            int sum = 0;
            int index = pan.Length - 1;
            do
            {
                // Subtracting '0' turns the ASCII character '0'..'9' into its value 0..9.
                sum += digits[index] - '0';
                // The pre-decrement moves to the next digit leftward. The break ends the loop when
                // a number of odd length runs out after an undoubled digit, so the doubling step
                // never reads index -1.
                if (--index < 0)
                    break;
                int doubled = (digits[index] - '0') * 2;
                // Subtracting 9 from a doubled value above 9 equals adding its two digits. For
                // example, 7 doubles to 14, and 14 - 9 = 5 = 1 + 4.
                if (doubled > 9)
                    doubled -= 9;
                sum += doubled;
                // This second decrement skips past the doubled digit, so each pass uses one
                // undoubled and one doubled digit. The while condition then stops at the left end
                // when the length is even.
                index--;
            } while (index >= 0);

            // For example, "18": 8 is added as it is, 1 doubles to 2, and the sum is 10, so true.
            // "79927398713" sums to 70, so it is true. Changing any single digit of either number
            // makes the sum miss a multiple of 10.
            return sum % 10 == 0;
        }

        /// <summary>
        /// Checks an expiry date given as YYMM
        /// </summary>
        public static bool ExpiryDateCheck(string expiryDate)
        {
            // Only exactly four characters are accepted, read as YYMM. For example, "2512" means
            // December 2025.
            if (expiryDate.Length != 4)
                return false;

            // Both parts come from the local clock, so the result depends on the machine's date
            // and time zone.
            int currentYear = DateTime.Now.Year;
            int currentMonth = DateTime.Now.Month;
            // The two-digit year is always placed in 2000..2099. Non-digit characters make
            // Convert.ToInt16 throw FormatException instead of returning false.
            int year = 2000 + Convert.ToInt16(expiryDate.Substring(0, 2), CultureInfo.InvariantCulture);
            int month = Convert.ToInt16(expiryDate.Substring(2, 2), CultureInfo.InvariantCulture);

            // A future year is accepted up to 19 years ahead. A year exactly 20 ahead passes only
            // for months before the current month. For example, in March 2025, "4412" is true,
            // "4502" is true and "4503" is false.
            if (year > currentYear)
            {
                if (year < currentYear + 20)
                    return true;
                // Years more than 20 ahead match neither test and reach the final false.
                if (year == currentYear + 20 && month < currentMonth)
                    return true;
            }
            else if (year == currentYear && month >= currentMonth)
            {
                // In the current year, the card is still good through its expiry month. In March
                // 2025, "2503" is true and "2502" is false.
                return true;
            }
            // Any past year, and any future date outside the window, ends here as not valid.
            return false;
        }

        /// <summary>
        /// Returns true only for the Credit and Debit classes, each with its own list of
        /// transaction types. Every other class, including NotSet and PromptCreditDebit, returns
        /// false whatever the type.
        /// </summary>
        public static bool IsSafTransaction(TransactionType txnType, TxnClass txnClass)
        {
            if (txnClass == TxnClass.Credit)
            {
                // Credit accepts six types: telephone-authorized purchase, completion, return, and
                // the three voids. A plain Purchase is not in the list.
                if (txnType == TransactionType.TelephoneAuthorizedPurchase ||
                    txnType == TransactionType.Completion ||
                    txnType == TransactionType.Return ||
                    txnType == TransactionType.VoidPurchase ||
                    txnType == TransactionType.VoidReturn ||
                    txnType == TransactionType.VoidPreAuth)
                    return true;
            }
            else if (txnClass == TxnClass.Debit)
            {
                // Debit is narrower than Credit. Only Completion and VoidPreAuth pass, so a debit
                // Return or VoidPurchase returns false.
                if (txnType == TransactionType.Completion || txnType == TransactionType.VoidPreAuth)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Decides whether full EMV data goes with the transaction. It checks the transaction type
        /// first, then prefixes of the application identifier, in a fixed order. The first test
        /// that matches settles the answer, so moving a test changes results for AIDs that match
        /// more than one branch.
        /// </summary>
        public static bool IsFullEmvDataTransaction(TransactionType txnType, string aid)
        {
            // These types, and the cash-advance and PIN types below, return true before aid is
            // read. For them, aid may be of any length or even null.
            if (txnType == TransactionType.AuthOnly || txnType == TransactionType.PreAuth || txnType == TransactionType.Purchase)
                return true;
            if (txnType == TransactionType.CashAdvance)
                return true;
            if (txnType == TransactionType.PINSet || txnType == TransactionType.PINChange || txnType == TransactionType.PINVerify)
                return true;
            // From here on, aid must hold at least 10 characters. Substring(0, 10) throws
            // ArgumentOutOfRangeException on a shorter string, and this comparison has no length
            // guard.
            if (aid.Substring(0, 10) == "A000000277")
                return true;
            // A match on this 14-character prefix ends the decision either way. Return gives true,
            // while VoidReturn or Completion with this AID gives false and never reaches the later
            // tests.
            if (aid.Length >= 14 && aid.Substring(0, 14) == "A0000000043060")
                return txnType == TransactionType.Return;
            // Either of these prefixes gives true for every transaction type that got this far.
            if ((aid.Length >= 14 && aid.Substring(0, 14) == "A0000000033010") || aid.Substring(0, 10) == "A000000098")
                return true;
            // For this prefix, returns and all three voids are excluded and everything else gets
            // full data. For example, Completion returns true and VoidPreAuth returns false.
            if (aid.Length >= 10 && aid.Substring(0, 10) == "A000000333")
            {
                return txnType != TransactionType.Return &&
                       txnType != TransactionType.VoidPurchase &&
                       txnType != TransactionType.VoidReturn &&
                       txnType != TransactionType.VoidPreAuth;
            }
            // An AID matching none of the prefixes, with a type not listed above, gets no full
            // data. For example, a Return on an unlisted AID returns false.
            return false;
        }

        /// <summary>
        /// A null or empty value throws TxnException, whose text joins the operator message for
        /// missing or invalid data with the name of the 9F27 element. The caller gets no default
        /// value.
        /// </summary>
        public static byte GetCryptogramType(string t9F27)
        {
            if (string.IsNullOrEmpty(t9F27))
                throw new TxnException(string.Concat(Message.GetOperatorText(Message.OperatorMessageID.MISSING_OR_INVALID_DATA_ELEMENT), ": ", Tags.EmvElement.t19F27_1ST_CRYPTO_INFO_DATA));

            // Only the first byte of the converted value is used. Any further bytes are ignored.
            byte[] data = Utilities.StringToHexArray(t9F27);
            // Masking with 0xC0 keeps the top two bits, so the result is always 0x00, 0x40, 0x80
            // or 0xC0. For example, a first byte of 0x4A gives 0x40. Convert.ToByte is needed
            // because byte & int yields an int.
            return Convert.ToByte(data[0] & 0xC0);
        }

        /// <summary>
        /// Has no Description attributes. ExactMatchRequired is 0, so it is the default value.
        /// </summary>
        public enum SelectionIndicator
        {
            ExactMatchRequired,
            PartialMatchAllowed,
        };

        /// <summary>
        /// Transaction Origin
        /// </summary>
        public enum DataOrigin
        {
            /// <summary>
            /// None is value 0, so an origin field that was never assigned reads as "Not Entered".
            /// Keyboard's display text is "Manual".
            /// </summary>
            [Description("Not Entered")]
            None,
            [Description("MSR")]
            Msr,
            [Description("EMV Contact")]
            Contact,
            [Description("EMV Contactless")]
            Contactless,
            [Description("Manual")]
            Keyboard,
        }

        /// <summary>
        /// Each Description spells the language's name as its own speakers write it, so the Hebrew
        /// entry is in Hebrew script.
        /// </summary>
        public enum Language
        {
            [Description("English")]
            English,
            [Description("Francais")]
            French,
            [Description("עברית")]
            Hebrew,
        }

        /// <summary>
        /// Each member stands for several meanings at once, as its Description shows. Default is 0,
        /// and Different is 1.
        /// </summary>
        public enum Default
        {
            [Description("Default/OK/False")]
            Default,
            [Description("Different/True")]
            Different,
        }

        /// <summary>
        /// Values rise with the amount of data: None 0, Partial 1, Full 2.
        /// </summary>
        public enum EmvTxnData
        {
            [Description("None")]
            None,
            [Description("Partial")]
            Partial,
            [Description("Full")]
            Full,
        }

        /// <summary>
        /// None is 0. The two nonzero members name the reason for the fallback: a chip error or an
        /// empty candidate list.
        /// </summary>
        public enum Fallback
        {
            [Description("None")]
            None,
            [Description("Chip Error")]
            ChipError,
            [Description("Empty Candidate list")]
            EmptyCandidateList,
        }

        /// <summary>
        /// None is 0, so an unset key-management field reads as no key management.
        /// </summary>
        public enum KeyManagement
        {
            [Description("None")]
            None,
            [Description("DUKPT")]
            DUKPT,
            [Description("MasterSession")]
            MasterSession,
        }

        /// <summary>
        /// NotEnabled is 0, so the default mode has end-to-end encryption off.
        /// </summary>
        public enum E2EEMode
        {
            [Description("Not Enabled")]
            NotEnabled,
            [Description("Ingenico KME")]
            IngenicoKME,
            [Description("Ingenico IngeCrypt")]
            IngenicoIngeCrypt,
            [Description("Ingenico RSA OAEP")]
            IngenicoOAEP,
        }

        /// <summary>
        /// The values are implicit, starting at Purchase = 0, so an unassigned TransactionType
        /// reads as Purchase. Inserting a member shifts every later value, for example CashAdvance
        /// (14) and PINChange (23). The helpers above compare by name, so such a shift does not
        /// affect them.
        /// </summary>
        public enum TransactionType
        {
            [Description("Purchase")]
            Purchase,
            [Description("Return")]
            Return,
            [Description("Void Purchase")]
            VoidPurchase,
            [Description("Void Return")]
            VoidReturn,
            [Description("PreAuth")]
            PreAuth,
            [Description("Void PreAuth")]
            VoidPreAuth,
            [Description("Completion")]
            Completion,
            [Description("Auth Only")]
            AuthOnly,
            [Description("Force-Post Purchase")]
            ForcePostPurchase,
            [Description("Telephone Authorized Purchase")]
            TelephoneAuthorizedPurchase,
            [Description("Mail-Order / Telephone Purchase")]
            MailOrderTelephoneOrderPurchase,
            [Description("Recurring Purchase")]
            RecurringPurchase,
            [Description("Floor Limit Purchase")]
            FloorLimitPurchase,
            [Description("Adjustment")]
            Adjustment,
            [Description("Cash Advance")]
            CashAdvance,
            /// <summary>
            /// The member name and its Description use different spellings. Code refers to the
            /// member name, and the Description text is what is displayed.
            /// </summary>
            [Description("Balance Inquiry")]
            BalanceEnquiry,
            [Description("Card Verify / AVS Inquiry")]
            CardVerifyAvsInquiry,
            [Description("Voucher Clear Purchase")]
            VoucherClearPurchase,
            [Description("Host Parameter Download")]
            HostParameterDownload,
            [Description("Key Request")]
            KeyRequest,
            [Description("Settlement")]
            Settlement,
            [Description("PIN Verify")]
            PINVerify,
            [Description("PIN Set")]
            PINSet,
            [Description("PIN Change")]
            PINChange,
        }

        /// <summary>
        /// NotSet is -1, so Admin is 0 and default(TxnClass) is Admin, not NotSet. A field meant to
        /// start as unset must be assigned NotSet explicitly. Credit is 1 and Debit is 2.
        /// </summary>
        public enum TxnClass
        {
            [Description("NotSet")]
            NotSet = -1,
            [Description("Admin")]
            Admin,
            [Description("Credit")]
            Credit,
            [Description("Debit")]
            Debit,
            [Description("EBT")]
            EBT,
            [Description("Giftcard")]
            GiftCard,
            /// <summary>
            /// IsSafTransaction returns false for this class, because it lists only Credit and
            /// Debit.
            /// </summary>
            [Description("Prompt for Credit/Debit")]
            PromptCreditDebit,
        }

        /// <summary>
        /// FoodStamp is 0 and CashBenefit is 1.
        /// </summary>
        public enum EbtAccountType
        {
            [Description("Food Stamp")]
            FoodStamp,
            [Description("Cash Benefit")]
            CashBenefit,
        }

        /// <summary>
        /// Default is the last member, value 2. This means default(DebitAccountType) is Checking,
        /// not the member named Default.
        /// </summary>
        public enum DebitAccountType
        {
            [Description("Checking")]
            Checking,
            [Description("Savings")]
            Savings,
            [Description("Default")]
            Default,
        }

        /// <summary>
        /// None is 0. The other eight members each name a different trigger for a reversal.
        /// </summary>
        public enum ReversalType
        {
            [Description("None")]
            None,
            [Description("Merchant Initiated Reversal")]
            MerchantInitiated,
            [Description("Timeout Reversal")]
            Timeout,
            [Description("Concentrator Reversal")]
            Concentrator,
            [Description("MAC Reversal")]
            MAC,
            [Description("Decryption Reversal")]
            Decryption,
            [Description("Chip Error Reversal")]
            ChipError,
            [Description("Chip Decline Reversal")]
            ChipDecline,
            [Description("Pending Reversal")]
            Pending
        }

        /// <summary>
        /// None is 0, so an unset beep field means silence. The remaining six members each name a
        /// distinct beep.
        /// </summary>
        public enum PINPadBeep
        {
            [Description("The pinpad will not beep")]
            None,
            [Description("The pinpad will make a success beep")]
            Success,
            [Description("The pinpad will make a failure beep")]
            Failure,
            [Description("The pinpad will make a cancel beep")]
            Cancel,
            [Description("The pinpad will make an abort beep")]
            Abort,
            [Description("The pinpad will make a pay attention beep")]
            PayAttention,
            [Description("The pinpad will make an error beep")]
            Error
        }

        /// <summary>
        /// Apart from None, Ingenico is the only pinpad type.
        /// </summary>
        public enum PINPadTypes
        {
            [Description("No PINPad Selected")]
            None,
            [Description("Ingenico")]
            Ingenico,
        }

        /// <summary>
        /// Negative values hold the local null checks and None, and Success is 0. The device codes
        /// begin at UnknownCommand = 1000 and count up implicitly, for example TimeoutEvent 1001
        /// and SmartCardRemoved 1002. Inserting a member into that run shifts every code after it.
        /// </summary>
        public enum PINPadResultCode
        {
            [Description("PinPad  Object Is Null")]
            PinPadObjectIsNull = -3,
            [Description("Transaction Object Is Null")]
            TransactionIsNull = -2,
            [Description("None")]
            None = -1,
            [Description("Success")]
            Success = 0,
            [Description("Unknown command (in tag T001)")]
            UnknownCommand = 1000,
            [Description("Timeout Event")]
            TimeoutEvent,
            [Description("Smart Card Removed")]
            SmartCardRemoved,
            [Description("Not enough space in SWAP folder")]
            SwapFolderNotEnoughSpace,
            [Description("Not enough space in HOST folder")]
            HostFolderNotEnoughSpace,
            [Description("Invalid File Size")]
            InvalidFileSize,
            [Description("Invalid File Session Number")]
            InvalidFileSessionNumber,
            [Description("Invalid Block Number")]
            InvalidBlockNumber,
            [Description("Invalid File Name")]
            InvalidFileName,
            [Description("Invalid Folder Name")]
            InvalidFolderName,
            [Description("Route Request to a different application")]
            RouteRequest,
            [Description("Transaction declined")]
            TransactionDeclined,
            [Description("Card error")]
            CardError,
            [Description("Processing error")]
            ProcessingError,
            [Description("Online authorization is needed")]
            OnlineAuthorizationIsNeeded,
            [Description("Missing folder name")]
            MissingFolderName,
            [Description("Missing file name")]
            MissingFilename,
            [Description("Missing file number")]
            MissingFileNumber,
            [Description("Missing file size")]
            MissinfFilesize,
            [Description("Missing total number of files")]
            MissingTotalNumberOfFiles,
            [Description("User cancelled the transaction")]
            UserCancelledTransaction,
            [Description("Software Activate failed")]
            SoftwareActivateFailed,
            [Description("Invalid XML file id")]
            InvalidXmlFileId,
            [Description("Error opening file Config.xml")]
            ErrorOpeningConfigFile,
            [Description("Error allocating memory")]
            ErrorAllocatingMemory,
            [Description("Error mounting folder")]
            ErrorMountingFolder,
            [Description("Error finding EMV start tag")]
            EmvStartTagError,
            [Description("Error finding EMV end tag")]
            EmvEndTagError,
            [Description("Error finding Contactless start tag")]
            ContactlessStartTagError,
            [Description("Error finding Contactless end tag")]
            ContactlessEndTagError,
            [Description("Error copying Shva CA file to EPA CA file")]
            CopyingShvaCAFileToEPAError,
            [Description("Error copying Shva CA file to CPA CA file")]
            CopyingShvaCAFileToCPAError,
            [Description("Error creating EPA XML config file")]
            CreatingEPAConfigFileError,
            [Description("Error creating CPA XML config file")]
            CreatingCPAConfigFileError,
            [Description("Card still inside")]
            CardStillInside,
            [Description("Invalid message code")]
            InvalidMessageCode,
            [Description("Transaction Cancelled")]
            TransactionCancelled,
            [Description("Missing Password tag")]
            MissingPasswordTag,
            [Description("Error in LL_Connect function")]
            ErrorInLLConnectFunction,
            [Description("Error in LL_Configure function")]
            ErrorInLLConfigureFunction,
            [Description("Invalid state")]
            InvalidState,
            [Description("No Config XML file to be processed")]
            NoConfigFileToBeProcessed,
            [Description("No CAKEYS XML file to be processed")]
            NoCaKeysFileToBeProcessed,
            [Description("Error getting file size")]
            ErrorGettingFileSize,
            [Description("Pinpad application not initialized")]
            PinPadApplicationNotInitialized,
            [Description("No Shva files to handle")]
            NoShvaFilesToHandle,
            [Description("Error with Contactless application")]
            ErrorWithClessApplication,
            [Description("Wrong password")]
            WrongPassword,
            [Description("Aborted by Payment application")]
            AbortedByPaymentApplication,
            [Description("Invalid language")]
            InvalidLanguage,
            [Description("No allowed input type available")]
            NoAllowedInputTypeAvailable,
            /// <summary>
            /// The member name and its Description differ. The Description says "Date", which
            /// matches the time-tag member that follows it.
            /// </summary>
            [Description("Date tag is missing")]
            DataTagIsMissing,
            [Description("Time tag is missing")]
            TimeTagIsMissing,
            [Description("Transaction amount tag is missing")]
            TransactionAmountTagIsMissing,
            [Description("Transaction type tag is missing")]
            TransactionTypeTagIsMissing,
            [Description("Other amount tag is missing")]
            OtherAmountTagIsmissing,
            [Description("Timeout tag is missing")]
            TimeoutTagIsMissing,
            [Description("Allowed input types tag is missing")]
            AllowedInputTypeTagIsMissing,
            [Description("Transaction currency tag is missing")]
            TransactionCurrencyTagIsMissing,
            [Description("Ashrait decision 1 tag is missing")]
            AshraitDecision1TagIsMissing,
            /// <summary>
            /// This and the next member state a required order: Get Card Data, then Process EMV,
            /// then Finish EMV. That is Command t1, t4 and t6.
            /// </summary>
            [Description("Process EMV must be done after Get Card Data")]
            ProcessEmvMustBeDoneAfterGetCardData,
            [Description("Finish EMV must be done after Process EMV")]
            FinishEmvMustBeDoneAfterProcessEmv,
            [Description("Command not allowed in this state")]
            CommandNotAllowedInThisState,
            [Description("Currency code string is missing")]
            CurrencyCodeStringIsMissing,
            [Description("Currency code Exponent string is missing")]
            CurrencyCodeExponentStringIsMissing,
            [Description("Currency Exponent tag is missing")]
            CurrencyExponentTagIsMissing,
            [Description("File not found")]
            FileNotFound,
            [Description("File not allowed")]
            FileNotAllowed,
            [Description("File is empty")]
            FileIsEmpty,
            [Description("Invalid Pinpad Parameters Type")]
            InvalidPinpadParametersType,
            [Description("Block number tag is missing")]
            BlockNumberTagIsMissing,
            [Description("File session tag is missing")]
            FileSessionTagIsMissing,
            [Description("Running the command failed")]
            RunningCommandFailed,
            [Description("Instance of ZendaNia is Not Open")]
            ZendaNiaClosed,
        }

        /// <summary>
        /// Each member's suffix after "t" is its value in hexadecimal, starting from t0_Unknown =
        /// 0. For example, t1A_Error is 0x1A = 26 and t20_FinishTransaction is 0x20 = 32. The
        /// values are implicit, so inserting or reordering members breaks that match.
        /// </summary>
        public enum Command
        {
            [Description("Unknown Command")]
            t0_Unknown = 0,
            [Description("Get Card Data")]
            t1_GetCardData,
            [Description("Enter LLT mode")]
            t2_EnterLltMode,
            [Description("Communication Test")]
            t3_CommunicationTest,
            [Description("Process EMV")]
            t4_ProcessEmv,
            [Description("Restart PINPad")]
            t5_RestartPINPad,
            [Description("Finish EMV")]
            t6_FinishEMV,
            [Description("Check PC Is Alive")]
            t7_IsPCAlive,
            [Description("Send Message To PC")]
            t8_SendMessageToPC,
            [Description("PINPad Configuration")]
            t9_PINPadConfiguration,
            [Description("Ping")]
            tA_Ping,
            [Description("Start Of file")]
            tB_StartOfFile,
            [Description("File Block Data")]
            tC_FileBlockData,
            [Description("End Of file")]
            tD_EOF,
            [Description("Software Activate")]
            tE_SoftwareActivate,
            [Description("Swipe Request")]
            tF_SwipeRequest,
            [Description("Start Parameters")]
            t10_StartParameters,
            [Description("End Parameters")]
            t11_EndParameters,
            [Description("EMV Level Contact Parameters")]
            t12_EMVLevelContactParameters,
            [Description("EMV Level Contactless Parameters")]
            t13_EMVLevelContactlessParameters,
            [Description("AID Level Contact Parameters")]
            t14_AIDLevelContactParameters,
            [Description("AID Level Contactless Parameters")]
            t15_AIDLevelContactlessParameters,
            [Description("RID List")]
            t16_RIDList,
            [Description("AID List")]
            t17_AIDList,
            [Description("CA Public Key")]
            t18_CAPublicKey,
            [Description("UI Command")]
            t19_UICommand,
            [Description("Error")]
            t1A_Error,
            [Description("Process Shva Parameters")]
            t1B_ProcessShvaParameters,
            [Description("Request File")]
            t1C_RequestFile,
            [Description("Abort Transaction")]
            t1D_AbortTransaction,
            [Description("Request a block of data")]
            t1E_RequestDataBlock,
            [Description("File Received")]
            t1F_FileReceived,
            [Description("Finish Transaction")]
            t20_FinishTransaction,
        }

        /// <summary>
        /// SerialPort is 0, so it is the default connection type.
        /// </summary>
        public enum DeviceConnectionType
        {
            [Description("Serial Port")]
            SerialPort,
            [Description("Ethernet")]
            Ethernet,
            [Description("USB HID")]
            UsbHid,
            [Description("BlueTooth")]
            BlueTooth,
        };

        /// <summary>
        /// Numbering starts at 1, so the default value 0 matches neither direction.
        /// </summary>
        public enum PINPadDirection
        {
            [Description("From PA to Pinpad")]
            ToPINPad = 1,
            [Description("From Pinpad to PA")]
            FromPINPad = 2,
        }

        /// <summary>
        /// Unknown is 0, so a decision that was never set reads as unknown. GoOnline is 3.
        /// </summary>
        public enum PINPadDecision
        {
            [Description("Unknown")]
            Unknown,
            [Description("Offline approved")]
            OfflineApproved,
            [Description("Offline Declined")]
            OfflineDeclined,
            [Description("Go OnLine (ARQC)")]
            GoOnline,
        }

        /// <summary>
        /// The values are explicit and not consecutive, so the members can't be stepped through by
        /// adding 1. A raw number outside this set casts to an unnamed value for which
        /// Enum.IsDefined returns false.
        /// </summary>
        public enum AshraitDecision
        {
            [Description("Declined Offline")]
            DeclinedOffline = 0x0000,
            [Description("Approved Offline")]
            ApprovedOffline = 0x0400,
            [Description("Card On Exception List")]
            CardOnExceptionList = 0x0801,
            [Description("Exceeds Floor Limit")]
            ExceedsFloorLimit = 0x0802,
            [Description("Initiated Request")]
            InitiatedRequest = 0x0805,
            [Description("Random Selection")]
            RandomSelection = 0x0807,
        }

        /// <summary>
        /// Uses LocalizedDescription with upper-case identifier strings, unlike the plain
        /// Description text the other enums carry.
        /// </summary>
        public enum PINPadMessage
        {
            [LocalizedDescription("IDLE_MESSAGE")]
            IdleMessage,
            [LocalizedDescription("TRANSACTION_APPROVED_REMOVE_CARD")]
            TnxApprovedRemoveCard,
            [LocalizedDescription("TRANSACTION_DECLINED_REMOVE_CARD")]
            TnxDeclinedRemoveCard,
            [LocalizedDescription("INSERT_SWIPE_TAP")]
            Insert_Swipe_Tap,
            [LocalizedDescription("SWIPE_TAP")]
            Swipe_Tap,
            [LocalizedDescription("SWIPE_INSERT")]
            Swipe_Insert,
            [LocalizedDescription("INSERT_CARD")]
            InsertCard,
            [LocalizedDescription("INSERT_TAP_CARD")]
            Insert_TapCard,
            [LocalizedDescription("TAP")]
            Tap,
            [LocalizedDescription("REMOVE_CARD")]
            RemoveCard,
            [LocalizedDescription("SWIPE_CARD_AGAIN")]
            SwipeCardAgain,
            [LocalizedDescription("USE_MAGNETIC_READER")]
            UseMagneticReader,
            [LocalizedDescription("PLEASE_WAIT_DO_NOT_REMOVE_CARD")]
            Wait_DontRemoveCard,
            [LocalizedDescription("CARD_ERROR")]
            CardError,
            [LocalizedDescription("UNRECOGNIZED_CARD")]
            UnrecognizedCard,
            [LocalizedDescription("REMOVE_CARD_USE_MAGNETIC_READER")]
            RemoveCardUseMagneticReader,
            [LocalizedDescription("TRANSACTION_APPROVED")]
            TransactionApproved,
            [LocalizedDescription("TRANSACTION_DECLINED")]
            TransactionDeclined,
            [LocalizedDescription("CONNECTING_FOR_APPROVAL_DO_NOT_REMOVE_CARD")]
            ConnectingForApprovalDontRemoveCard,
            [LocalizedDescription("WAITING_FOR_APPROVAL_DO_NOT_REMOVE_CARD")]
            WaitinfForApprovalDontRemoveCard,
            [LocalizedDescription("ENTER_CARD_NUMBER")]
            EnterCardNumber,
            [LocalizedDescription("ENTER_EXPIRATION_DATE")]
            EnterExpirationDate,
            [LocalizedDescription("INVALID_CARD_NUMBER")]
            InvalidCardNumber,
            [LocalizedDescription("INVALID_VEHICLE_NUMBER")]
            InvalidVehicleNumber,
            [LocalizedDescription("CARD_EXPIRED")]
            CardExpired,
            [LocalizedDescription("ENTER_3_DIGITS_CVV")]
            Enter3DigitsCvv,
            [LocalizedDescription("ENTER_4_DIGITS_CVV")]
            Enter4DigitsCvv,
            [LocalizedDescription("ENTER_ID")]
            EnterId,
            [LocalizedDescription("INVALID_ID")]
            InvalidId,
            [LocalizedDescription("INVALID_ID_TRY_AGAIN")]
            InvalidIdTryAgain,
            [LocalizedDescription("ENTER_ZIP_CODE")]
            EnterZipCode,
            [LocalizedDescription("ENTER_DIGITS_CVV")]
            EnterDigitsCvv
        }

        /// <summary>
        /// Sound Option for PINPad Messages
        /// </summary>
        public enum SoundOption
        {
            /// <summary>
            /// No sound
            /// </summary>
            [Description("None")]
            None,
            /// <summary>
            /// Success beep sound
            /// </summary>
            [Description("Success beep")]
            SuccessBeep,
            /// <summary>
            /// Failure beep sound
            /// </summary>
            [Description("Failure beep")]
            FailureBeep,
            /// <summary>
            /// Sound drawing attention
            /// </summary>
            [Description("Pay attention beep")]
            PayAttentionBeep,
            /// <summary>
            /// Sound indicating question
            /// </summary>
            [Description("Question beep")]
            QuestionBeep,
            /// <summary>
            /// Critical beep
            /// </summary>
            [Description("Critical beep")]
            CriticalBeep,
        };

        /// <summary>
        /// Transaction status
        /// </summary>
        public enum TxnStatus : int
        {
            /// <summary>
            /// The underlying type is int, and OK is fixed at 0. The later members count up from
            /// it: TransactionError 1, TransactionCancelled 2, UserCancelled 3.
            /// </summary>
            [Description("Ok")]
            OK = 0,
            [Description("Transaction Error")]
            TransactionError,
            [Description("Transaction Cancelled")]
            TransactionCancelled,
            [Description("User Cancelled")]
            UserCancelled,
            [Description("User Timeout")]
            UserTimeout,
            [Description("User Card Removed")]
            UserCardRemoved,
            [Description("User Retries Exceeded")]
            UserRetriesExceeded,
            [Description("PINPad Timeout")]
            PINPadTimeout,
            [Description("PINPad Communication Error")]
            PINPadCommsError,
            [Description("PINPad Message Error")]
            PINPadMessageError,
            [Description("PINPad Not Initialized")]
            PINPadNotInitialized,
            [Description("PINPad Card Read Error")]
            PINPadCardReadError,
            [Description("Reader Timeout")]
            ReaderTimeout,
            [Description("Reader Communication Error")]
            ReaderCommsError,
            [Description("Reader Message Error")]
            ReaderMessageError,
            [Description("Host Message Error")]
            HostMessageError,
            [Description("Host Configuration Error")]
            HostConfigError,
            [Description("Host Key Error")]
            HostKeyError,
            [Description("Host Connection Error")]
            HostConnectError,
            [Description("Host Transmit Error")]
            HostTransmitError,
            [Description("Host Receive Error")]
            HostReceiveError,
            [Description("Host Timeout")]
            HostTimeout,
            /// <summary>
            /// Business Rule
            /// </summary>
            [Description("PIN Verificaiton Not Supported by Card")]
            PINVerificationNotSupportedByCard,
            /// <summary>
            /// PIN Verification failed
            /// </summary>
            [Description("PIN Verification Failed")]
            PINVerificationFailed,
        }

        /// <summary>
        /// Transaction Outcome
        /// </summary>
        public enum TxnOutcome
        {
            /// <summary>
            /// NotCompleted is 0, so an outcome that is never assigned reads as not completed
            /// rather than as any approval or decline.
            /// </summary>
            [Description("Not Completed")]
            NotCompleted,
            [Description("Not Completed - Card Removed")]
            NotCompletedCardRemoved,
            [Description("Not Completed - Use Other Card")]
            NotCompletedUseOtherCard,
            [Description("Approved Online")]
            ApprovedOnline,
            [Description("Approved Offline")]
            ApprovedOffline,
            [Description("Approvde with Merchant Stand-in")]
            ApprovedMerchantStandin,
            [Description("Approved for a Partial Amount")]
            ApprovedPartial,
            [Description("Declined Online")]
            DeclinedOnline,
            [Description("Declined Offline")]
            DeclinedOffline,
            [Description("Declined - Chip Reversal")]
            DeclinedChipReversal,
            [Description("Declined - User Other Interface")]
            DeclinedUseOtherInterface,
            [Description("Admin Completed")]
            AdminCompleted,
            [Description("Admin Out-of-Balance")]
            AdminOutOfBalance,
            [Description("PIN Operation Successful")]
            PINOperationSuccessful
        }

        /// <summary>
        /// Result returned by the host for a transaction
        /// </summary>
        public enum HostResult
        {
            /// <summary>
            /// None is 0. The two Admin members have matching names in TxnOutcome, but the values
            /// differ because the enums are numbered separately.
            /// </summary>
            [Description("None")]
            None,
            [Description("Unable To Connect")]
            UnableToConnect,
            [Description("Approved")]
            Approved,
            [Description("Approved Partial")]
            ApprovedPartial,
            [Description("Declined")]
            Declined,
            [Description("Declined - Allow Other Interface")]
            DeclinedAllowOtherInterface,
            [Description("Reversal")]
            Reversal,
            [Description("Pending Reversal Failed")]
            PendingReversalFailed,
            [Description("Admin Completed")]
            AdminCompleted,
            [Description("Admin Out-of-Balance")]
            AdminOutOfBalance,
        }

        /// <summary>
        /// Card brand
        /// </summary>
        public enum CardBrand
        {
            /// <summary>
            /// Unknown is 0, so the brand defaults to unknown until it is assigned.
            /// </summary>
            [Description("Unknown")]
            Unknown,
            [Description("Visa")]
            Visa,
            [Description("Visa Debit")]
            VisaDebit,
            [Description("MasterCard")]
            MasterCard,
            [Description("MasterCard Maestro")]
            MasterCardMaestro,
            [Description("American Express")]
            Amex,
            [Description("Discover")]
            Discover,
            [Description("DinersClub")]
            DinersClub,
            [Description("JCB")]
            JCB,
            [Description("PayPal")]
            PayPal,
            [Description("Interac")]
            Interac,
            [Description("Union Pay")]
            UnionPay,
            [Description("Generic Debit")]
            GenericDebit,
            [Description("EBT")]
            EBT,
            [Description("Proprietary Card")]
            ProprietaryCard,
        }

        /// <summary>
        /// Each value equals the number shown in its Description. Brazil's value is 76, and its
        /// leading zero appears only in the text. default(CountryCode) is 0 and matches no member.
        /// </summary>
        public enum CountryCode
        {
            [Description("Brazil - 076")]
            Brazil076 = 76,
            [Description("Canada - 124")]
            Canada124 = 124,
            [Description("Israel - 376")]
            Israel376 = 376,
            [Description("Mexico - 484")]
            Mexico484 = 484,
            [Description("United Kingdom - 826")]
            UnitedKingdom826 = 826,
            [Description("USA - 840")]
            Usa840 = 840,
        }

        /// <summary>
        /// The various currency codes
        /// </summary>
        public enum CurrencyCode
        {
            /// <summary>
            /// Canadian Dollar (124)
            /// </summary>
            [Description("Canadian Dollar - 124")]
            CAD = 124,
            /// <summary>
            /// Israeli Shekel (376)
            /// </summary>
            [Description("Israeli Shekel - 376")]
            ILS = 376,
            /// <summary>
            /// Mexican Peso (484)
            /// </summary>
            [Description("Mexican Peso - 484")]
            MXN = 484,
            /// <summary>
            /// Great Britain Pound (826)
            /// </summary>
            [Description("Great Britain Pound - 826")]
            GBP = 826,
            /// <summary>
            /// USA Dollar (840)
            /// </summary>
            [Description("USA Dollar - 840")]
            USD = 840,
            /// <summary>
            /// Euro (978)
            /// </summary>
            [Description("Euro - 978")]
            EUR = 978,
            /// <summary>
            /// Brazilian Real (986)
            /// </summary>
            [Description("Brazilian Real - 986")]
            BRL = 986,
        }

        /// <summary>
        /// Folder on the pinpad
        /// </summary>
        public enum FolderName
        {
            /// <summary>
            /// The Description equals the member name. SWAP is 0 and HOST is 1, matching the SWAP
            /// and HOST folder errors in PINPadResultCode.
            /// </summary>
            [Description( "SWAP" )]
            SWAP,
            [Description( "HOST" )]
            HOST
        }
    }
}
