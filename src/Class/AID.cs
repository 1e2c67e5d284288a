/*
 * Holds the terminal's settings for one card application and the contactless entries it supports,
 * serialized with XmlSerializer attributes. SetDefaultValues fills in one fixed profile. Validate
 * upper-cases the hex fields in place and throws TxnException at the first bad field. RetrieveAid
 * matches a card's application identifier against SupportedAIDs by prefix. The constructor creates
 * the TAC holder, so the other methods can assign its codes without a null check on TACode.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Text.RegularExpressions;
using EvviZo.Class;

namespace EvviZo.Class
{
  public class AID
  {
    public Int32 Sequence { get; set; }
    public String ID { get; set; }
    public String Name { get; set; }
    public TxnObject.TxnClass CardType { get; set; }
    public TAC TACode { get; set; }
    public String AppVersion { get; set; }
    public String TDOLDefault { get; set; }
    public String DDOLDefault { get; set; }
    public Boolean EnablePartialSelection { get; set; }
    public Int32 FloorLimit { get; set; }
    public Int32 MaxTargetPercentage { get; set; }
    public Int32 TargetPercentage { get; set; }
    public Int32 Threshold { get; set; }
    public String DefaultLabel { get; set; }
    public Boolean EnableFallback { get; set; }
    public Boolean EnablePANExpiryValidation { get; set; }
    public String StandInTACMask { get; set; }
    public String StandInFloorLimit { get; set; }
    public Boolean StandInTSIMask { get; set; }

    /// <summary>
    /// ExpandableObjectConverter lets a property grid expand each entry. XmlElement("AID") writes
    /// every list item as its own AID element directly under the parent, with no wrapping list
    /// element.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter)), XmlElement("AID")]
    public List<Contactless> SupportedAIDs { get; set; }

    public Contactless RetrieveAid(String aid)
    {
      // Input of 10 characters or fewer returns null without searching. Otherwise each entry's ID
      // is compared with the input's prefix of the same length, so input A000000003101001 matches
      // entry A0000000031010 on its first 14 characters. An entry ID longer than the input never
      // matches, because the whole input is compared with it. List.Find returns the first match in
      // list order, or null.
      return aid == null || aid.Length <= 10 ? null : SupportedAIDs.Find(x => x.ID == aid.Substring(0, Math.Min(aid.Length, x.ID.Length)));
    }


    public AID()
    {
      TACode = new TAC();
      DefaultLabel = "Jordan";
      StandInTACMask = "Casey";
      StandInFloorLimit = "1000";
    }

    internal void SetDefaultValues()
    {
      this.ID = "A0000000031010";
      this.Name = "Visa Credit";
      this.CardType = EvviZo.Class.TxnObject.TxnClass.Credit;
      this.EnablePartialSelection = true;
      this.EnableFallback = true;
      this.AppVersion = "008C";
      this.MaxTargetPercentage = 0;
      this.TargetPercentage = 0;
      this.Threshold = 0;
      this.FloorLimit = 500;

      this.TACode.TACDefault = "D84000A800";
      this.TACode.TACDenial = "0010000000";
      this.TACode.TACOnline = "D84004F800";
      this.TDOLDefault = "9F020695055F2A029A039C019F3704";
      this.DDOLDefault = "9F3704";
    }


    /// <summary>
    /// Checks fields in a fixed order and stops at the first failure, so fields after the failing
    /// one are not upper-cased. A null string field throws NullReferenceException from ToUpper
    /// rather than TxnException.
    /// </summary>
    internal void Validate()
    {
      // The pattern accepts only upper-case hex and rejects an empty string, which is why each
      // field is upper-cased first. The separate empty check for ID gives a clearer message.
      Regex rxHEX = new Regex(@"^[A-F0-9]+$");

      // Invariant culture avoids culture-specific case mapping, so lower-case input such as a0 is
      // stored back as A0 and passes.
      this.ID = this.ID.ToUpper(CultureInfo.InvariantCulture);

      if (this.ID.Length == 0)
      {
        throw new TxnException("AID is empty for " + this.ToString());
      }

      if (!rxHEX.IsMatch(this.ID))
      {
        throw new TxnException("AID has invalid character(s) for " + this.ToString());
      }

      this.AppVersion = this.AppVersion.ToUpper(CultureInfo.InvariantCulture);

      // With two hex characters per byte, 4 characters is two bytes; each TAC code below needs 10
      // characters, five bytes.
      if (this.AppVersion.Length != 4)
      {
        throw new TxnException("AppVersion is incorrect length for " + this.ToString());
      }

      if (!rxHEX.IsMatch(this.AppVersion))
      {
        throw new TxnException("AppVersion has invalid character(s) for " + this.ToString());
      }

      this.TACode.TACDefault = this.TACode.TACDefault.ToUpper(CultureInfo.InvariantCulture);

      if (this.TACode.TACDefault.Length != 10)
      {
        throw new TxnException("TACDefault is incorrect length for " + this.ToString());
      }

      if (!rxHEX.IsMatch(this.TACode.TACDefault))
      {
        throw new TxnException("TACDefault has invalid character(s) for " + this.ToString());
      }

      this.TACode.TACDenial = this.TACode.TACDenial.ToUpper(CultureInfo.InvariantCulture);

      if (this.TACode.TACDenial.Length != 10)
      {
        throw new TxnException("TACDenial is incorrect length for " + this.ToString());
      }

      if (!rxHEX.IsMatch(this.TACode.TACDenial))
      {
        throw new TxnException("TACDenial has invalid character(s) for " + this.ToString());
      }

      this.TACode.TACOnline = this.TACode.TACOnline.ToUpper(CultureInfo.InvariantCulture);

      if (this.TACode.TACOnline.Length != 10)
      {
        throw new TxnException("TACOnline is incorrect length for " + this.ToString());
      }

      if (!rxHEX.IsMatch(this.TACode.TACOnline))
      {
        throw new TxnException("TACOnline has invalid character(s) for " + this.ToString());
      }

      // An empty data object list is allowed and skips the check. A non-empty one is checked only
      // for hex characters, not for length or an even character count.
      if (this.TDOLDefault.Length > 0)
      {
        this.TDOLDefault = this.TDOLDefault.ToUpper(CultureInfo.InvariantCulture);
        
        if (!rxHEX.IsMatch(this.TDOLDefault))
        {
          throw new TxnException("DefaultTDOL has invalid character(s) for " + this.ToString());
        }
      }

      if (this.DDOLDefault.Length > 0)
      {
        this.DDOLDefault = this.DDOLDefault.ToUpper(CultureInfo.InvariantCulture);
        
        if (!rxHEX.IsMatch(this.DDOLDefault))
        {
          throw new TxnException("DefaultDDOL has invalid character(s) for " + this.ToString());
        }
      }
    }
  }
}
