/*
 * Runs a payment PIN pad session for a host application through one CTE instance. Open validates a
 * configuration and builds a CTETxnObject with a fresh Tags set. It wires the pad's log, trace and
 * serial events to Events, Debug and the configuration's actions, opens the pad, and keeps the
 * object only if a communication test passes. Most command methods then check the object, start an
 * event log entry, write request tags, run one pad command and turn the T00A result code tag into
 * a PINPadResultCode. StartTransaction sends nothing and only prepares tags. Exceptions inside
 * these methods are logged and mapped to codes rather than rethrown, and CancelEvent links
 * CancelCTETxn to each object opened and not yet closed.
 */
namespace EvviZo.Class
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Reflection;

	/// <summary>
	/// Owns at most one kept transaction object at a time. Close and Dispose release its pad, and
	/// the Events and Debug sinks receive all logging.
	/// </summary>
	public class CTE : IDisposable
	{
		private Tags m_Tags;

		/// <summary>
		/// Set only when Open's communication test succeeds, and replaced by a later successful
		/// Open. Close compares against it to decide whether to dispose, and Dispose acts on it.
		/// </summary>
		private CTETxnObject _cteTxnObject;

		public ZendaNiaEvents Events;

		public CTEDebugEvents Debug;

		/// <summary>
		/// Each subscriber is the Cancel method of an object added by Open. Close and a failed Open
		/// remove it again, so CancelCTETxn reaches only objects still in use.
		/// </summary>
		private event EventHandler CancelEvent;

		/// <summary>
		/// Leaves Events, Debug and the drivers folder unset. Open and every command method call
		/// into Events or Debug, so they expect the working-folder constructor.
		/// </summary>
		public CTE()
		{
		}

		/// <summary>
		/// Derives three folders from the working folder by appending a backslash-separated name.
		/// With "C:\App", drivers go to "C:\App\Drivers\", and traces and printer output to
		/// "C:\App\Traces\" and "C:\App\Printer\".
		/// </summary>
		public CTE(string workingFolder)
		{
			Globals.Instance.DriversFolder = workingFolder + "\\Drivers\\";
			this.Events = new ZendaNiaEvents(workingFolder + "\\Traces\\", workingFolder + "\\Printer\\");
			this.Debug = new CTEDebugEvents(workingFolder + "\\Traces\\");
		}

		public CTETxnObject Open(CTEConfig configObj)
		{
			// Runs before the try block, so a validation exception reaches the caller instead of
			// producing a null result.
			configObj.Validate();
			CTETxnObject cTETxnObject = new CTETxnObject(configObj, new Tags());
			// Both subscriptions are made before the try block. The tag event stays attached even
			// if opening fails, and the cancel subscription is removed again in the catch.
			cTETxnObject.TagsObj.UpdatedTagsEvent += new EventHandler<UpdatedTagsEventArgs>(this.Debug.TriggerTagsEvent);
			this.CancelEvent += new EventHandler(cTETxnObject.Cancel);
			CTETxnObject result;
			try
			{
				string FileName = "PINPad Trace.txt";
				// The trace is started before the pad object exists so that traffic from its
				// creation and Open can be captured.
				this.Debug.StartPINPadTrace(FileName);
				cTETxnObject.PINPadObj = PINPadObject.CreatePinpadObj(cTETxnObject.ConfigObj, cTETxnObject.TagsObj);
				cTETxnObject.PINPadObj.PINPadEventLog += new EventHandler<EventLogArgs>(this.Events.TriggerEventLog);
				cTETxnObject.PINPadObj.PINPadTraceEvent += new EventHandler<TraceEventArgs>(this.Debug.TriggerPINPadTraceEvent);
				// The configuration's two actions are invoked directly for every serial read and
				// write. A null action here throws and is caught below, so Open returns null.
				cTETxnObject.PINPadObj.SerialDataReceivedLog += new PinPadBase.SerialDataReceivedLogHandler(configObj.SerialDataReceivedAction.Invoke);
				cTETxnObject.PINPadObj.SerialDataSentLog += new PinPadBase.SerialDataSentLogEventHandler(configObj.SerialDataSentAction.Invoke);
				cTETxnObject.PINPadObj.Open();
				// Any result with a nonzero numeric value counts as failure. Close then releases
				// the pad, and because the object is not yet the kept one, an earlier kept session
				// is left as is.
				bool flag = this.CommunicationTest(cTETxnObject) != 0;
				if (flag)
				{
					this.Close(cTETxnObject);
					result = null;
				}
				else
				{
					// Only a pad that answered the test is kept and returned, so callers can treat
					// a non-null result as a live session.
					this._cteTxnObject = cTETxnObject;
					result = cTETxnObject;
				}
			}
			catch (Exception ex)
			{
				// Closes the pad only if it got as far as opening, then drops the cancel link so
				// CancelCTETxn no longer reaches this discarded object.
				bool flag2 = cTETxnObject != null && cTETxnObject.PINPadObj != null && cTETxnObject.PINPadObj.IsOpen;
				if (flag2)
				{
					cTETxnObject.PINPadObj.Close();
				}
				this.CancelEvent -= new EventHandler(cTETxnObject.Cancel);
				Globals.Instance.Log.Error(ex, "Open");
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Returns only a result code; the serial number text is used here only for its length. An
		/// empty answer means the pad failed, and the code is taken from T00A when the pad sent
		/// one.
		/// </summary>
		public TxnObject.PINPadResultCode GetSerialNumber(CTETxnObject txnObj)
		{
			TxnObject.PINPadResultCode result = TxnObject.PINPadResultCode.None;
			try
			{
				this.CheckForTxnObjects(txnObj, true);
				this.Events.StartEventLog("EventLog.txt", "Get Serial Number:");
				bool flag = txnObj.PINPadObj != null;
				if (flag)
				{
					string text = txnObj.PINPadObj.GetSerialNumber();
					bool flag2 = text.Length == 0;
					if (flag2)
					{
						Tags.TagItem tagItem = txnObj.TagsObj.GetTagItem(Tags.PrivateElement.T00A_RESULT_CODE);
						bool receivedInLastResponse = tagItem.ReceivedInLastResponse;
						if (receivedInLastResponse)
						{
							// Enum.Parse accepts a member name or a number. A numeric string such
							// as "7" becomes that value even if no member is named for it, and
							// other text throws and ends in None through the general catch.
							result = (TxnObject.PINPadResultCode)Enum.Parse(typeof(TxnObject.PINPadResultCode), tagItem.TagValue);
						}
						else
						{
							// An empty serial number without a fresh result code from the pad is
							// reported with this fixed code.
							result = TxnObject.PINPadResultCode.ProcessEmvMustBeDoneAfterGetCardData;
						}
					}
					else
					{
						result = TxnObject.PINPadResultCode.Success;
					}
				}
				else
				{
					result = TxnObject.PINPadResultCode.PinPadObjectIsNull;
				}
				return result;
			}
			catch (TxnException ex)
			{
				Globals.Instance.Log.Error(ex, "StartParameters");
				// CheckForTxnObjects builds its exceptions with the matching code's description as
				// the second argument, and these checks rely on that description showing up in
				// EnhancedMessage. Any other TxnException gives None.
				bool flag3 = ex.EnhancedMessage.Contains(TxnObject.PINPadResultCode.TransactionIsNull.ToDescription());
				if (flag3)
				{
					return TxnObject.PINPadResultCode.TransactionIsNull;
				}
				bool flag4 = ex.EnhancedMessage.Contains(TxnObject.PINPadResultCode.PinPadObjectIsNull.ToDescription());
				if (flag4)
				{
					return TxnObject.PINPadResultCode.PinPadObjectIsNull;
				}
				return TxnObject.PINPadResultCode.None;
			}
			catch (Exception ex2)
			{
				Globals.Instance.Log.Error(ex2, "GetSerialNumber");
				return TxnObject.PINPadResultCode.None;
			}
		}

		/// <summary>
		/// A null object is ignored. Besides closing and disposing the object's pad, this ends the
		/// event log, and disposes this CTE when the object is the one Open kept.
		/// </summary>
		public void Close(CTETxnObject cteTxnObject)
		{
			bool flag = cteTxnObject == null;
			if (!flag)
			{
				this.CancelEvent -= new EventHandler(cteTxnObject.Cancel);
				bool flag2 = cteTxnObject.PINPadObj != null;
				if (flag2)
				{
					cteTxnObject.PINPadObj.Close();
					cteTxnObject.PINPadObj.Dispose();
				}
				this.Events.EndEventLog();
				// Dispose acts on the kept object, so closing another one, such as a new object
				// whose link test failed, leaves the kept session open.
				bool flag3 = cteTxnObject == this._cteTxnObject;
				if (flag3)
				{
					this.Dispose();
				}
			}
		}

		public void GetZendaNiaInfo(out string LongName, out string Version, out DateTime ReleaseDate)
		{
			LongName = Globals.Instance.LongName;
			Version = Globals.Instance.Version;
			ReleaseDate = Globals.Instance.ReleaseDate;
		}

		/// <summary>
		/// Prepares the transaction tags for later commands and talks to no pad. It returns Success
		/// once every default and check below has passed.
		/// </summary>
		public TxnObject.PINPadResultCode StartTransaction(CTETxnObject txnObj)
		{
			TxnObject.PINPadResultCode result;
			try
			{
				// Passes false, so an object with no pad object is accepted here.
				this.CheckForTxnObjects(txnObj, false);
				TxnObject.TransactionType transactionType = (TxnObject.TransactionType)txnObj.TagsObj.GetIntValue(Tags.EmvElement.t9C_EMV_TXN_TYPE);
				int intValue = txnObj.TagsObj.GetIntValue(Tags.EmvElement.t9F02_PRIMARY_AMOUNT);
				int intValue2 = txnObj.TagsObj.GetIntValue(Tags.EmvElement.t5F2A_CURRENCY_CODE);
				// The header shows the amount, kept in minor units, divided by 100 and formatted
				// with the current culture's currency pattern. An amount of 1250 appears as 12.50
				// in the local currency format, not necessarily the transaction's currency.
				this.Events.StartEventLog("EventLog.txt", transactionType.ToDescription() + ": " + string.Format(CultureInfo.CurrentCulture, "{0:C}", new object[]
				{
					Convert.ToDouble(intValue) / 100.0
				}));
				// Date and time are taken from two separate reads of the local clock, as yyMMdd
				// and HHmmss with invariant digits.
				txnObj.TagsObj.SetStringValue(Tags.EmvElement.t9A_TRANSACTION_DATE, string.Format(CultureInfo.InvariantCulture, "{0:yyMMdd}", new object[]
				{
					DateTime.Now
				}));
				txnObj.TagsObj.SetStringValue(Tags.EmvElement.t9F21_TRANSACTION_TIME, string.Format(CultureInfo.InvariantCulture, "{0:HHmmss}", new object[]
				{
					DateTime.Now
				}));
				// Maps the numeric currency code from tag 5F2A to a three-letter string. Any code
				// outside the seven cases keeps the "ILS" default, and the exponent below is fixed
				// at 2 whatever the currency.
				string text = "ILS";
				int num3 = intValue2;
				switch (num3)
				{
				case 376:
					text = "ILS";
					break;
				case 840:
					text = "USD";
					break;
				case 978:
					text = "EUR";
					break;
				case 986:
					text = "BRL";
					break;
				case 124:
					text = "CAD";
					break;
				case 826:
					text = "GBP";
					break;
				case 484:
					text = "MXN";
					break;
				}
				txnObj.TagsObj.SetStringValue(Tags.PrivateElement.T053_CURRENCY_STRING, text);
				txnObj.TagsObj.SetIntValue(Tags.PrivateElement.T054_CURRENCY_EXPONENT, 2);
				// An empty type string is filled with "00". transactionType was already read as a
				// number at the top, so this default does not change the checks below.
				bool flag = txnObj.TagsObj.GetStringValue(Tags.EmvElement.t9C_EMV_TXN_TYPE).Length == 0;
				if (flag)
				{
					txnObj.TagsObj.SetStringValue(Tags.EmvElement.t9C_EMV_TXN_TYPE, "00");
				}
				// Balance enquiry and card verify carry no amount, so both amounts are forced to
				// zero for them and the positive-amount check below skips them.
				bool flag2 = transactionType == TxnObject.TransactionType.BalanceEnquiry || transactionType == TxnObject.TransactionType.CardVerifyAvsInquiry;
				if (flag2)
				{
					txnObj.TagsObj.SetIntValue(Tags.EmvElement.t9F02_PRIMARY_AMOUNT, 0);
					txnObj.TagsObj.SetIntValue(Tags.EmvElement.t9F03_SECONDARY_AMOUNT, 0);
				}
				// The check uses the amount read before any zeroing. For other types, zero or less
				// fails through ErrorHandle, which also closes an open pad, and the catch turns it
				// into None unless the message holds one of the two descriptions.
				bool flag3 = intValue <= 0 && transactionType != TxnObject.TransactionType.BalanceEnquiry && transactionType != TxnObject.TransactionType.CardVerifyAvsInquiry;
				if (flag3)
				{
					throw this.ErrorHandle(txnObj, new TxnException(Message.GetOperatorText(Message.OperatorMessageID.MISSING_OR_INVALID_DATA_ELEMENT) + ": " + Tags.EmvElement.t9F02_PRIMARY_AMOUNT.ToString()));
				}
				int intValue6 = txnObj.TagsObj.GetIntValue(Tags.PrivateElement.T04E_SKIP_CARD_REMOVAL);
				int intValue7 = txnObj.TagsObj.GetIntValue(Tags.PrivateElement.T04F_SKIP_TRANSACTION_DECLINED_MESSAGE);
				int intValue8 = txnObj.TagsObj.GetIntValue(Tags.PrivateElement.T065_SKIP_TRANSACTION_APPROVED_MESSAGE);
				int intValue9 = txnObj.TagsObj.GetIntValue(Tags.PrivateElement.T069_WAIT_FOR_FINISH_TRANSACTION);
				int intValue10 = txnObj.TagsObj.GetIntValue(Tags.PrivateElement.T05B_DISPLAY_LANGUAGE);
				// A negative option is replaced with a default: the three skip flags and the wait
				// flag become 1, and the display language becomes 2. Zero and positive values stay
				// as the caller set them.
				bool flag6 = intValue6 < 0;
				if (flag6)
				{
					txnObj.TagsObj.SetIntValue(Tags.PrivateElement.T04E_SKIP_CARD_REMOVAL, 1);
				}
				bool flag7 = intValue7 < 0;
				if (flag7)
				{
					txnObj.TagsObj.SetIntValue(Tags.PrivateElement.T04F_SKIP_TRANSACTION_DECLINED_MESSAGE, 1);
				}
				bool flag8 = intValue8 < 0;
				if (flag8)
				{
					txnObj.TagsObj.SetIntValue(Tags.PrivateElement.T065_SKIP_TRANSACTION_APPROVED_MESSAGE, 1);
				}
				bool flag9 = intValue9 < 0;
				if (flag9)
				{
					txnObj.TagsObj.SetIntValue(Tags.PrivateElement.T069_WAIT_FOR_FINISH_TRANSACTION, 1);
				}
				bool flag10 = intValue10 < 0;
				if (flag10)
				{
					txnObj.TagsObj.SetIntValue(Tags.PrivateElement.T05B_DISPLAY_LANGUAGE, 2);
				}
				// Stored on the shared Globals instance. StartTransaction, FinishTransaction,
				// DisplayMessage and InputData each overwrite it, so the latest of these calls
				// decides its value.
				Globals.Instance.SystemLanguage = (TxnObject.Language)txnObj.TagsObj.GetIntValue(Tags.PrivateElement.T05B_DISPLAY_LANGUAGE);
				result = TxnObject.PINPadResultCode.Success;
			}
			catch (TxnException ex)
			{
				Globals.Instance.Log.Error(ex, "StartParameters");
				bool flag31 = ex.EnhancedMessage.Contains(TxnObject.PINPadResultCode.TransactionIsNull.ToDescription());
				if (flag31)
				{
					return TxnObject.PINPadResultCode.TransactionIsNull;
				}
				bool flag32 = ex.EnhancedMessage.Contains(TxnObject.PINPadResultCode.PinPadObjectIsNull.ToDescription());
				if (flag32)
				{
					return TxnObject.PINPadResultCode.PinPadObjectIsNull;
				}
				result = TxnObject.PINPadResultCode.None;
			}
			catch (Exception ex2)
			{
				Globals.Instance.Log.Error(ex2, "StartTransaction");
				result = TxnObject.PINPadResultCode.None;
			}
			return result;
		}

		/// <summary>
		/// Runs the card entry command. The outcome comes only from T00A, and it is
		/// RunningCommandFailed when the pad's last response carried no result code.
		/// </summary>
		public TxnObject.PINPadResultCode GetCardEntry(CTETxnObject txnObj)
		{
			TxnObject.PINPadResultCode result = TxnObject.PINPadResultCode.None;
			try
			{
				this.CheckForTxnObjects(txnObj, true);
				this.Events.StartEventLog("EventLog.txt", "Get Card Entry:");
				bool flag = txnObj.PINPadObj != null;
				if (flag)
				{
					txnObj.PINPadObj.GetCardEntry();
					Tags.TagItem tagItem = txnObj.TagsObj.GetTagItem(Tags.PrivateElement.T00A_RESULT_CODE);
					bool receivedInLastResponse = tagItem.ReceivedInLastResponse;
					if (receivedInLastResponse)
					{
						result = (TxnObject.PINPadResultCode)Enum.Parse(typeof(TxnObject.PINPadResultCode), tagItem.TagValue);
					}
					else
					{
						result = TxnObject.PINPadResultCode.RunningCommandFailed;
					}
				}
				else
				{
					result = TxnObject.PINPadResultCode.PinPadObjectIsNull;
				}
				return result;
			}
			catch (TxnException ex)
			{
				Globals.Instance.Log.Error(ex, "StartParameters");
				bool flag2 = ex.EnhancedMessage.Contains(TxnObject.PINPadResultCode.TransactionIsNull.ToDescription());
				if (flag2)
				{
					return TxnObject.PINPadResultCode.TransactionIsNull;
				}
				bool flag3 = ex.EnhancedMessage.Contains(TxnObject.PINPadResultCode.PinPadObjectIsNull.ToDescription());
				if (flag3)
				{
					return TxnObject.PINPadResultCode.PinPadObjectIsNull;
				}
				return TxnObject.PINPadResultCode.None;
			}
			catch (Exception ex2)
			{
				Globals.Instance.Log.Error(ex2, "GetCardEntry");
				return TxnObject.PINPadResultCode.None;
			}
		}

		/// <summary>
		/// Writes the command code "004" (4 in three hex digits) and the decision tags, runs
		/// EmvExecute and reads the outcome from T00A.
		/// </summary>
		public TxnObject.PINPadResultCode ProcessEMV(CTETxnObject txnObj)
		{
			TxnObject.PINPadResultCode result;
			try
			{
				TxnObject.PINPadResultCode pINPadResultCode = TxnObject.PINPadResultCode.None;
				this.CheckForTxnObjects(txnObj, true);
				this.Events.StartEventLog("EventLog.txt", "Process EMV:");
				txnObj.TagsObj.SetStringValue(Tags.PrivateElement.T001_COMMAND, 4.ToString("X3"));
				// If StartTransaction ran first, these flags are already at least 0 and nothing
				// changes here. A -1 left from before becomes 0, not the 1 that StartTransaction
				// would set.
				bool flag = txnObj.TagsObj.GetIntValue(Tags.PrivateElement.T04E_SKIP_CARD_REMOVAL) == -1;
				if (flag)
				{
					txnObj.TagsObj.SetIntValue(Tags.PrivateElement.T04E_SKIP_CARD_REMOVAL, 0);
				}
				bool flag2 = txnObj.TagsObj.GetIntValue(Tags.PrivateElement.T04F_SKIP_TRANSACTION_DECLINED_MESSAGE) == -1;
				if (flag2)
				{
					txnObj.TagsObj.SetIntValue(Tags.PrivateElement.T04F_SKIP_TRANSACTION_DECLINED_MESSAGE, 0);
				}
				bool boolValue = txnObj.TagsObj.GetBoolValue(Tags.PrivateElement.T05E_ASHRAIT_DECISION_DECLINE_OFFLINE);
				bool boolValue2 = txnObj.TagsObj.GetBoolValue(Tags.PrivateElement.T05F_ASHRAIT_DECISION_CARD_BLOCKED);
				bool boolValue3 = txnObj.TagsObj.GetBoolValue(Tags.PrivateElement.T060_ASHRAIT_DECISION_ABOVE_CEILING);
				bool boolValue4 = txnObj.TagsObj.GetBoolValue(Tags.PrivateElement.T061_ASHRAIT_DECISION_FORCE);
				bool boolValue5 = txnObj.TagsObj.GetBoolValue(Tags.PrivateElement.T062_ASHRAIT_DECISION_RANDOM);
				// With no decision flag set, slot T044 gets "400", which is 1024 in hex.
				bool flag3 = !boolValue && !boolValue2 && !boolValue3 && !boolValue4 && !boolValue5;
				if (flag3)
				{
					txnObj.TagsObj.SetStringValue(Tags.PrivateElement.T044_ASHRAIT_DECISION_1, 1024.ToString("X3"));
				}
				else
				{
					// Fills up to three slots, T044, T045 and T055, in flag order. An offline
					// decline writes "000" to T044 alone and ignores the other flags.
					Tags.PrivateElement privateElement = Tags.PrivateElement.T044_ASHRAIT_DECISION_1;
					bool flag4 = boolValue;
					if (flag4)
					{
						txnObj.TagsObj.SetStringValue(privateElement, 0.ToString("X3"));
					}
					else
					{
						bool decisionsFull = false;
						bool flag5 = boolValue2;
						if (flag5)
						{
							txnObj.TagsObj.SetStringValue(privateElement, 2049.ToString("X3"));
							// The slot is advanced by adding one to the enum value. For example,
							// with only force and random set, force writes "805" to T044, the slot
							// moves to T045, and random writes "807" there.
							privateElement += 1;
						}
						bool flag6 = boolValue3;
						if (flag6)
						{
							txnObj.TagsObj.SetStringValue(privateElement, 2050.ToString("X3"));
							// A slot equal to T045 jumps to T055, because the third slot is not
							// the next enum value.
							bool flag7 = privateElement == Tags.PrivateElement.T045_ASHRAIT_DECISION_2;
							if (flag7)
							{
								privateElement = Tags.PrivateElement.T055_ASHRAIT_DECISION_3;
							}
							else
							{
								privateElement += 1;
							}
						}
						bool flag8 = boolValue4;
						if (flag8)
						{
							txnObj.TagsObj.SetStringValue(privateElement, 2053.ToString("X3"));
							// Force landing in T055 fills all three slots. A random flag set
							// alongside it is then dropped, which is the case with blocked, above
							// ceiling and force all set when T044 plus one is T045.
							bool flag9 = privateElement == Tags.PrivateElement.T055_ASHRAIT_DECISION_3;
							if (flag9)
							{
								decisionsFull = true;
							}
							else
							{
								bool flag10 = privateElement == Tags.PrivateElement.T045_ASHRAIT_DECISION_2;
								if (flag10)
								{
									privateElement = Tags.PrivateElement.T055_ASHRAIT_DECISION_3;
								}
								else
								{
									bool flag11 = privateElement == Tags.PrivateElement.T044_ASHRAIT_DECISION_1;
									if (flag11)
									{
										privateElement = Tags.PrivateElement.T045_ASHRAIT_DECISION_2;
									}
								}
							}
						}
						bool flag12 = boolValue5 && !decisionsFull;
						if (flag12)
						{
							txnObj.TagsObj.SetStringValue(privateElement, 2055.ToString("X3"));
						}
					}
				}
				bool flag13 = txnObj.PINPadObj != null;
				if (flag13)
				{
					txnObj.PINPadObj.EmvExecute();
					Tags.TagItem tagItem = txnObj.TagsObj.GetTagItem(Tags.PrivateElement.T00A_RESULT_CODE);
					bool receivedInLastResponse = tagItem.ReceivedInLastResponse;
					if (receivedInLastResponse)
					{
						pINPadResultCode = (TxnObject.PINPadResultCode)Enum.Parse(typeof(TxnObject.PINPadResultCode), tagItem.TagValue);
					}
					else
					{
						pINPadResultCode = TxnObject.PINPadResultCode.RunningCommandFailed;
					}
				}
				else
				{
					pINPadResultCode = TxnObject.PINPadResultCode.PinPadObjectIsNull;
				}
				result = pINPadResultCode;
			}
			catch (TxnException ex)
			{
				Globals.Instance.Log.Error(ex, "StartParameters");
				bool flag14 = ex.EnhancedMessage.Contains(TxnObject.PINPadResultCode.TransactionIsNull.ToDescription());
				if (flag14)
				{
					return TxnObject.PINPadResultCode.TransactionIsNull;
				}
				bool flag15 = ex.EnhancedMessage.Contains(TxnObject.PINPadResultCode.PinPadObjectIsNull.ToDescription());
				if (flag15)
				{
					return TxnObject.PINPadResultCode.PinPadObjectIsNull;
				}
				result = TxnObject.PINPadResultCode.None;
			}
			catch (Exception ex2)
			{
				Globals.Instance.Log.Error(ex2, "ProcessEMV");
				result = TxnObject.PINPadResultCode.None;
			}
			return result;
		}

		/// <summary>
		/// Sets a date-derived password and asks the pad to enter this mode. A true answer is
		/// Success without reading T00A.
		/// </summary>
		public TxnObject.PINPadResultCode EnterLltMode(CTETxnObject txnObj)
		{
			TxnObject.PINPadResultCode result;
			try
			{
				TxnObject.PINPadResultCode pINPadResultCode2 = TxnObject.PINPadResultCode.None;
				this.CheckForTxnObjects(txnObj, true);
				this.Events.StartEventLog("EventLog.txt", "Enter LLT Mode:");
				int day = DateTime.Now.Day;
				// The day of the month plus 10 is written twice, so on day 5 the password is
				// "1515" and on day 31 it is "4141".
				txnObj.TagsObj.SetStringValue(Tags.PrivateElement.T00C_PASSWORD, (day + 10).ToString() + (day + 10).ToString());
				bool flag = txnObj.PINPadObj != null;
				if (flag)
				{
					bool flag2 = !txnObj.PINPadObj.EnterLltMode();
					if (flag2)
					{
						Tags.TagItem tagItem = txnObj.TagsObj.GetTagItem(Tags.PrivateElement.T00A_RESULT_CODE);
						bool receivedInLastResponse = tagItem.ReceivedInLastResponse;
						if (receivedInLastResponse)
						{
							int num3;
							// The result text is parsed as an integer, not through Enum.Parse.
							// Text that does not parse leaves 0, which is cast to a code instead
							// of throwing.
							int.TryParse(tagItem.TagValue, out num3);
							pINPadResultCode2 = (TxnObject.PINPadResultCode)num3;
						}
						else
						{
							pINPadResultCode2 = TxnObject.PINPadResultCode.RunningCommandFailed;
						}
					}
					else
					{
						pINPadResultCode2 = TxnObject.PINPadResultCode.Success;
					}
				}
				else
				{
					pINPadResultCode2 = TxnObject.PINPadResultCode.PinPadObjectIsNull;
				}
				result = pINPadResultCode2;
			}
			catch (TxnException ex)
			{
				Globals.Instance.Log.Error(ex, "StartParameters");
				bool flag3 = ex.EnhancedMessage.Contains(TxnObject.PINPadResultCode.TransactionIsNull.ToDescription());
				if (flag3)
				{
					return TxnObject.PINPadResultCode.TransactionIsNull;
				}
				bool flag4 = ex.EnhancedMessage.Contains(TxnObject.PINPadResultCode.PinPadObjectIsNull.ToDescription());
				if (flag4)
				{
					return TxnObject.PINPadResultCode.PinPadObjectIsNull;
				}
				result = TxnObject.PINPadResultCode.None;
			}
			catch (Exception ex2)
			{
				Globals.Instance.Log.Error(ex2, "ProcessEMV");
				result = TxnObject.PINPadResultCode.None;
			}
			return result;
		}

		/// <summary>
		/// Writes the command code "006" and runs EmvFinish. The result comes from T00A as in the
		/// other commands.
		/// </summary>
		public TxnObject.PINPadResultCode FinishEMV(CTETxnObject txnObj)
		{
			TxnObject.PINPadResultCode result;
			try
			{
				TxnObject.PINPadResultCode pINPadResultCode = TxnObject.PINPadResultCode.None;
				this.CheckForTxnObjects(txnObj, true);
				this.Events.StartEventLog("EventLog.txt", "Finish EMV:");
				txnObj.TagsObj.SetStringValue(Tags.PrivateElement.T001_COMMAND, 6.ToString("X3"));
				bool flag = txnObj.PINPadObj != null;
				if (flag)
				{
					txnObj.PINPadObj.EmvFinish();
					Tags.TagItem tagItem = txnObj.TagsObj.GetTagItem(Tags.PrivateElement.T00A_RESULT_CODE);
					bool receivedInLastResponse = tagItem.ReceivedInLastResponse;
					if (receivedInLastResponse)
					{
						pINPadResultCode = (TxnObject.PINPadResultCode)Enum.Parse(typeof(TxnObject.PINPadResultCode), tagItem.TagValue);
					}
					else
					{
						pINPadResultCode = TxnObject.PINPadResultCode.RunningCommandFailed;
					}
				}
				else
				{
					pINPadResultCode = TxnObject.PINPadResultCode.PinPadObjectIsNull;
				}
				result = pINPadResultCode;
			}
			catch (TxnException ex)
			{
				Globals.Instance.Log.Error(ex, "StartParameters");
				bool flag2 = ex.EnhancedMessage.Contains(TxnObject.PINPadResultCode.TransactionIsNull.ToDescription());
				if (flag2)
				{
					return TxnObject.PINPadResultCode.TransactionIsNull;
				}
				bool flag3 = ex.EnhancedMessage.Contains(TxnObject.PINPadResultCode.PinPadObjectIsNull.ToDescription());
				if (flag3)
				{
					return TxnObject.PINPadResultCode.PinPadObjectIsNull;
				}
				result = TxnObject.PINPadResultCode.None;
			}
			catch (Exception ex2)
			{
				Globals.Instance.Log.Error(ex2, "FinishEMV");
				result = TxnObject.PINPadResultCode.None;
			}
			return result;
		}

		/// <summary>
		/// Writes the command code "020" (32 in three hex digits) and runs the finishing command
		/// with the display language sent as a locale string.
		/// </summary>
		public TxnObject.PINPadResultCode FinishTransaction(CTETxnObject txnObj)
		{
			TxnObject.PINPadResultCode result;
			try
			{
				TxnObject.PINPadResultCode pINPadResultCode2 = TxnObject.PINPadResultCode.None;
				this.CheckForTxnObjects(txnObj, true);
				this.Events.StartEventLog("EventLog.txt", "Finish EMV:");
				txnObj.TagsObj.SetStringValue(Tags.PrivateElement.T001_COMMAND, 32.ToString("X3"));
				bool flag = txnObj.PINPadObj != null;
				if (flag)
				{
					// The language tag is read as a number here. After the command, the same
					// number is written back, which replaces the locale string set below.
					Globals.Instance.SystemLanguage = (TxnObject.Language)txnObj.TagsObj.GetIntValue(Tags.PrivateElement.T05B_DISPLAY_LANGUAGE);
					int intValue = (int)Globals.Instance.SystemLanguage;
					string value = "";
					int num3 = intValue;
					// Only language 2 maps to iw_IL; any other value, unknown ones included, sends
					// en_US. The int tag is overwritten with this string before the command goes
					// out, and set back to the number once the pad has answered.
					if (num3 != 2)
					{
						value = "en_US";
					}
					else
					{
						value = "iw_IL";
					}
					txnObj.TagsObj.SetStringValue(Tags.PrivateElement.T05B_DISPLAY_LANGUAGE, value);
					txnObj.PINPadObj.FinishTransaction();
					txnObj.TagsObj.SetIntValue(Tags.PrivateElement.T05B_DISPLAY_LANGUAGE, intValue);
					Tags.TagItem tagItem = txnObj.TagsObj.GetTagItem(Tags.PrivateElement.T00A_RESULT_CODE);
					bool receivedInLastResponse = tagItem.ReceivedInLastResponse;
					if (receivedInLastResponse)
					{
						pINPadResultCode2 = (TxnObject.PINPadResultCode)Enum.Parse(typeof(TxnObject.PINPadResultCode), tagItem.TagValue);
					}
					else
					{
						pINPadResultCode2 = TxnObject.PINPadResultCode.RunningCommandFailed;
					}
				}
				else
				{
					pINPadResultCode2 = TxnObject.PINPadResultCode.PinPadObjectIsNull;
				}
				result = pINPadResultCode2;
			}
			catch (TxnException ex)
			{
				Globals.Instance.Log.Error(ex, "StartParameters");
				bool flag2 = ex.EnhancedMessage.Contains(TxnObject.PINPadResultCode.TransactionIsNull.ToDescription());
				if (flag2)
				{
					return TxnObject.PINPadResultCode.TransactionIsNull;
				}
				bool flag3 = ex.EnhancedMessage.Contains(TxnObject.PINPadResultCode.PinPadObjectIsNull.ToDescription());
				if (flag3)
				{
					return TxnObject.PINPadResultCode.PinPadObjectIsNull;
				}
				result = TxnObject.PINPadResultCode.None;
			}
			catch (Exception ex2)
			{
				Globals.Instance.Log.Error(ex2, "FinishTransaction");
				result = TxnObject.PINPadResultCode.None;
			}
			return result;
		}

		/// <summary>
		/// Uploads each listed file with its folder and number tags, stops at the first failing
		/// result, and may send a software activation afterwards.
		/// </summary>
		public TxnObject.PINPadResultCode StartParametersUpload(CTETxnObject txnObj, IDictionary<int, PINPadFile> files)
		{
			TxnObject.PINPadResultCode result;
			try
			{
				TxnObject.PINPadResultCode pINPadResultCode = TxnObject.PINPadResultCode.None;
				this.CheckForTxnObjects(txnObj, true);
				this.Events.StartEventLog("EventLog.txt", "Download To PINPad:");
				// A null map fails through ErrorHandle, which closes an open pad. An empty map
				// sends a count of 0, runs no upload and returns None.
				bool flag = files == null;
				if (flag)
				{
					throw this.ErrorHandle(txnObj, new TxnException(Message.GetOperatorText(Message.OperatorMessageID.PARAMETER_DOWNLOAD_ERROR) + " Parameter Is Null"));
				}
				bool flag5 = txnObj.PINPadObj != null;
				if (flag5)
				{
					// The total is the full count even if an upload fails before the end.
					txnObj.TagsObj.SetIntValue(Tags.PrivateElement.T049_TOTAL_NUMBER_OF_FILES, files.Count);
					bool softwareActivate = false;
					// Files go in the dictionary's enumeration order, and each key is sent as that
					// file's number.
					foreach (KeyValuePair<int, PINPadFile> keyValuePair in files)
					{
						string fileName = keyValuePair.Value.FileName;
						bool flag2 = !File.Exists(fileName);
						if (flag2)
						{
							// Thrown without ErrorHandle, so the pad stays open, and the catch
							// returns None. Files already uploaded in this call stay uploaded.
							throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.FILE_NOT_FOUND) + " (" + fileName + ")");
						}
						// Overwritten for each file, so only the folder of the last file handled
						// decides whether activation is sent.
						softwareActivate = keyValuePair.Value.FolderName == TxnObject.FolderName.SWAP;
						string description = keyValuePair.Value.FolderName.ToDescription();
						txnObj.TagsObj.SetStringValue(Tags.PrivateElement.T027_FOLDER_NAME, description);
						txnObj.TagsObj.SetIntValue(Tags.PrivateElement.T048_FILE_NUMBER, keyValuePair.Key);
						txnObj.PINPadObj.Upload(fileName);
						Tags.TagItem tagItem = txnObj.TagsObj.GetTagItem(Tags.PrivateElement.T00A_RESULT_CODE);
						bool receivedInLastResponse = tagItem.ReceivedInLastResponse;
						if (receivedInLastResponse)
						{
							// Overwritten on each file; the first failing code stops the loop, so
							// the files after it are not sent and the result is that failure.
							pINPadResultCode = (TxnObject.PINPadResultCode)Enum.Parse(typeof(TxnObject.PINPadResultCode), tagItem.TagValue);
						}
						else
						{
							pINPadResultCode = TxnObject.PINPadResultCode.RunningCommandFailed;
						}
						if (pINPadResultCode != TxnObject.PINPadResultCode.Success)
						{
							break;
						}
					}
					// Activation follows only an upload in which every file succeeded.
					if (softwareActivate && pINPadResultCode == TxnObject.PINPadResultCode.Success)
					{
						txnObj.PINPadObj.SendSoftwareActivate();
					}
				}
				else
				{
					pINPadResultCode = TxnObject.PINPadResultCode.PinPadObjectIsNull;
				}
				result = pINPadResultCode;
			}
			catch (TxnException ex)
			{
				Globals.Instance.Log.Error(ex, "StartParameters");
				bool flag3 = ex.EnhancedMessage.Contains(TxnObject.PINPadResultCode.TransactionIsNull.ToDescription());
				if (flag3)
				{
					return TxnObject.PINPadResultCode.TransactionIsNull;
				}
				bool flag4 = ex.EnhancedMessage.Contains(TxnObject.PINPadResultCode.PinPadObjectIsNull.ToDescription());
				if (flag4)
				{
					return TxnObject.PINPadResultCode.PinPadObjectIsNull;
				}
				result = TxnObject.PINPadResultCode.None;
			}
			catch (Exception ex2)
			{
				Globals.Instance.Log.Error(ex2, "StartParameters");
				result = TxnObject.PINPadResultCode.None;
			}
			return result;
		}

		/// <summary>
		/// Throws through ErrorHandle, so a failed check also logs the error and closes an open
		/// pad. The second argument carries the description that the callers' catch blocks look
		/// for.
		/// </summary>
		private void CheckForTxnObjects(CTETxnObject txnObj, bool pinPadObjectRequired)
		{
			bool flag = txnObj == null;
			if (flag)
			{
				// txnObj is null here, so ErrorHandle logs but has no pad to close.
				throw this.ErrorHandle(txnObj, new TxnException(Message.GetOperatorText(Message.OperatorMessageID.TXN_OBJECT_NOT_DEFINED), TxnObject.PINPadResultCode.TransactionIsNull.ToDescription()));
			}
			// Callers passing true rely on this check. Once it passes, their own null checks on
			// PINPadObj always succeed, and PinPadObjectIsNull reaches them only through the
			// catch.
			bool flag2 = pinPadObjectRequired && txnObj.PINPadObj == null;
			if (flag2)
			{
				throw this.ErrorHandle(txnObj, new TxnException(Message.GetOperatorText(Message.OperatorMessageID.PINPAD_OBJECT_NOT_DEFINED), TxnObject.PINPadResultCode.PinPadObjectIsNull.ToDescription()));
			}
		}

		/// <summary>
		/// Returns the exception instead of throwing it so call sites can write throw
		/// ErrorHandle(...). Logging and closing the pad happen before the throw.
		/// </summary>
		private TxnException ErrorHandle(CTETxnObject txnObj, TxnException ex)
		{
			this.Events.TriggerEventLog(this, new EventLogArgs(EventLogArgs.Level.Level2, ex.Message, true));
			// Closes an open pad but does not dispose it or clear PINPadObj. Later commands on
			// this object then reach a closed pad.
			bool flag = txnObj != null && txnObj.PINPadObj != null && txnObj.PINPadObj.IsOpen;
			if (flag)
			{
				txnObj.PINPadObj.Close();
			}
			return ex;
		}

		public void CancelCTETxn()
		{
			// Copying the delegate to a local means a subscriber removed during the call cannot
			// make the null check and the invocation see different lists.
			EventHandler cancelEvent = this.CancelEvent;
			bool flag = cancelEvent != null;
			if (flag)
			{
				// The event args are null, so each Cancel handler must not rely on them.
				cancelEvent(this, null);
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Acts only on the kept object from Open. When no Open has succeeded, Dispose does
		/// nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			bool flag = disposing && this._cteTxnObject != null;
			if (flag)
			{
				this._cteTxnObject.PINPadObj.Dispose();
			}
		}

		/// <summary>
		/// Runs Ping with true on the pad and reads the outcome from T00A, RunningCommandFailed
		/// when no code came back.
		/// </summary>
		public TxnObject.PINPadResultCode Ping(CTETxnObject txnObj)
		{
			TxnObject.PINPadResultCode pINPadResultCode = TxnObject.PINPadResultCode.None;
			try
			{
				this.CheckForTxnObjects(txnObj, true);
				this.Events.StartEventLog("EventLog.txt", "Ping");
				bool flag = txnObj.PINPadObj != null;
				if (flag)
				{
					txnObj.PINPadObj.Ping(true);
					Tags.TagItem tagItem = txnObj.TagsObj.GetTagItem(Tags.PrivateElement.T00A_RESULT_CODE);
					bool receivedInLastResponse = tagItem.ReceivedInLastResponse;
					if (receivedInLastResponse)
					{
						pINPadResultCode = (TxnObject.PINPadResultCode)Enum.Parse(typeof(TxnObject.PINPadResultCode), tagItem.TagValue);
					}
					else
					{
						pINPadResultCode = TxnObject.PINPadResultCode.RunningCommandFailed;
					}
				}
				else
				{
					pINPadResultCode = TxnObject.PINPadResultCode.PinPadObjectIsNull;
				}
				return pINPadResultCode;
			}
			catch (TxnException ex)
			{
				Globals.Instance.Log.Error(ex, "StartParameters");
				bool flag2 = ex.EnhancedMessage.Contains(TxnObject.PINPadResultCode.TransactionIsNull.ToDescription());
				if (flag2)
				{
					return TxnObject.PINPadResultCode.TransactionIsNull;
				}
				bool flag3 = ex.EnhancedMessage.Contains(TxnObject.PINPadResultCode.PinPadObjectIsNull.ToDescription());
				if (flag3)
				{
					return TxnObject.PINPadResultCode.PinPadObjectIsNull;
				}
				return TxnObject.PINPadResultCode.None;
			}
			catch (Exception ex2)
			{
				Globals.Instance.Log.Error(ex2, "Ping");
				return TxnObject.PINPadResultCode.None;
			}
		}

		/// <summary>
		/// Sets a date-derived password, runs the restart command and reads the outcome from T00A.
		/// </summary>
		public TxnObject.PINPadResultCode RestartPinPad(CTETxnObject txnObj)
		{
			TxnObject.PINPadResultCode pINPadResultCode = TxnObject.PINPadResultCode.None;
			TxnObject.PINPadResultCode pINPadResultCode2;
			try
			{
				this.CheckForTxnObjects(txnObj, true);
				this.Events.StartEventLog("EventLog.txt", "Restart PINPad:");
				bool flag = txnObj.PINPadObj != null;
				if (flag)
				{
					int day = DateTime.Now.Day;
					// Joins the day plus 10, the day, and "10". On day 5 this gives "15510", and
					// on day 31 "413110".
					txnObj.TagsObj.SetStringValue(Tags.PrivateElement.T00C_PASSWORD, string.Concat(new string[]
					{
						(day + 10).ToString(),
						day.ToString(),
						10.ToString()
					}));
					txnObj.PINPadObj.RestartPinPad();
					Tags.TagItem tagItem = txnObj.TagsObj.GetTagItem(Tags.PrivateElement.T00A_RESULT_CODE);
					bool receivedInLastResponse = tagItem.ReceivedInLastResponse;
					if (receivedInLastResponse)
					{
						pINPadResultCode = (TxnObject.PINPadResultCode)Enum.Parse(typeof(TxnObject.PINPadResultCode), tagItem.TagValue);
					}
					else
					{
						pINPadResultCode = TxnObject.PINPadResultCode.RunningCommandFailed;
					}
				}
				else
				{
					pINPadResultCode = TxnObject.PINPadResultCode.PinPadObjectIsNull;
				}
				pINPadResultCode2 = pINPadResultCode;
			}
			catch (TxnException ex)
			{
				Globals.Instance.Log.Error(ex, "RestartPinPad");
				bool flag2 = ex.EnhancedMessage.Contains(TxnObject.PINPadResultCode.TransactionIsNull.ToDescription());
				if (flag2)
				{
					return TxnObject.PINPadResultCode.TransactionIsNull;
				}
				bool flag3 = ex.EnhancedMessage.Contains(TxnObject.PINPadResultCode.PinPadObjectIsNull.ToDescription());
				if (flag3)
				{
					return TxnObject.PINPadResultCode.PinPadObjectIsNull;
				}
				pINPadResultCode2 = TxnObject.PINPadResultCode.None;
			}
			catch (Exception ex2)
			{
				Globals.Instance.Log.Error(ex2, MethodBase.GetCurrentMethod().Name);
				pINPadResultCode2 = TxnObject.PINPadResultCode.None;
			}
			return pINPadResultCode2;
		}

		/// <summary>
		/// Open uses this as its link check, so a nonzero result there discards the new object.
		/// </summary>
		public TxnObject.PINPadResultCode CommunicationTest(CTETxnObject txnObj)
		{
			TxnObject.PINPadResultCode pINPadResultCode = TxnObject.PINPadResultCode.None;
			try
			{
				this.CheckForTxnObjects(txnObj, true);
				this.Events.StartEventLog("EventLog.txt", "Communication Test: ");
				bool flag = txnObj.PINPadObj != null;
				if (flag)
				{
					txnObj.PINPadObj.CommunicationTest();
					Tags.TagItem tagItem = txnObj.TagsObj.GetTagItem(Tags.PrivateElement.T00A_RESULT_CODE);
					bool receivedInLastResponse = tagItem.ReceivedInLastResponse;
					if (receivedInLastResponse)
					{
						pINPadResultCode = (TxnObject.PINPadResultCode)Enum.Parse(typeof(TxnObject.PINPadResultCode), tagItem.TagValue);
					}
					else
					{
						pINPadResultCode = TxnObject.PINPadResultCode.RunningCommandFailed;
					}
				}
				else
				{
					pINPadResultCode = TxnObject.PINPadResultCode.PinPadObjectIsNull;
				}
				return pINPadResultCode;
			}
			catch (TxnException ex)
			{
				Globals.Instance.Log.Error(ex, "CommunicationTest");
				bool flag2 = ex.EnhancedMessage.Contains(TxnObject.PINPadResultCode.TransactionIsNull.ToDescription());
				if (flag2)
				{
					return TxnObject.PINPadResultCode.TransactionIsNull;
				}
				bool flag3 = ex.EnhancedMessage.Contains(TxnObject.PINPadResultCode.PinPadObjectIsNull.ToDescription());
				if (flag3)
				{
					return TxnObject.PINPadResultCode.PinPadObjectIsNull;
				}
				return TxnObject.PINPadResultCode.None;
			}
			catch (Exception ex2)
			{
				Globals.Instance.Log.Error(ex2, MethodBase.GetCurrentMethod().Name);
				return TxnObject.PINPadResultCode.None;
			}
		}

		/// <summary>
		/// Sends a UI command with action "00" and the display language converted to a locale
		/// string the same way as FinishTransaction.
		/// </summary>
		public TxnObject.PINPadResultCode DisplayMessage(CTETxnObject txnObj)
		{
			TxnObject.PINPadResultCode pINPadResultCode2 = TxnObject.PINPadResultCode.None;
			TxnObject.PINPadResultCode result;
			try
			{
				this.CheckForTxnObjects(txnObj, true);
				this.Events.StartEventLog("EventLog.txt", "Display Message: ");
				bool flag = txnObj.PINPadObj != null;
				if (flag)
				{
					Globals.Instance.SystemLanguage = (TxnObject.Language)txnObj.TagsObj.GetIntValue(Tags.PrivateElement.T05B_DISPLAY_LANGUAGE);
					int intValue = (int)Globals.Instance.SystemLanguage;
					string value = "";
					int num3 = intValue;
					if (num3 != 2)
					{
						value = "en_US";
					}
					else
					{
						value = "iw_IL";
					}
					txnObj.TagsObj.SetStringValue(Tags.PrivateElement.T05B_DISPLAY_LANGUAGE, value);
					txnObj.TagsObj.SetStringValue(Tags.PrivateElement.T029_ACTION, "00");
					// Removed so that the manual input vector from an earlier input request is not
					// sent with a display action.
					txnObj.TagsObj.RemoveTag(Tags.PrivateElement.T02C_MANUAL_INPUT_TYPE_VECTOR);
					txnObj.PINPadObj.UiCommand();
					txnObj.TagsObj.SetIntValue(Tags.PrivateElement.T05B_DISPLAY_LANGUAGE, intValue);
					Tags.TagItem tagItem = txnObj.TagsObj.GetTagItem(Tags.PrivateElement.T00A_RESULT_CODE);
					bool receivedInLastResponse = tagItem.ReceivedInLastResponse;
					if (receivedInLastResponse)
					{
						pINPadResultCode2 = (TxnObject.PINPadResultCode)Enum.Parse(typeof(TxnObject.PINPadResultCode), tagItem.TagValue);
					}
					else
					{
						pINPadResultCode2 = TxnObject.PINPadResultCode.RunningCommandFailed;
					}
				}
				else
				{
					pINPadResultCode2 = TxnObject.PINPadResultCode.PinPadObjectIsNull;
				}
				result = pINPadResultCode2;
			}
			catch (TxnException ex)
			{
				Globals.Instance.Log.Error(ex, "DisplayMessage");
				bool flag2 = ex.EnhancedMessage.Contains(TxnObject.PINPadResultCode.TransactionIsNull.ToDescription());
				if (flag2)
				{
					return TxnObject.PINPadResultCode.TransactionIsNull;
				}
				bool flag3 = ex.EnhancedMessage.Contains(TxnObject.PINPadResultCode.PinPadObjectIsNull.ToDescription());
				if (flag3)
				{
					return TxnObject.PINPadResultCode.PinPadObjectIsNull;
				}
				result = TxnObject.PINPadResultCode.None;
			}
			catch (Exception ex2)
			{
				Globals.Instance.Log.Error(ex2, MethodBase.GetCurrentMethod().Name);
				result = TxnObject.PINPadResultCode.None;
			}
			return result;
		}

		/// <summary>
		/// Sends the same UI command as DisplayMessage but with action "01", so the pad asks for
		/// input.
		/// </summary>
		public TxnObject.PINPadResultCode InputData(CTETxnObject txnObj)
		{
			TxnObject.PINPadResultCode result;
			try
			{
				TxnObject.PINPadResultCode pINPadResultCode = TxnObject.PINPadResultCode.None;
				this.CheckForTxnObjects(txnObj, true);
				this.Events.StartEventLog("EventLog.txt", "Display Message: ");
				bool flag = txnObj.PINPadObj != null;
				if (flag)
				{
					Globals.Instance.SystemLanguage = (TxnObject.Language)txnObj.TagsObj.GetIntValue(Tags.PrivateElement.T05B_DISPLAY_LANGUAGE);
					int intValue = (int)Globals.Instance.SystemLanguage;
					string value = "";
					int num3 = intValue;
					if (num3 != 2)
					{
						value = "en_US";
					}
					else
					{
						value = "iw_IL";
					}
					txnObj.TagsObj.SetStringValue(Tags.PrivateElement.T05B_DISPLAY_LANGUAGE, value);
					txnObj.TagsObj.SetStringValue(Tags.PrivateElement.T029_ACTION, "01");
					// Removes any message code left from an earlier display action so that it is
					// not sent with the input request.
					txnObj.TagsObj.RemoveTag(Tags.PrivateElement.T021_MESSAGE_CODE);
					txnObj.PINPadObj.UiCommand();
					txnObj.TagsObj.SetIntValue(Tags.PrivateElement.T05B_DISPLAY_LANGUAGE, intValue);
					Tags.TagItem tagItem = txnObj.TagsObj.GetTagItem(Tags.PrivateElement.T00A_RESULT_CODE);
					bool receivedInLastResponse = tagItem.ReceivedInLastResponse;
					if (receivedInLastResponse)
					{
						pINPadResultCode = (TxnObject.PINPadResultCode)Enum.Parse(typeof(TxnObject.PINPadResultCode), tagItem.TagValue);
					}
					else
					{
						pINPadResultCode = TxnObject.PINPadResultCode.RunningCommandFailed;
					}
				}
				else
				{
					pINPadResultCode = TxnObject.PINPadResultCode.PinPadObjectIsNull;
				}
				result = pINPadResultCode;
			}
			catch (TxnException ex)
			{
				Globals.Instance.Log.Error(ex, "InputData");
				bool flag2 = ex.EnhancedMessage.Contains(TxnObject.PINPadResultCode.TransactionIsNull.ToDescription());
				if (flag2)
				{
					return TxnObject.PINPadResultCode.TransactionIsNull;
				}
				bool flag3 = ex.EnhancedMessage.Contains(TxnObject.PINPadResultCode.PinPadObjectIsNull.ToDescription());
				if (flag3)
				{
					return TxnObject.PINPadResultCode.PinPadObjectIsNull;
				}
				result = TxnObject.PINPadResultCode.None;
			}
			catch (Exception ex2)
			{
				Globals.Instance.Log.Error(ex2, MethodBase.GetCurrentMethod().Name);
				result = TxnObject.PINPadResultCode.None;
			}
			return result;
		}
	}
}
