/*
 * Holds EMV terminal settings that XmlSerializer reads and writes. The constructor gives every
 * string an empty value and the AID list an empty list, so the string checks in Validate meet no
 * nulls. SetDefaultValues fills in sample values and appends one default AID, adding another each
 * time it is called. Validate checks and upper-cases the hex fields, and IsCardBrandSupported maps
 * a card brand to fixed AIDs looked up through RetrieveAid.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace EvviZo.Class
{
  public class EMV
  {
    /// <summary>
    /// Not set by the constructor, so it starts false, and Validate then checks nothing.
    /// </summary>
    public bool EnableEMV { get; set; }

    public bool EnableBrandNotPresentFallback { get; set; }

    public string TerminalCapabilities { get; set; }

    public string AddTerminalCapabilities { get; set; }
    
    public string TerminalType { get; set; }

    public bool EnableVisaDebitOptOut { get; set; }

    public string StandinTvrMask { get; set; }

    public string StandinTsiMask { get; set; }

    [XmlElement("CAPKFileName")]
    public string CaKeyFileName { get; set; }

    /// <summary>
    /// With no wrapper element, each AID is written as its own AID element directly inside EMV.
    /// </summary>
    [XmlElement("AID")]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public List<AID> SupportedAIDs { get; set; }


    public EMV()
    {
      EnableBrandNotPresentFallback = true;
      TerminalCapabilities = "";
      AddTerminalCapabilities = "";
      TerminalType = "";
      StandinTvrMask = "";
      StandinTsiMask = "";
      CaKeyFileName = "";
      SupportedAIDs = new List<AID>();
    }

    public void SetDefaultValues()
    {
      EnableEMV = true;
      TerminalCapabilities = "E0B8C8";
      AddTerminalCapabilities = "6000F0F001";
      TerminalType = "22";
      StandinTvrMask = "FF7FFF270F";
      StandinTsiMask = "E800";
      CaKeyFileName = "";
      AID newAid = new AID();
      newAid.SetDefaultValues();
      SupportedAIDs.Add(newAid);
    }

    /// <summary>
    /// Only inputs longer than 10 characters are searched. Each configured ID is compared with the
    /// start of the input of the same length, and the first hit is returned. For example, a
    /// configured A0000000031010 matches the input A000000003101001. An ID longer than the input
    /// never matches.
    /// </summary>
    public AID RetrieveAid(string aid)
    {
      if (aid != null)
      {
        if (aid.Length > 10)
        {
          return SupportedAIDs.Find(x => x.ID == aid.Substring(0, Math.Min(aid.Length, x.ID.Length)));
        }
      }
      return null;
    }

    public void Validate()
    {
      Regex pattern = new Regex("^[A-F0-9]+$");

      if (EnableEMV)
      {
        TerminalCapabilities = TerminalCapabilities.ToUpper(CultureInfo.InvariantCulture);
        if (TerminalCapabilities.Length != 6)
          throw new TxnException("EMV TerminalCapabilities field is incorrect length");
        if (!pattern.IsMatch(this.TerminalCapabilities))
          throw new TxnException("EMV TerminalCapabilities field has invalid character(s)");

        AddTerminalCapabilities = AddTerminalCapabilities.ToUpper(CultureInfo.InvariantCulture);
        if (AddTerminalCapabilities.Length != 10)
          throw new TxnException("EMV AdditionalTerminalCapabilities field is incorrect length");
        if (!pattern.IsMatch(this.AddTerminalCapabilities))
          throw new TxnException("EMV AdditionalTerminalCapabilities field has invalid character(s)");

        if (StandinTvrMask.Length > 0)
        {
          StandinTvrMask = StandinTvrMask.ToUpper(CultureInfo.InvariantCulture);
          if (StandinTvrMask.Length != 10)
            throw new TxnException("StandinTVRMask field is incorrect length");
          if (!pattern.IsMatch(this.StandinTvrMask))
            throw new TxnException("StandinTVRMask field has invalid character(s) for" );
        }

        if (StandinTsiMask.Length > 0)
        {
          StandinTsiMask = StandinTsiMask.ToUpper(CultureInfo.InvariantCulture);
          if (StandinTsiMask.Length != 4)
            throw new TxnException("StandinTSIMask is incorrect length for " + this.ToString());
          if (!pattern.IsMatch(this.StandinTsiMask))
            throw new TxnException("StandinTSIMask has invalid character(s) for " + this.ToString());
        }

        if (SupportedAIDs.Count == 0)
          throw new TxnException("No EMV AIDs are defined");
        foreach (AID aid in SupportedAIDs)
          aid.Validate();
      }
    }

    public bool IsCardBrandSupported(TxnObject.CardBrand cardBrand)
    {
      switch (cardBrand)
      {
        case TxnObject.CardBrand.Visa:
        case TxnObject.CardBrand.VisaDebit:
          return (RetrieveAid("A0000000031010") != null);

        case TxnObject.CardBrand.MasterCard:
          return (RetrieveAid("A0000000041010") != null);

        case TxnObject.CardBrand.MasterCardMaestro:
          return (RetrieveAid("A0000000043060") != null);

        case TxnObject.CardBrand.Amex:
          return (RetrieveAid("A00000002501") != null);

        case TxnObject.CardBrand.Discover:
        case TxnObject.CardBrand.DinersClub:
          return (RetrieveAid("A0000001523010") != null);

        case TxnObject.CardBrand.JCB:
          return (RetrieveAid("A0000000651010") != null);

        case TxnObject.CardBrand.Interac:
          return (RetrieveAid("A0000002771010") != null);

        case TxnObject.CardBrand.GenericDebit:
          // Generic debit counts as supported when either of two AIDs is configured.
          return (RetrieveAid("A0000000980840") != null || RetrieveAid("A0000000042203") != null);

        default:
          return false;
      }
    }
  }
}
