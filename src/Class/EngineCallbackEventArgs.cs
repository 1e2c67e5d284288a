using System;
using EvviZo.Class; // Tags class

namespace EvviZo.Class
{
  /// <summary>
  /// EventArgs passed to Engine callback event (to IPC server, CA/TxnDialog)
  /// </summary>
  public class EngineCallbackEventArgs : EventArgs
  {
    /// <summary>
    /// TagRequired only if IsPrivateElement is false
    /// </summary>
    public Tags.EmvElement TagRequired { get; private set; }

    /// <summary>
    /// PrivateTagRequired only if IsPrivateElement is true
    /// </summary>
    public Tags.PrivateElement PrivateTag { get; private set; }

    /// <summary>
    /// Which sequence of the arguments is valid: TagRequired or PrivateTagRequired
    /// </summary>    
    public bool IsPrivateElement { get; private set; }

    /// <summary>
    /// Response data from callback/user.  
    /// TLVs are encoded: 8 byte hex characters (4 byte tag, 4 byte length) followed by data
    /// </summary>
    public string TagData { get; set; }

    /// <summary>
    /// The minimum number of characters valid for response
    /// </summary>
    public int MinDigits { get; set; }

    /// <summary>
    /// The maximum number of characters valid for response
    /// </summary>
    public int MaxDigits { get; set; }

    /// <summary>
    /// The regular expression validation of the response for tag
    /// </summary>
    public string RegexValidate { get; set; }

    /// <summary>
    /// Can response data have zero length
    /// </summary>
    public bool AllowEmptyEntry { get; set; }

    /// <summary>
    /// Cancel transaction
    /// </summary>
    public bool Cancel { get; set; }

    /// <summary>
    /// Callback event args to send to IPC server
    /// </summary>
    public EngineCallbackEventArgs()
    {
    }

    /// <summary>
    /// Callback event args to send to IPC server for Terminal/Card Data (not Private tag)
    /// </summary>
    /// <param name="tagRequired">Tag identifier that requires data</param>
    /// <param name="minDigits">The minimum number of characters required by specification</param>
    /// <param name="maxDigits">The maximum number of characters required by specification</param>
    /// <param name="regexValidate">The regular expression validation of the response for the tag</param>
    /// <param name="allowEmptyEntry">Allow zero length data field</param>
    public EngineCallbackEventArgs(Tags.EmvElement tagRequired, int minDigits, int maxDigits, string regexValidate, bool allowEmptyEntry)
    {
      // Only TagRequired is set. PrivateTag keeps its default value, so callers must check
      // IsPrivateElement before reading either one.
      TagRequired = tagRequired;
      IsPrivateElement = false;
      MinDigits = minDigits;
      MaxDigits = maxDigits;
      RegexValidate = regexValidate;
      AllowEmptyEntry = allowEmptyEntry;
      Cancel = false;
    }

    /// <summary>
    /// Callback event args to send to IPC server for Private Tag Data
    /// </summary>
    /// <param name="tagRequired">Private tag identifier that requires data</param>
    /// <param name="minDigits">The minimum number of characters required by specification</param>
    /// <param name="maxDigits">The maximum number of characters required by specification</param>
    /// <param name="regexValidate">The regular expression validation of the response for the tag</param>
    /// <param name="allowEmptyEntry">Allow zero length data field</param>
    public EngineCallbackEventArgs(Tags.PrivateElement tagRequired, int minDigits, int maxDigits, string regexValidate, bool allowEmptyEntry)
    {
      // Here TagRequired keeps its default value and only PrivateTag carries meaning.
      PrivateTag = tagRequired;
      IsPrivateElement = true;
      MinDigits = minDigits;
      MaxDigits = maxDigits;
      RegexValidate = regexValidate;
      AllowEmptyEntry = allowEmptyEntry;
      Cancel = false;
    }
  }
}
