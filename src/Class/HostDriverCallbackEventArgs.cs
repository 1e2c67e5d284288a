using System;

namespace EvviZo.Class
{
  /// <summary>
  /// Arguments that are passed back from a host driver to txn class
  /// </summary>
  public class HostDriverCallbackEventArgs : EventArgs
  {
    /// <summary>
    /// Callback type sent to txn engine from host driver
    /// </summary>
    public enum CallbackType
    {
      /// <summary>
      /// Each value names the case the host driver reports. The handler answers through AllowTxn.
      /// </summary>
      DuplicateTxn, // Duplicate approval detected, current/parent txn is allowed/cancelled
      PartialAuth, // Approved amount is different than requested
      CvvError, // CVV error, current/parent txn is allowed/cancelled
      AvsError // AVS error, current/parent txn is allowed/cancelled
    }

    /// <summary>
    /// Current callback type passed from host driver
    /// </summary>
    public CallbackType Callback { get; private set; }
    
    /// <summary>
    /// PAN of current txn
    /// </summary>
    public string MaskedPan { get; private set; }

    /// <summary>
    /// Card ID of current txn
    /// </summary>
    public TxnObject.CardBrand CardBrand { get; private set; }

    /// <summary>
    /// AuthAmount of current txn
    /// </summary>
    public int AuthAmount { get; private set; }

    /// <summary>
    /// Host driver callback sets TRUE or FALSE by user to allow current/parent txn
    /// </summary>
    public bool AllowTxn { get; set; }

    /// <summary>
    /// Default constructor
    /// </summary>
    public HostDriverCallbackEventArgs()
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="callbackType">Callback type</param>
    /// <param name="maskedPan">Current txn masked PAN</param>
    /// <param name="cardBrand">Current txn card ID</param>
    /// <param name="authAmount">Current txn requested amount</param>
    public HostDriverCallbackEventArgs(CallbackType callbackType, string maskedPan, TxnObject.CardBrand cardBrand, int authAmount)
    {
      Callback = callbackType;
      MaskedPan = maskedPan;
      CardBrand = cardBrand;
      AuthAmount = authAmount;
      // Defaults to disallow, so a handler that does nothing rejects the transaction.
      AllowTxn = false;
    }
  }
}
