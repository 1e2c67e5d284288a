using EvviZo.Class;

namespace EvviZo.Class
{
  /// <summary>
  /// Merchant identity and locale. The defaults give an Israeli merchant using Hebrew and ILS.
  /// </summary>
  public class Merchant
  {
    // Friendly pleasant name to be displayed
    public string Name { get; set; }

    // Language to print on receipt (Hebrew, English, Mixed)
    public TxnObject.Language Language { get; set; }

    public TxnObject.CountryCode CountryCode { get; set; }

    public TxnObject.CurrencyCode CurrencyCode { get; set; }

    public Merchant()
    {
      Name = "CTE Default Merchant";
      Language = TxnObject.Language.Hebrew;
      CountryCode = TxnObject.CountryCode.Israel376;
      CurrencyCode = TxnObject.CurrencyCode.ILS;
    }

    /// <summary>
    /// Mandatory function that outputs the class object as a text string
    /// </summary>
    /// <returns>output string</returns>
    public override string ToString()
    {
      return "TxnObject Merchant Settings";
    }

    public void SetDefaultValues()
    {
      Name = "CTE Default Merchant";
      Language = TxnObject.Language.Hebrew;
      CountryCode = TxnObject.CountryCode.Israel376;
      CurrencyCode = TxnObject.CurrencyCode.ILS;
    }

    /// <summary>
    /// Validates values for Merchant class
    /// </summary>
    /// <exception cref="TxnException">If validation problems, valid properties cannot be determined/adjusted</exception>
    public void Validate()
    {
      // Only the name is checked. The enum values are assumed to be valid.
      if (string.IsNullOrEmpty(Name))
        throw new TxnException("MerchantName is empty");
    }
  }
}
