using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace EvviZo.Class
{
  public class LanguageUtils
  {
    /// <summary>
    /// Used only for decoding. Decoding always uses Windows-1255, while encoding below can fall
    /// back to ASCII.
    /// </summary>
    static Encoding alternateEncoding = Encoding.GetEncoding("Windows-1255");

    public static CultureInfo GetCurrencyCultureInfo(TxnObject.CurrencyCode currencyCode)
    {
      switch (currencyCode)
      {
        case TxnObject.CurrencyCode.CAD:
          return new CultureInfo("en-CA");

        case TxnObject.CurrencyCode.ILS:
          return new CultureInfo("he-IL");

        case TxnObject.CurrencyCode.MXN:
          return new CultureInfo("es-MX");

        case TxnObject.CurrencyCode.GBP:
          return new CultureInfo("en-GB");

        case TxnObject.CurrencyCode.USD:
          return new CultureInfo("en-US");

        case TxnObject.CurrencyCode.EUR:
          // EUR maps to the French culture, so euro amounts use French formatting.
          return new CultureInfo("fr-FR");

        case TxnObject.CurrencyCode.BRL:
          return new CultureInfo("pt-BR");

        default:
          throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.UNSUPPORTED_CURRENCY_CODE) + ": " + currencyCode);
      }
    }

    public static RegionInfo GetRegionInfo(TxnObject.CurrencyCode currencyCode)
    {
      switch (currencyCode)
      {
        case TxnObject.CurrencyCode.CAD: return new RegionInfo("en-CA");
        case TxnObject.CurrencyCode.ILS: return new RegionInfo("he-IL");
        case TxnObject.CurrencyCode.MXN: return new RegionInfo("es-MX");
        case TxnObject.CurrencyCode.GBP: return new RegionInfo("en-GB");
        case TxnObject.CurrencyCode.USD: return new RegionInfo("en-US");
        case TxnObject.CurrencyCode.EUR: return new RegionInfo("fr-FR");
        case TxnObject.CurrencyCode.BRL: return new RegionInfo("pt-BR");
        default: throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.UNSUPPORTED_CURRENCY_CODE) + ": " + currencyCode);
      }
    }

    /// <summary>
    /// Returns the ISO currency code of the region, for example "ILS" for he-IL.
    /// </summary>
    public static string GetCurrencyString(TxnObject.CurrencyCode currencyCode)
    {
      RegionInfo region = GetRegionInfo(currencyCode);
      return region.ISOCurrencySymbol;
    }

    /// <summary>
    /// Translate a Unicode string to an 8-bit Windows-1255 byte string (if it contains Hebrew characters),
    /// otherwise it converts to an ASCII byte array
    /// </summary>
    /// <param name="text">Hebrew or English text</param>
    /// <returns>8-bit byte array of text</returns>
    public static byte[] GetEncodedLanguageByteArray(string text)
    {
      byte[] bytes;
      // Any Hebrew letter or the shekel sign (U+20AA) selects Windows-1255 for the whole string.
      // Otherwise ASCII is used, and non-ASCII characters become '?'. A null text makes
      // Regex.IsMatch throw.
      if (Regex.IsMatch(text, @"[\p{IsHebrew}\u20AA]"))
      {
        Encoding encoding = Encoding.GetEncoding("Windows-1255");
        bytes = encoding.GetBytes(text);
      }
      else
      {
        ASCIIEncoding encoding = new ASCIIEncoding();
        bytes = encoding.GetBytes(text);
      }
      return bytes;
    }

    /// <summary>
    /// Translate a 8-bit Windows-1255 (Hebrew) byte string to a Unicode string.  English text is unchanged.
    /// </summary>
    /// <param name="text">Hebrew or English text in 8-bit windows-1255</param>
    /// <returns>decoded byte array of text</returns>
    public static string GetEncodedLanguageString(byte[] text, int index, int length)
    {
      return alternateEncoding.GetString(text, index, length);
    }
  }
}
