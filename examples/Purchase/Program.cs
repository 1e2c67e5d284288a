// A purchase as a POS program runs it: open the pad, read the card, run EMV, finish, close.
// Usage: dotnet run --project examples/Purchase -- [amount in minor units] [working folder]
using System;
using System.IO;
using System.Text;
using EvviZo.Class;

class Program
{
    static int Main(string[] args)
    {
        // Amount is in minor units and is 1250 when no argument is given; int.Parse throws
        // FormatException on text that is not a number, which ends the program with that
        // exception.
        int amount = args.Length > 0 ? int.Parse(args[0]) : 1250;
        // The working folder defaults to cte-purchase under the temp path; CreateDirectory does
        // nothing when the folder already exists.
        string folder = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "cte-purchase");
        Directory.CreateDirectory(folder);

        var config = new CTEConfig();
        config.PINPad = new PINPad();
        config.PINPad.SetDefaultValues();
        config.PINPad.SerialCommPort = "COM1";
        // The tests show Open returning null when SerialDataSentAction is not set, so this handler
        // is needed even by a program that prints nothing. Sent data arrives as text and received
        // data as bytes, which are decoded here with Encoding.Default.
        config.SerialDataSentAction = (sender, e) => Console.WriteLine("  >> " + e.Data);
        config.SerialDataReceivedAction = (sender, e) => Console.WriteLine("  << " + Encoding.Default.GetString(e.Data));

        var cte = new CTE(folder);
        cte.Events.EnableLogging = true;
        cte.Debug.EnableLogging = true;
        // A null result ends the program with exit code 1 before any tag is set.
        CTETxnObject txn = cte.Open(config);
        Console.WriteLine("Open: " + (txn == null ? "failed" : "Success"));
        if (txn == null)
            return 1;

        txn.TagsObj.SetIntValue(Tags.EmvElement.t9F02_PRIMARY_AMOUNT, amount);
        txn.TagsObj.SetIntValue(Tags.EmvElement.t5F2A_CURRENCY_CODE, (int)TxnObject.CurrencyCode.ILS);
        txn.TagsObj.SetStringValue(Tags.EmvElement.t9C_EMV_TXN_TYPE, "00");
        txn.TagsObj.SetIntValue(Tags.EmvElement.t9F03_SECONDARY_AMOUNT, 0);
        txn.TagsObj.SetIntValue(Tags.PrivateElement.T005_TIMEOUT, 30);
        txn.TagsObj.SetIntValue(Tags.PrivateElement.T007_ALLOWED_INPUT_TYPE, 7);
        txn.TagsObj.SetIntValue(Tags.PrivateElement.T021_MESSAGE_CODE, (int)TxnObject.PINPadMessage.TnxApprovedRemoveCard);

        // && stops at the first step whose result is not Success, so a failed card read skips
        // ProcessEMV.
        bool ok = Run("StartTransaction", cte.StartTransaction, txn)
            && Run("GetCardEntry", cte.GetCardEntry, txn)
            && Run("ProcessEMV", cte.ProcessEMV, txn);
        if (ok)
        {
            // The host approved the transaction.
            txn.TagsObj.SetStringValue(Tags.EmvElement.t8A_AUTH_RESPONSE_CODE, "00");
            ok = Run("FinishEMV", cte.FinishEMV, txn) && Run("FinishTransaction", cte.FinishTransaction, txn);
        }
        // Close runs whether the steps succeeded or not, and the exit code is 0 only when every
        // step that ran returned Success.
        cte.Close(txn);
        Console.WriteLine("Close: Success");
        return ok ? 0 : 1;
    }

    /// <summary>
    /// Runs one step, then prints its result code and the tags the pad returned.
    /// </summary>
    static bool Run(string name, Func<CTETxnObject, TxnObject.PINPadResultCode> step, CTETxnObject txn)
    {
        TxnObject.PINPadResultCode result = step(txn);
        Console.WriteLine(name + ": " + result.ToDescription());
        // Only tags flagged ReceivedInLastResponse are printed, so each step shows just what its
        // own reply carried.
        Console.Write(Tags.ListToString(txn.TagsObj.ToList.FindAll(t => t.ReceivedInLastResponse)));
        // Any result but Success, including a timeout, stops the chain in Main.
        return result == TxnObject.PINPadResultCode.Success;
    }
}
