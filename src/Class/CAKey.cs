/*
 * Holds one key record as strings and checks their format. Validate upper-cases each checked field
 * in place and throws TxnException at the first problem, naming the key through ToString.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace EvviZo.Class
{
  public class CAKey
  {
    public String ID { get; set; }
    public String RID { get; set; }
    public String CAPKI { get; set; }
    public String Exponent { get; set; }
    public String Modulus { get; set; }
    public String ExpiryDate { get; set; }
    public String Hash { get; set; }

    /// <summary>
    /// Identifies the key by RID and CAPKI in every validation message.
    /// </summary>
    public override string ToString()
    {
      return String.Format("{0}-{1} CA Key", RID, CAPKI);
    }

    /// <summary>
    /// ID and CAPKI are never checked. Fields are checked in the order RID, Modulus, Exponent,
    /// Hash, ExpiryDate, and a null field throws NullReferenceException from ToUpper.
    /// </summary>
    public void Validate()
    {
      Regex rxHEX = new Regex(@"^[A-F0-9]+$");
      Regex rxNumeric = new Regex(@"^[0-9]+$");

      RID = RID.ToUpper(CultureInfo.InvariantCulture);

      // RID must be exactly 10 hex characters, which is five bytes.
      if (RID.Length != 10)
      {
        throw new TxnException("RID is incorrect length for " + this.ToString());
      }

      if (!rxHEX.IsMatch(RID))
      {
        throw new TxnException("RID has invalid character(s) for " + this.ToString());
      }

      Modulus = Modulus.ToUpper(CultureInfo.InvariantCulture);

      // Modulus, Exponent and Hash only need to be non-empty hex. No length or even-count rule
      // applies to them.
      if (Modulus.Length == 0)
      {
        throw new TxnException("Modulus is empty for " + this.ToString());
      }

      if (!rxHEX.IsMatch(Modulus))
      {
        throw new TxnException("Modulus has invalid character(s) for " + this.ToString());
      }

      Exponent = Exponent.ToUpper(CultureInfo.InvariantCulture);

      if (Exponent.Length == 0)
      {
        throw new TxnException("Exponent is empty for " + this.ToString());
      }

      if (!rxHEX.IsMatch(Exponent))
      {
        throw new TxnException("Exponent has invalid character(s) for " + this.ToString());
      }

      Hash = Hash.ToUpper(CultureInfo.InvariantCulture);

      if (Hash.Length == 0)
      {
        throw new TxnException("Hash is empty for " + this.ToString());
      }

      if (!rxHEX.IsMatch(Hash))
      {
        throw new TxnException("Hash has invalid character(s) for " + this.ToString());
      }

      ExpiryDate = ExpiryDate.ToUpper(CultureInfo.InvariantCulture);

      // ExpiryDate needs exactly eight digits but is not parsed as a date, so 99999999 passes.
      // Upper-casing leaves digits unchanged.
      if (ExpiryDate.Length != 8)
      {
        throw new TxnException("ExpiryDate is incorrect length for " + this.ToString());
      }

      if (!rxNumeric.IsMatch(ExpiryDate))
      {
        throw new TxnException("ExpiryDate has invalid character(s) for " + this.ToString());
      }
    }
  }
}
