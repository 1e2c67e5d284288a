/*
 * Holds host connection settings. The constructor empties the strings, SetDefaultValues fills in
 * sample values, and Validate checks fields only when HostType is not None.
 */
using System;

namespace EvviZo.Class
{
  public class Host
  {
    public HostObjectList.HostType HostType { get; set; }

    public string TerminalID { get; set; }

    public string MerchantID { get; set; }

    public int HostTimeout { get; set; }

    public bool HostSimulate { get; set; }

    public int MSRFloorLimit { get; set; }

    public int MSRContanctlessFloorLimit { get; set; }

    public string HostIPAddress { get; set; }

    public int HostIPPort { get; set; }

    public bool EnableSSL { get; set; }

    public String HostSSLServer { get; set; }

    /// <summary>
    /// HostTimeout keeps its default of 0, which Validate rejects for any host type other than None
    /// until it is set.
    /// </summary>
    public Host()
    {
      // HostTimeout is not initialized here.
      TerminalID = "";
      MerchantID = "";
      HostIPAddress = "";
      HostIPPort = 0;
      HostSSLServer = "";
    }

    public override string ToString()
    {
      return "CTE Host Properties";
    }

    public void SetDefaultValues()
    {
      HostType = HostObjectList.HostType.None;
      TerminalID = "AA000001";
      MerchantID = "BB000001";
      HostTimeout = 20;
      MSRFloorLimit = 500;
      HostIPAddress = "192.168.1.1";
      HostIPPort = 443;
      EnableSSL = false;
      HostSSLServer = "192.168.1.1";
      HostSimulate = false;
    }

    /// <summary>
    /// Port and floor limits are not checked, and HostSSLServer must be non-empty only when
    /// EnableSSL is set.
    /// </summary>
    public void Validate()
    {
      if (HostType != HostObjectList.HostType.None)
       {
         if (HostTimeout <= 0)
           throw new TxnException("Host Timeout value must be > 0");
         if (HostIPAddress.Length == 0)
           throw new TxnException("Host HostIPAddress field is empty");
         if (EnableSSL)
         {
           if (HostSSLServer.Length == 0)
             throw new TxnException("Host HostSSLServer field is empty");
         }
      }
    }
  }
}
