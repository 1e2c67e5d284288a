#region Using
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
#endregion

namespace EvviZo.Class
{
    /// <summary>
    /// Holds the tag list of one transaction. It gives typed get and set access by EMV tag or by
    /// private element, converts to and from XML and TLV text, and raises UpdatedTagsEvent when a
    /// setter or remover changes the list.
    /// </summary>
    public class Tags
    {
        /// <summary>
        /// Returned by GetIntValue when the tag is absent. Because it is -1, a stored value of "-1"
        /// cannot be told apart from a missing tag.
        /// </summary>
        public const int NotSet = -1;

        /// <summary>
        /// One tag with its value held as text. Exactly one of TagID or PrivateElement is
        /// meaningful, and IsPrivateElement says which one. The value is stored as given. For the
        /// bit-flag tags it is expected to be a hex string, for example "8000048000" for a
        /// five-byte TVR.
        /// </summary>
        public class TagItem
        {
            [XmlIgnore]
            public EmvElement TagID { get; set; }
            [XmlIgnore]
            public PrivateElement PrivateElement { get; set; }
            /// <summary>
            /// The identifier XML serialization writes for an EMV element; it maps to TagID. A
            /// private element writes PrivateID in its place.
            /// </summary>
            [XmlAttribute("ID")]
            public int ID
            {
                get { return (int)TagID; }
                set { TagID = (EmvElement)value; }
            }
            public bool ShouldSerializeID() { return !IsPrivateElement; }
            /// <summary>
            /// The identifier XML serialization writes for a private element. Reading it marks the
            /// item as a private element, so it stays one after an XML round trip.
            /// </summary>
            [XmlAttribute("PrivateID")]
            public int PrivateID
            {
                get { return (int)PrivateElement; }
                set { PrivateElement = (PrivateElement)value; IsPrivateElement = true; }
            }
            public bool ShouldSerializePrivateID() { return IsPrivateElement; }
            [XmlAttribute("Val")]
            public string TagValue { get; set; }

            /// <summary>
            /// This is set by the two typed constructors and by PrivateID. It decides whether
            /// Description, ToTLV and the list printers read TagID or PrivateElement. An item
            /// created through the parameterless constructor keeps the default of false.
            /// </summary>
            [XmlIgnore]
            public bool IsPrivateElement { get; private set; }

            [XmlIgnore]
            public string Description
            {
                get
                {
                    if (!IsPrivateElement)
                    {
                        return TagID.ToDescription();
                    }
                    return PrivateElement.ToDescription();
                }
            }

            /// <summary>
            /// Return a list of strings that explain what this tag value means
            /// </summary>
            /// <returns></returns>
            public List<string> ToExtendedString()
            {
                if (TagValue == null)
                {
                    return null;
                }
                List<string> returnValue = new List<string>();

                switch (TagID)
                {
                    #region TVR
                    case EmvElement.t95_TVR: // TVR
                    case EmvElement.t9F0D_IAC_DEFAULT:
                    case EmvElement.t9F0E_IAC_DENIAL:
                    case EmvElement.t9F0F_IAC_ONLINE:
                    {
                        // These four tags share one layout, so the Issuer Action Codes are
                        // explained with the same bit meanings as the TVR. The value is hex text,
                        // so ten hex characters give five bytes.
                        byte[] tvr = Utilities.StringToHexArray(TagValue);
                        // Fewer than five bytes gives an empty list instead of reading past the
                        // end of the array. Extra bytes are ignored.
                        if (tvr.Length < 5)
                            return returnValue;
                        returnValue.Add("Byte1 Bit8: " + GetBitValue(tvr[0], 8) + " - Offline data authentication was not performed");
                        returnValue.Add("      Bit7: " + GetBitValue(tvr[0], 7) + " - SDA failed");
                        returnValue.Add("      Bit6: " + GetBitValue(tvr[0], 6) + " - ICC data missing");
                        returnValue.Add("      Bit5: " + GetBitValue(tvr[0], 5) + " - Card appears on terminal exception file 21");
                        returnValue.Add("      Bit4: " + GetBitValue(tvr[0], 4) + " - DDA failed");
                        returnValue.Add("      Bit3: " + GetBitValue(tvr[0], 3) + " - CDA failed");
                        returnValue.Add("      Bit2: " + GetBitValue(tvr[0], 2) + " - SDA Selected");
                        returnValue.Add("      Bit1: " + GetBitValue(tvr[0], 1) + " - RFU");
                        returnValue.Add("Byte2 Bit8: " + GetBitValue(tvr[1], 8) + " - ICC and terminal have different application versions");
                        returnValue.Add("      Bit7: " + GetBitValue(tvr[1], 7) + " - Expired application");
                        returnValue.Add("      Bit6: " + GetBitValue(tvr[1], 6) + " - Application not yet effective");
                        returnValue.Add("      Bit5: " + GetBitValue(tvr[1], 5) + " - Requested service not allowed for card product");
                        returnValue.Add("      Bit4: " + GetBitValue(tvr[1], 4) + " - New card");
                        returnValue.Add("      Bit3: " + GetBitValue(tvr[1], 3) + " - RFU");
                        returnValue.Add("      Bit2: " + GetBitValue(tvr[1], 2) + " - RFU");
                        returnValue.Add("      Bit1: " + GetBitValue(tvr[1], 1) + " - RFU");
                        returnValue.Add("Byte3 Bit8: " + GetBitValue(tvr[2], 8) + " - Cardholder verification was not successful");
                        returnValue.Add("      Bit7: " + GetBitValue(tvr[2], 7) + " - Unrecognised CVM");
                        returnValue.Add("      Bit6: " + GetBitValue(tvr[2], 6) + " - PIN Try Limit exceeded");
                        returnValue.Add("      Bit5: " + GetBitValue(tvr[2], 5) + " - PIN entry required and PIN pad not present or not working");
                        returnValue.Add("      Bit4: " + GetBitValue(tvr[2], 4) + " - PIN entry required, PIN pad present, but PIN was not entered");
                        returnValue.Add("      Bit3: " + GetBitValue(tvr[2], 3) + " - Online PIN entered");
                        returnValue.Add("      Bit2: " + GetBitValue(tvr[2], 2) + " - RFU");
                        returnValue.Add("      Bit1: " + GetBitValue(tvr[2], 1) + " - RFU");
                        returnValue.Add("Byte4 Bit8: " + GetBitValue(tvr[3], 8) + " - Transaction exceeds floor limit");
                        returnValue.Add("      Bit7: " + GetBitValue(tvr[3], 7) + " - Lower consecutive offline limit exceeded");
                        returnValue.Add("      Bit6: " + GetBitValue(tvr[3], 6) + " - Upper consecutive offline limit exceeded");
                        returnValue.Add("      Bit5: " + GetBitValue(tvr[3], 5) + " - Transaction selected randomly for online processing");
                        returnValue.Add("      Bit4: " + GetBitValue(tvr[3], 4) + " - Merchant forced transaction online");
                        returnValue.Add("      Bit3: " + GetBitValue(tvr[3], 3) + " - RFU");
                        returnValue.Add("      Bit2: " + GetBitValue(tvr[3], 2) + " - RFU");
                        returnValue.Add("      Bit1: " + GetBitValue(tvr[3], 1) + " - RFU");
                        returnValue.Add("Byte5 Bit8: " + GetBitValue(tvr[4], 8) + " - Default TDOL used");
                        returnValue.Add("      Bit7: " + GetBitValue(tvr[4], 7) + " - Issuer authentication failed");
                        returnValue.Add("      Bit6: " + GetBitValue(tvr[4], 6) + " - Script processing failed before final GENERATE AC");
                        returnValue.Add("      Bit5: " + GetBitValue(tvr[4], 5) + " - Script processing failed after final GENERATE AC");
                        returnValue.Add("      Bit4: " + GetBitValue(tvr[4], 4) + " - RFU");
                        returnValue.Add("      Bit3: " + GetBitValue(tvr[4], 3) + " - RFU");
                        returnValue.Add("      Bit2: " + GetBitValue(tvr[4], 2) + " - RFU");
                        returnValue.Add("      Bit1: " + GetBitValue(tvr[4], 1) + " - RFU");
                        break;
                    }
                    #endregion

                    #region AIP
                    case EmvElement.t82_AIP:
                    {
                        byte[] aip = Utilities.StringToHexArray(TagValue);
                        // Only the first two bytes are decoded. A shorter value gives an empty
                        // list.
                        if (aip.Length < 2)
                            return returnValue;
                        returnValue.Add("Byte1 Bit8: " + GetBitValue(aip[0], 8) + " - RFU");
                        returnValue.Add("      Bit7: " + GetBitValue(aip[0], 7) + " - SDA supported");
                        returnValue.Add("      Bit6: " + GetBitValue(aip[0], 6) + " - DDA supported");
                        returnValue.Add("      Bit5: " + GetBitValue(aip[0], 5) + " - Cardholder verification is supported");
                        returnValue.Add("      Bit4: " + GetBitValue(aip[0], 4) + " - Terminal risk management is to be performed");
                        returnValue.Add("      Bit3: " + GetBitValue(aip[0], 3) + " - Issuer authentication is supported");
                        returnValue.Add("      Bit2: " + GetBitValue(aip[0], 2) + " - RFU");
                        returnValue.Add("      Bit1: " + GetBitValue(aip[0], 1) + " - CDA supported");
                        returnValue.Add("Byte2 Bit8: " + GetBitValue(aip[1], 8) + " - RFU");
                        returnValue.Add("      Bit7: " + GetBitValue(aip[1], 7) + " - RFU");
                        returnValue.Add("      Bit6: " + GetBitValue(aip[1], 6) + " - RFU");
                        returnValue.Add("      Bit5: " + GetBitValue(aip[1], 5) + " - RFU");
                        returnValue.Add("      Bit4: " + GetBitValue(aip[1], 4) + " - RFU");
                        returnValue.Add("      Bit3: " + GetBitValue(aip[1], 3) + " - RFU");
                        returnValue.Add("      Bit2: " + GetBitValue(aip[1], 2) + " - RFU");
                        returnValue.Add("      Bit1: " + GetBitValue(aip[1], 1) + " - RFU");
                        break;
                    }
                    #endregion

                    #region Application Usage Control
                    case EmvElement.t9F07_APPLICATION_USAGE_CONTROL:
                    {
                        byte[] auc = Utilities.StringToHexArray(TagValue);
                        // Application Usage Control needs two bytes. Anything shorter produces no
                        // lines.
                        if (auc.Length < 2)
                            return returnValue;
                        returnValue.Add("Byte1 Bit8: " + GetBitValue(auc[0], 8) + " - Valid for domestic cash transactions");
                        returnValue.Add("      Bit7: " + GetBitValue(auc[0], 7) + " - Valid for international cash transactions");
                        returnValue.Add("      Bit6: " + GetBitValue(auc[0], 6) + " - Valid for domestic goods");
                        returnValue.Add("      Bit5: " + GetBitValue(auc[0], 5) + " - Valid for international goods");
                        returnValue.Add("      Bit4: " + GetBitValue(auc[0], 4) + " - Valid for domestic services");
                        returnValue.Add("      Bit3: " + GetBitValue(auc[0], 3) + " - Valid for international services");
                        returnValue.Add("      Bit2: " + GetBitValue(auc[0], 2) + " - Valid at ATMs");
                        returnValue.Add("      Bit1: " + GetBitValue(auc[0], 1) + " - Valid at terminals other than ATMs");
                        returnValue.Add("Byte2 Bit8: " + GetBitValue(auc[1], 8) + " - Domestic cashback allowed");
                        returnValue.Add("      Bit7: " + GetBitValue(auc[1], 7) + " - International cashback allowed");
                        returnValue.Add("      Bit6: " + GetBitValue(auc[1], 6) + " - RFU");
                        returnValue.Add("      Bit5: " + GetBitValue(auc[1], 5) + " - RFU");
                        returnValue.Add("      Bit4: " + GetBitValue(auc[1], 4) + " - RFU");
                        returnValue.Add("      Bit3: " + GetBitValue(auc[1], 3) + " - RFU");
                        returnValue.Add("      Bit2: " + GetBitValue(auc[1], 2) + " - RFU");
                        returnValue.Add("      Bit1: " + GetBitValue(auc[1], 1) + " - RFU");
                        break;
                    }
                    #endregion

                    #region TTQ
                    case EmvElement.t9F66_VISA_TTQ:
                    {
                        byte[] ttq = Utilities.StringToHexArray(TagValue);
                        // The TTQ needs all four bytes, although byte 4 only ever prints RFU
                        // lines.
                        if (ttq.Length < 4)
                            return returnValue;
                        returnValue.Add("Byte1 Bit8: " + GetBitValue(ttq[0], 8) + " - MSD Supported");
                        returnValue.Add("      Bit7: " + GetBitValue(ttq[0], 7) + " - RFU");
                        returnValue.Add("      Bit6: " + GetBitValue(ttq[0], 6) + " - qVSDC Supported");
                        returnValue.Add("      Bit5: " + GetBitValue(ttq[0], 5) + " - EMV Contact Chip Supported");
                        returnValue.Add("      Bit4: " + GetBitValue(ttq[0], 4) + " - Offline-only Reader");
                        returnValue.Add("      Bit3: " + GetBitValue(ttq[0], 3) + " - Online PIN Supported");
                        returnValue.Add("      Bit2: " + GetBitValue(ttq[0], 2) + " - Signature Supported");
                        returnValue.Add("      Bit1: " + GetBitValue(ttq[0], 1) + " - Offline Data Authentication Supported (for Online Authorization)");
                        returnValue.Add("Byte2 Bit8: " + GetBitValue(ttq[1], 8) + " - Online Cryptogram Required");
                        returnValue.Add("      Bit7: " + GetBitValue(ttq[1], 7) + " - CVM Required");
                        returnValue.Add("      Bit6: " + GetBitValue(ttq[1], 6) + " - (Contact Chip) Offline PIN Supported");
                        returnValue.Add("      Bit5: " + GetBitValue(ttq[1], 5) + " - RFU");
                        returnValue.Add("      Bit4: " + GetBitValue(ttq[1], 4) + " - RFU");
                        returnValue.Add("      Bit3: " + GetBitValue(ttq[1], 3) + " - RFU");
                        returnValue.Add("      Bit2: " + GetBitValue(ttq[1], 2) + " - RFU");
                        returnValue.Add("      Bit1: " + GetBitValue(ttq[1], 1) + " - RFU");
                        returnValue.Add("Byte3 Bit8: " + GetBitValue(ttq[2], 8) + " - Issuer Update Processing Supported");
                        returnValue.Add("      Bit7: " + GetBitValue(ttq[2], 7) + " - Mobile Functionality Supported (Consumer Device CVM)");
                        returnValue.Add("      Bit6: " + GetBitValue(ttq[2], 6) + " - RFU");
                        returnValue.Add("      Bit5: " + GetBitValue(ttq[2], 5) + " - RFU");
                        returnValue.Add("      Bit4: " + GetBitValue(ttq[2], 4) + " - RFU");
                        returnValue.Add("      Bit3: " + GetBitValue(ttq[2], 3) + " - RFU");
                        returnValue.Add("      Bit2: " + GetBitValue(ttq[2], 2) + " - RFU");
                        returnValue.Add("      Bit1: " + GetBitValue(ttq[2], 1) + " - RFU");
                        returnValue.Add("Byte4 Bit8: " + GetBitValue(ttq[3], 8) + " - RFU");
                        returnValue.Add("      Bit7: " + GetBitValue(ttq[3], 7) + " - RFU");
                        returnValue.Add("      Bit6: " + GetBitValue(ttq[3], 6) + " - RFU");
                        returnValue.Add("      Bit5: " + GetBitValue(ttq[3], 5) + " - RFU");
                        returnValue.Add("      Bit4: " + GetBitValue(ttq[3], 4) + " - RFU");
                        returnValue.Add("      Bit3: " + GetBitValue(ttq[3], 3) + " - RFU");
                        returnValue.Add("      Bit2: " + GetBitValue(ttq[3], 2) + " - RFU");
                        returnValue.Add("      Bit1: " + GetBitValue(ttq[3], 1) + " - RFU");
                        break;
                    }
                    #endregion

                    #region CTQ
                    case EmvElement.t9F6C_VISA_CTQ:
                    {
                        byte[] ctq = Utilities.StringToHexArray(TagValue);
                        // The CTQ needs two bytes. A shorter value returns the empty list.
                        if (ctq.Length < 2)
                            return returnValue;
                        returnValue.Add("Byte1 Bit8: " + GetBitValue(ctq[0], 8) + " - Online PIN Required");
                        returnValue.Add("      Bit7: " + GetBitValue(ctq[0], 7) + " - Signature Required");
                        returnValue.Add("      Bit6: " + GetBitValue(ctq[0], 6) + " - Go Online if Offline Data Authentication fails and reader is Online Capable");
                        returnValue.Add("      Bit5: " + GetBitValue(ctq[0], 5) + " - Switch Interface if Offline Data Authentication fails and reader supports VIS");
                        returnValue.Add("      Bit4: " + GetBitValue(ctq[0], 4) + " - Go Online if Application Expired");
                        returnValue.Add("      Bit3: " + GetBitValue(ctq[0], 3) + " - Switch Interface for Cash Transaction");
                        returnValue.Add("      Bit2: " + GetBitValue(ctq[0], 2) + " - Switch Interface for Cashback Transaction");
                        returnValue.Add("      Bit1: " + GetBitValue(ctq[0], 1) + " - RFU");
                        returnValue.Add("Byte2 Bit8: " + GetBitValue(ctq[1], 8) + " - Consumer Device CVM Performed");
                        returnValue.Add("      Bit7: " + GetBitValue(ctq[1], 7) + " - Card Supports Issuer Update Processing at the POS");
                        returnValue.Add("      Bit6: " + GetBitValue(ctq[1], 6) + " - RFU");
                        returnValue.Add("      Bit5: " + GetBitValue(ctq[1], 5) + " - RFU");
                        returnValue.Add("      Bit4: " + GetBitValue(ctq[1], 4) + " - RFU");
                        returnValue.Add("      Bit3: " + GetBitValue(ctq[1], 3) + " - RFU");
                        returnValue.Add("      Bit2: " + GetBitValue(ctq[1], 2) + " - RFU");
                        returnValue.Add("      Bit1: " + GetBitValue(ctq[1], 1) + " - RFU");
                        break;
                    }
                    #endregion

                    #region TSI
                    case EmvElement.t9B_TSI:
                    {
                        byte[] tsi = Utilities.StringToHexArray(TagValue);
                        // The TSI needs two bytes. Only byte 1 carries named flags.
                        if (tsi.Length < 2)
                            return returnValue;
                        returnValue.Add("Byte1 Bit8: " + GetBitValue(tsi[0], 8) + " - Offline data authentication was performed");
                        returnValue.Add("      Bit7: " + GetBitValue(tsi[0], 7) + " - Cardholder verification was performed");
                        returnValue.Add("      Bit6: " + GetBitValue(tsi[0], 6) + " - Card risk management was performed");
                        returnValue.Add("      Bit5: " + GetBitValue(tsi[0], 5) + " - Issuer authentication was performed");
                        returnValue.Add("      Bit4: " + GetBitValue(tsi[0], 4) + " - Terminal risk management was performed");
                        returnValue.Add("      Bit3: " + GetBitValue(tsi[0], 3) + " - Script processing was performed");
                        returnValue.Add("      Bit2: " + GetBitValue(tsi[0], 2) + " - RFU");
                        returnValue.Add("      Bit1: " + GetBitValue(tsi[0], 1) + " - RFU");
                        returnValue.Add("Byte2 Bit8: " + GetBitValue(tsi[1], 8) + " - RFU");
                        returnValue.Add("      Bit7: " + GetBitValue(tsi[1], 7) + " - RFU");
                        returnValue.Add("      Bit6: " + GetBitValue(tsi[1], 6) + " - RFU");
                        returnValue.Add("      Bit5: " + GetBitValue(tsi[1], 5) + " - RFU");
                        returnValue.Add("      Bit4: " + GetBitValue(tsi[1], 4) + " - RFU");
                        returnValue.Add("      Bit3: " + GetBitValue(tsi[1], 3) + " - RFU");
                        returnValue.Add("      Bit2: " + GetBitValue(tsi[1], 2) + " - RFU");
                        returnValue.Add("      Bit1: " + GetBitValue(tsi[1], 1) + " - RFU");
                        break;
                    }
                    #endregion

                    #region 9F34 CVM
                    case EmvElement.t9F34_CVM:
                    {
                        byte[] cvm = Utilities.StringToHexArray(TagValue);
                        // The CVM Results are three bytes: the method in byte 1, the condition in
                        // byte 2 and the result in byte 3. A shorter value gives an empty list.
                        if (cvm.Length < 3)
                            return returnValue;
                        returnValue.Add("Byte1 Bit8: " + GetBitValue(cvm[0], 8) + " - RFU");
                        // GetBitValue returns the character '0' or '1', not a number, so the
                        // comparison is made against the character.
                        if (GetBitValue(cvm[0], 7) == '1')
                            returnValue.Add("      Bit7: 1 - Apply succeeding CVR if CVM Unseccessful");
                        else
                            returnValue.Add("      Bit7: 0 - Fail Cardholder Verification if CVM Unseccessful");
                        // The low six bits hold the CVM code after bits 8 and 7 are masked off.
                        // For example, byte 0x5E gives 0x5E & 0x3F = 0x1E (Signature), while bit 7
                        // is reported separately on the line above.
                        int lowSixBitValue = (cvm[0] & 0x3f);
                        switch (lowSixBitValue)
                        {
                            case 0:
                                returnValue.Add("      Bit6-1: '00' - Fail CVM Processing");
                                break;
                            case 1:
                                returnValue.Add("      Bit6-1: '01' - Plain Text PIN Verification Performed by ICC");
                                break;
                            case 2:
                                returnValue.Add("      Bit6-1: '02' - Enciphered PIN Verified Online");
                                break;
                            case 3:
                                returnValue.Add("      Bit6-1: '03' - Plain Text PIN Verification Performed by ICC and Signature (Paper)");
                                break;
                            case 4:
                                returnValue.Add("      Bit6-1: '04' - Enciphered PIN Verification Performed by ICC");
                                break;
                            case 5:
                                returnValue.Add("      Bit6-1: '05' - Enciphered PIN Verification Performed by ICC and Signature (Paper)");
                                break;
                            // The case labels are decimal. 30 and 31 are the hex codes 0x1E and
                            // 0x1F shown in the printed text.
                            case 30: //0x1E:
                                returnValue.Add("      Bit6-1: '1E' - Signature (Paper)");
                                break;
                            case 31: // 0x1F:
                                returnValue.Add("      Bit6-1: '1F' - No CVM Required");
                                break;
                            default:
                                // An unknown code is printed back in hex through HexArrayToString,
                                // so it matches the quoted hex form of the known cases.
                                returnValue.Add("      Bit6-1: " + Utilities.HexArrayToString(new byte[] { Convert.ToByte(cvm[0] & 0x3f) }, 0, 1) + " - Error, Unknown Value");
                                break;
                        }
                        switch (cvm[1])
                        {
                            case 0x00:
                                returnValue.Add("Byte2 '00': Always");
                                break;
                            case 0x01:
                                returnValue.Add("Byte2 '01' - If Cash or Cashback");
                                break;
                            case 0x02:
                                returnValue.Add("Byte2 '02' - If Not Cash or Cashback");
                                break;
                            case 0x03:
                                returnValue.Add("Byte2 '03' - If Terminal Supports CVM");
                                break;
                            case 0x04:
                                returnValue.Add("Byte2 '04' - RFU");
                                break;
                            case 0x05:
                                returnValue.Add("Byte2 '05' - RFU");
                                break;
                            case 0x06:
                                returnValue.Add("Byte2 '06' - If transaction is in the Application Currency and is under 'x' value");
                                break;
                            case 0x07:
                                returnValue.Add("Byte2 '07' - If transaction is in the Application Currency and is over 'x' value");
                                break;
                            case 0x08:
                                returnValue.Add("Byte2 '08' - If transaction is in the Application Currency and is under 'y' value");
                                break;
                            case 0x09:
                                returnValue.Add("Byte2 '09' - If transaction is in the Application Currency and is over 'y' value");
                                break;
                            default:
                                // Here the unknown byte is concatenated as a decimal number, not
                                // hex, so 0x0A prints as "10".
                                returnValue.Add("Byte2 " + cvm[1] + " - Error, Unknown Value");
                                break;
                        }
                        switch (cvm[2])
                        {
                            case 0x00:
                                returnValue.Add("Byte3 '00' - Unknown (e.g. for Signature)");
                                break;
                            case 0x01:
                                returnValue.Add("Byte3 '01' - Failed (e.g. for Offline PIN)");
                                break;
                            case 0x02:
                                returnValue.Add("Byte3 '02' - Successful (e.g. for Offline PIN)");
                                break;
                            default:
                                // As with byte 2, the unknown value is printed in decimal.
                                returnValue.Add("Byte3 " + cvm[2] + " - Error, Unknown Value");
                                break;
                        }
                        break;
                    }
                        #endregion

                    #region Cryptogram (Generate AC)
                    case EmvElement.t9F27_CRYPTO_INFO_DATA:
                    case EmvElement.t19F27_1ST_CRYPTO_INFO_DATA:
                    {
                        // Only the first byte of the Cryptogram Information Data is decoded. The
                        // current and the saved first CID share this decoder.
                        byte[] cid = Utilities.StringToHexArray(TagValue);
                        // An empty value gives an empty list.
                        if (cid.Length < 1)
                            return returnValue;
                        
                        // The top two bits choose the cryptogram type. For example, 0x80 & 0xC0 =
                        // 0x80 is ARQC, and 0x5A & 0xC0 = 0x40 is TC. All four two-bit
                        // combinations are listed, so the final else can only be reached if the
                        // mask changes.
                        byte lower = Convert.ToByte(cid[0] & 0xC0);
                        if (lower == 0x40)
                            returnValue.Add("Bit8-7: '40' - TC (Approved)");
                        else if (lower == 0x80)
                            returnValue.Add("Bit8-7: '80' - ARQC (Go Online)");
                        else if (lower == 0x00)
                            returnValue.Add("Bit8-7: '00' - AAC (Declined)");
                        else if (lower == 0xC0)
                            returnValue.Add("Bit8-7: 'C0' - AAR (Referral)");
                        else
                            returnValue.Add(String.Format("Bit8-7: '{0:X}' - Unknown Cryptogram Type", lower));

                        returnValue.Add(String.Format("Bit6-5: {0}{1} - Reserved For Future Use", GetBitValue(cid[0], 6), GetBitValue(cid[0], 5)));
                        returnValue.Add("Bit4  : " + GetBitValue(cid[0], 4) + " - Advice Required");
                        // The low three bits give the advice reason. For example, 0x8A & 0x07 =
                        // 0x02 is PIN Try Limit Exceeded. Codes 4 to 7 fall to the unknown line.
                        byte lowThreeBits = Convert.ToByte(cid[0] & 0x07);
                        if (lowThreeBits == 0x00)
                            returnValue.Add("Bit3-1: '00' - No Advice Given");
                        else if (lowThreeBits == 0x01)
                            returnValue.Add("Bit3-1: '01' - Service Not Allowed");
                        else if (lowThreeBits == 0x02)
                            returnValue.Add("Bit3-1: '02' - PIN Try Limit Exceeded");
                        else if (lowThreeBits == 0x03)
                            returnValue.Add("Bit3-1: '03' - Issuer Authentication Failed");
                        else
                            returnValue.Add(String.Format("Bit3-1: '{0:X}' - Unknown Advice Type", lowThreeBits));
                        break;
                    }
                    #endregion

                    #region 9F5B Issuer Script Results
                    case EmvElement.t9F5B_ISSUER_SCRIPT_RESULTS:
                    {
                        // This decoder reads the hex text character by character instead of
                        // converting it to bytes. The first hex digit is the result nibble and the
                        // second is the sequence nibble. For example, in "20..." the '2' means
                        // successful and the '0' means no sequence number given. A first digit
                        // other than 0, 1 or 2 adds no result line.
                        if (TagValue.Length >= 2)
                        {
                            if (TagValue[0] == '0')
                                returnValue.Add("Byte1 Bit8-5 (Script Results): '0' - Not performed");
                            else if (TagValue[0] == '1')
                                returnValue.Add("Byte1 Bit8-5 (Script Results): '1' - Processing failed");
                            else if (TagValue[0] == '2')
                                returnValue.Add("Byte1 Bit8-5 (Script Results): '2' - Processing successful");
                            // The comparison is with uppercase 'F' only, so a lowercase "f" falls
                            // to the generic line and is printed as is.
                            if (TagValue[1] == '0')
                                returnValue.Add("Byte1 Bit4-1 (Sequence Number): '0' - Sequence number not specified");
                            else if (TagValue[1] == 'F')
                                returnValue.Add("Byte1 Bit4-1 (Sequence Number): 'F' - Sequence number 15 or higher");
                            else
                                returnValue.Add("Byte1 Bit4-1 (Sequence Number): " + TagValue[1]);
                        }
                        // Everything after the first two hex characters is shown as the script
                        // identifier, with no length check. For a value shorter than two
                        // characters the identifier is empty.
                        returnValue.Add("Byte2-5 (Script Identifier): " + (TagValue.Length >= 2 ? TagValue.Substring(2) : string.Empty));
                        break;
                    }
                    #endregion

                    default:
                        break;
                }
                return returnValue;
            }


            /// <summary>
            /// Returns '0' or '1' for a bit numbered 1 (least significant) to 8 (most significant).
            /// For example, value 0x80 with bit 8 gives '1', and with bit 1 gives '0'. The bit
            /// number is not range checked.
            /// </summary>
            private char GetBitValue(byte value, int bit)
            {
                return (char)(((value >> (bit - 1)) & 1) + '0');
            }
            /// <summary>
            /// Specifies if this tag was received as part of the last response
            /// </summary>
            public bool ReceivedInLastResponse { get; set; }
            /// <summary>
            /// Convert current tag value to TLV syntax
            /// </summary>
            /// <returns></returns>
            public string ToTLV()
            {
                TLV tlv= new TLV();
                tlv.Value = TagValue;
                if (IsPrivateElement)
                {
                    tlv.Name = (int)PrivateElement;
                    tlv.ElementType= typeof (PrivateElement);
                }
                else
                {
                    tlv.Name = (int)TagID;
                    tlv.ElementType = typeof(EmvElement);
                }
                return tlv.ToString();
            }

            /// <summary>
            /// Needed by XmlSerializer. An item made this way starts as an EmvElement with
            /// IsPrivateElement false, until PrivateID is set.
            /// </summary>
            public TagItem() { }
            /// <summary>
            /// Create a TagItem class using EMV Element
            /// </summary>
            /// <param name="id"></param>
            /// <param name="value"></param>
            public TagItem(EmvElement id, string value)
            {
                TagID = id;
                TagValue = value;
                IsPrivateElement = false;
            }
            /// <summary>
            /// Create a TagItem class using private Element
            /// </summary>
            /// <param name="id"></param>
            /// <param name="value"></param>
            public TagItem(PrivateElement id, string value)
            {
                PrivateElement = id;
                TagValue = value;
                IsPrivateElement = true;
            }
        }

        /// <summary>
        /// Root element for the XML form. Each TagItem becomes a Tag element that carries only the
        /// ID (PrivateID for a private element) and Val attributes, so the result has the shape
        /// &lt;TagList&gt;&lt;Tag ID="..." Val="..." /&gt;&lt;/TagList&gt;. Serialize writes this
        /// shape, and both the string constructor and SetSerializeTags read it back.
        /// </summary>
        [XmlRoot("TagList")]
        public class BareBonesTagList
        {
            [XmlElement("Tag")]
            public List<TagItem> TagList { get; set; }
        }

        /// <summary>
        /// Lookups return the first match, so when there are duplicate entries for one ID only the
        /// earliest is read or changed.
        /// </summary>
        private List<TagItem> _tagList = new List<TagItem>();

        /// <summary>
        /// Starts with an empty list. No event is raised.
        /// </summary>
        public Tags()
        {
            _tagList.Clear();
        }
        
        /// <summary>
        /// it is Xml without the <?Xml version .. encoding> declaration
        /// </summary>
        /// <param name="serializedTags">string that contains Xml data</param>
        public Tags(string serializedTags)
        {
            try
            {
                _tagList.Clear();
                if (serializedTags == null || serializedTags.Length == 0)
                    return;
                XmlSerializer serializer = new XmlSerializer(typeof(BareBonesTagList));
                // The prepended declaration says UTF-8, but the reader is fed a .NET string, so
                // the declared encoding only has to match the XML syntax. A second declaration
                // inside serializedTags would make parsing fail.
                using (TextReader xmlReader = new StringReader("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + serializedTags))
                using (XmlReader safeReader = XmlReader.Create(xmlReader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                {
                    var temp = (BareBonesTagList)serializer.Deserialize(safeReader); ;
                    // The list is replaced by the deserialized one. If the XML holds no Tag
                    // elements, the result depends on how XmlSerializer fills the list property.
                    _tagList = temp.TagList;

                }
            }
            catch (Exception ex)
            {
                // Any failure, whether parse, format or cast, is rethrown as TxnException carrying
                // the original message and exception type name. The original stack trace is not
                // carried over.
                throw new TxnException(ex.Message, ex.GetType().Name);
            }
        }

        /// <summary>
        /// Returns the live internal list, not a copy. Changes made through it raise no
        /// UpdatedTagsEvent.
        /// </summary>
        public List<TagItem> ToList
        {
            get
            {
                return _tagList;
            }
        }

        /// <summary>
        /// Returns the integer value of the requested TagID. If the TagID doesn't exist, -1 is returned.
        /// </summary>
        public int GetIntValue(EmvElement element)
        {
            TagItem temp = GetTagItem(element);
            if (temp != null)
            {
                return Convert.ToInt32(temp.TagValue, CultureInfo.InvariantCulture);
            }
            return NotSet;
        }

        /// <summary>
        /// The same rules as the EmvElement overload: decimal parse, -1 when absent, and a
        /// FormatException on non-numeric text.
        /// </summary>
        public int GetIntValue(PrivateElement element)
        {
            TagItem temp = GetTagItem(element);
            if (temp != null)
            {
                return Convert.ToInt32(temp.TagValue, CultureInfo.InvariantCulture);
            }
            return NotSet;
        }

        /// <summary>
        /// Sets the value of the specified tag
        /// </summary>
        public void SetIntValue(EmvElement tagID, int tagValue)
        {
            SetStringValue(tagID, tagValue.ToString(CultureInfo.InvariantCulture));
        }
        public void SetIntValue(PrivateElement tagID, int tagValue)
        {
            SetStringValue(tagID, tagValue.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Returns the string value of the requested TagID. If the TagID doesn't exist, an empty string is returned.
        /// </summary>
        public string GetStringValue(EmvElement element)
        {
            TagItem temp = GetTagItem(element);
            string returnValue = String.Empty;
            if (temp != null)
            {
                returnValue = temp.TagValue;
            }
            return returnValue;
        }
        public string GetStringValue(PrivateElement element)
        {
            TagItem temp = GetTagItem(element);
            if (temp != null)
            {
                return temp.TagValue;
            }
            return String.Empty;

        }

        /// <summary>
        /// Sets the value of the specified tag
        /// </summary>
        public void SetStringValue(EmvElement tagID, string tagValue)
        {
            //don't accept null string
            if (tagValue != null)
            {
                // Is this tag already present ?
                TagItem tag = GetTagItem(tagID);
                if (tag == null)     // If not, create it and add it to list
                {
                    tag = new TagItem(tagID, tagValue);
                    _tagList.Add(tag);
                }
                else
                {
                    // When the cryptogram changes, the old value is kept as the first cryptogram
                    // before it is overwritten, so the first and the second Generate AC results
                    // are both present. tag and the looked-up item are the same entry, and the
                    // copy is made only when the new value differs from the stored one.
                    if (tagID == EmvElement.t9F26_CRYPTOGRAM)// we set a new cryptogram, so move main cryptogram to informational
                    {
                        TagItem tagFF05 = GetTagItem(EmvElement.t9F26_CRYPTOGRAM);
                        if (tagFF05 != null && tagValue != tag.TagValue)
                        {
                            // A new first-cryptogram entry is appended on every change. After two
                            // changes the list holds two such entries, and GetTagItem returns the
                            // older one.
                            TagItem tag5798 = new TagItem(EmvElement.t19F26_1ST_CRYPTOGRAM, string.Empty);
                            // This reads the value still stored, because the overwrite below
                            // happens later. Moving that overwrite above this point would copy the
                            // new cryptogram instead of the old one.
                            tag5798.TagValue = GetStringValue(EmvElement.t9F26_CRYPTOGRAM);
                            _tagList.Add(tag5798);
                        }
                    }
                    // The same rule as for the cryptogram: a changed CID saves the previous CID as
                    // the first CID, so both Generate AC decisions stay visible to
                    // ToExtendedString.
                    if (tagID == EmvElement.t9F27_CRYPTO_INFO_DATA)// we set a new CID, so move main CID to informational
                    {
                        TagItem tag9F27 = GetTagItem(EmvElement.t9F27_CRYPTO_INFO_DATA);
                        if (tag9F27 != null && tagValue != tag.TagValue)
                        {
                            TagItem tag19F27 = new TagItem(EmvElement.t19F27_1ST_CRYPTO_INFO_DATA, string.Empty);
                            tag19F27.TagValue = GetStringValue(EmvElement.t9F27_CRYPTO_INFO_DATA);
                            _tagList.Add(tag19F27);
                        }
                    }
                    // The overwrite has to come after both copies, because they read the old value
                    // from this same item.
                    tag.TagValue = tagValue;
                }
                TriggerUpdatedTagsEvent();
            }
        }
        /// <summary>
        /// Raised after each set, remove or clear. Handlers receive the live list. An exception
        /// thrown by a handler is wrapped in a TxnException and rethrown to the caller of the
        /// setter.
        /// </summary>
        public event EventHandler<UpdatedTagsEventArgs> UpdatedTagsEvent;

        /// <summary>
        /// Marks every current item at once, for example to clear the flags before a new response
        /// is applied. No event is raised.
        /// </summary>
        internal void SetReceivedAllTags(bool value)
        {
            foreach (TagItem item in _tagList)
            {
                item.ReceivedInLastResponse = value;
            }
        }

        /// <summary>
        /// The item is matched by its ID, not by reference, so an item from another list can mark
        /// the matching entry here. The match uses PrivateElement or TagID according to the
        /// argument's IsPrivateElement. An unknown ID does nothing.
        /// </summary>
        internal void SetReceivedValue(TagItem tagItem, bool value)
        {
            TagItem item;
            if (tagItem.IsPrivateElement)
            {
                item = _tagList.Find(x => x.PrivateElement == tagItem.PrivateElement);
            }
            else
            {
                item = _tagList.Find(x => x.TagID == tagItem.TagID);
            }
            if (item != null)
            {
                item.ReceivedInLastResponse = value;
            }
        }

        /// <summary>
        /// Sets the value of the specified tag
        /// </summary>
        public void SetStringValue(PrivateElement tagID, string tagValue)
        {
            //don't accept null string
            if (tagValue != null)
            {
                // Is this PrivateElement already present ?
                TagItem tag = GetTagItem(tagID);
                if (tag == null)     // If not, create it and add it to list
                {
                    tag = new TagItem(tagID, tagValue);
                    _tagList.Add(tag);
                }
                else
                {
                    tag.TagValue = tagValue;
                }
                TriggerUpdatedTagsEvent();
            }
        }

        /// <summary>
        /// Returns the boolean value of the requested TagID. If the TagID doesn't exist, false is returned.
        /// </summary>
        public bool GetBoolValue(EmvElement element)
        {
            TagItem temp = GetTagItem(element);
            return temp != null && temp.TagValue == "1";
        }

        /// <summary>
        /// Stores a bool as a "1" or "0" in the TagID
        /// </summary>
        public void SetBoolValue(EmvElement tagID, bool tagValue)
        {
            SetStringValue(tagID, tagValue ? "1" : "0");
        }
        public bool GetBoolValue(PrivateElement tagID)
        {
            TagItem temp = GetTagItem(tagID);
            return temp != null && temp.TagValue == "1";
        }

        /// <summary>
        /// Stores a bool as a "1" or "0" in the TagID
        /// </summary>
        public void SetBoolValue(PrivateElement tagID, bool tagValue)
        {
            SetStringValue(tagID, tagValue ? "1" : "0");
        }

        /// <summary>
        /// Returns the tagID.
        /// If the tag isn't present in the tags collection, null is returned.
        /// </summary>
        public TagItem GetTagItem(EmvElement id)
        {
            return _tagList.Find(x => x.TagID == id);
        }

        /// <summary>
        /// Matches on PrivateElement only. An EMV item keeps the default PrivateElement and can
        /// match when that value is asked for.
        /// </summary>
        public TagItem GetTagItem(PrivateElement id)
        {
            return _tagList.Find(x => x.PrivateElement == id);
        }

        /// <summary>
        /// Concatenates the TLV text of every item in list order, with no separators. StringToList
        /// reads this format back by taking the length from each record header.
        /// </summary>
        public string ToTLV()
        {
            StringBuilder sb = new StringBuilder();
            foreach (TagItem item in _tagList)
            {
                sb.Append(item.ToTLV());
            }
            return sb.ToString();

        }
        /// <summary>
        /// Turns TLV text into a readable listing for logs. Any exception, such as a truncated
        /// header, is logged and an empty string is returned, so callers never see the error.
        /// </summary>
        static public string TlvToString(string TlvString)
        {
            try
            {
                List<TagItem> TlvList = StringToList(TlvString);
                return ListToString(TlvList);
            }
            catch (Exception ex)
            {
                Globals.Instance.Log.Error(ex, "Tags.TlvToString");
                return "";
            }

        }
        /// <summary>
        /// Each record has an 8-character header followed by the value. Characters 4 to 7 of the
        /// header are the value length in hex. For example, a length field of "000A" means 10
        /// characters of value, so the record is 18 characters long and the next one starts 18
        /// characters later.
        /// </summary>
        static public List<TagItem> StringToList(string data)
        {
            int loc = 0;
            List<TagItem> _tagList = new List<TagItem>();

            while (loc < data.Length)
            {
                // This is read outside the try block. A header shorter than 8 characters, or a
                // length field that is not hex, throws to the caller. TlvToString catches that,
                // but direct callers must handle it.
                String len = data.Substring(loc + 4, 4);
                int length = Convert.ToInt32(len, 16);
                // A record that TLV cannot parse is dropped, but the loop still moves on by its
                // declared length. One bad record is therefore skipped without losing the records
                // after it.
                try
                {
                    TLV tlv = new TLV(data.Substring(loc, 8 + length));
                    if (tlv.ElementType == typeof(EmvElement))
                    {
                        _tagList.Add(new TagItem((EmvElement)tlv.Name, tlv.Value));
                    }
                    else
                    {
                        _tagList.Add(new TagItem((PrivateElement)tlv.Name, tlv.Value));
                    }

                }
                catch (Exception)
                {
                    // can't convert to TLV, probably bad tag data
                }
                // The loop moves forward by the header plus the declared length, so an
                // inconsistent length shifts every later record.
                loc += length + 8;

            }
            return _tagList;
        }
        /// <summary>
        /// Readable form of this object's list, one line per tag: description, then value. Unlike
        /// the static overload, it shows no enum name and no padding.
        /// </summary>
        public string ListToString()
        {
            StringBuilder Result = new StringBuilder();
            foreach (TagItem item in _tagList)
            {
                string value = "";
                if (item.IsPrivateElement)
                {
                    int command;
                    // The command value is parsed as hex, so "0A" becomes command 10 and is shown
                    // with that command's description. Text that does not parse falls back to
                    // showing the raw value.
                    if (item.PrivateElement == PrivateElement.T001_COMMAND && int.TryParse(item.TagValue, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out command))
                    {
                        value = item.PrivateElement.ToDescription() + " - " + ((TxnObject.Command)command).ToDescription();
                    }
                    else
                    {
                        value = item.PrivateElement.ToDescription() + " - " + item.TagValue;
                    }
                }
                else
                {
                    value = item.TagID.ToDescription() + " - " + item.TagValue;
                }
                Result.AppendLine(value);
            }
            return Result.ToString();
        }
        /// <summary>
        /// Log format for any list: the enum name padded to 20 characters, then the value or
        /// description. EMV lines add the description before the value. Private-element lines show
        /// the value, and for a command that parses as hex the command description follows it.
        /// </summary>
        static public string ListToString(List<TagItem> list)
        {
            StringBuilder Result = new StringBuilder();
            foreach (TagItem item in list)
            {
                string value = "";
                if (item.IsPrivateElement)
                {
                    int command;
                    if (item.PrivateElement == PrivateElement.T001_COMMAND && int.TryParse(item.TagValue, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out command))
                    {
                        value = item.PrivateElement.ToString().PadRight(20) + " - " + item.TagValue + " - " + ((TxnObject.Command)command).ToDescription();
                    }
                    else
                    {
                        value = item.PrivateElement.ToString().PadRight(20) + " - " + item.TagValue;
                    }
                }
                else
                {
                    value = item.TagID.ToString().PadRight(20) + " - " + item.TagID.ToDescription() + " - " + item.TagValue;
                }
                Result.AppendLine(value);
            }
            return Result.ToString();
        }

        /// <summary>
        /// Removes the specified tag
        /// Calls TriggerUpdatedTagsEvent
        /// </summary>
        public void RemoveTag(EmvElement tagID)
        {
            TagItem temp = GetTagItem(tagID);
            if (temp != null)
            {
                _tagList.Remove(temp);
                TriggerUpdatedTagsEvent();
            }
        }

        /// <summary>
        /// Removes the specified tag
        /// Calls TriggerUpdatedTagsEvent
        /// </summary>
        public void RemoveTag(PrivateElement tagID)
        {
            TagItem temp = GetTagItem(tagID);
            if (temp != null)
            {
                _tagList.Remove(temp);
                TriggerUpdatedTagsEvent();

            }
        }

        /// <summary>
        /// Removes all of the tags
        /// </summary>
        public void RemoveAllTags()
        {
            _tagList.Clear();
            TriggerUpdatedTagsEvent();
        }

        /// <summary>
        /// Replaces the current tags with the new ones
        /// Triggers TagsUpdated event
        /// </summary>
        public void SetSerializeTags(string serializedTags)
        {

            try
            {
                _tagList.Clear();
                if (serializedTags == null || serializedTags.Length == 0)
                    return;
                XmlSerializer serializer = new XmlSerializer(typeof(BareBonesTagList));
                using (TextReader xmlReader = new StringReader("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + serializedTags))
                using (XmlReader safeReader = XmlReader.Create(xmlReader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                {
                    var newTags = (BareBonesTagList)serializer.Deserialize(safeReader); ;
                    // Each item is applied through SetStringValue by TagID, or by PrivateElement for
                    // a private one. Items with a null Val are skipped, duplicates are merged into
                    // one entry, the cryptogram and CID history rules apply in document order, and
                    // one event fires per applied item.
                    foreach (TagItem item in newTags.TagList)
                    {
                        if (item.IsPrivateElement)
                            SetStringValue(item.PrivateElement, item.TagValue);
                        else
                            SetStringValue(item.TagID, item.TagValue);
                    }
                }
                // One more event after all items are applied, so a handler always sees the final
                // list at least once.
                TriggerUpdatedTagsEvent();
            }
            catch (Exception ex)
            {
                throw new TxnException(ex.Message, ex.GetType().Name);
            }
        }

        /// <summary>
        /// Runs without a lock. A handler that edits the list it receives changes this object
        /// directly.
        /// </summary>
        private void TriggerUpdatedTagsEvent()
        {
            try
            {
                if (UpdatedTagsEvent != null)
                {
                    UpdatedTagsEvent(this, new UpdatedTagsEventArgs(_tagList));
                }
            }
            catch (Exception ex)
            {
                throw new TxnException(Message.GetOperatorText(Message.OperatorMessageID.TAGSOBJECT_DELEGATE_ERROR) + ": " + ex.Message, ex.GetType().Name);
            }
        }
        /// <summary>
        /// Produces the bare &lt;TagList&gt; fragment expected by the string constructor and
        /// SetSerializeTags: no XML declaration, no xmlns attributes, and no indentation or line
        /// breaks.
        /// </summary>
        public string Serialize()
        {
            try
            {
                BareBonesTagList outList = new BareBonesTagList();
                outList.TagList = _tagList;
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.OmitXmlDeclaration = true;
                settings.NewLineHandling = NewLineHandling.None;
                settings.Indent = false;
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                // An empty prefix mapped to an empty namespace stops the serializer from writing
                // the default xsi and xsd declarations on the root.
                ns.Add("", "");
                using (StringWriter textWriter = new StringWriter())
                {
                    XmlWriter xmlWriter = XmlWriter.Create(textWriter, settings);
                    XmlSerializer serializer = new XmlSerializer(typeof(BareBonesTagList));
                    serializer.Serialize(xmlWriter, outList, ns);
                    // Flush is needed before reading the StringWriter, because the XmlWriter is
                    // not disposed and may still be holding output.
                    xmlWriter.Flush();
                    return textWriter.ToString();
                }

            }
            catch (Exception ex)
            {
                throw new TxnException(ex.Message, ex.GetType().Name);
            }
        }




        #region emv tags

        /// <summary>
        /// An EMV tag is a uniquely identified data object, which is implemented
        /// as value stored in memory.
        /// 
        /// <para>
        /// Tags are identified by their tag number (also known as Data Object List (DOL)
        /// item numbers). The byte length of a tag's stored value is known as the 
        /// tag length.
        /// </para>
        /// </summary>
        public enum EmvElement
        {
            ///<summary>
            /// Application Identifier (AID) - card
            /// </summary>
            [Description ("AID")]
            t4F_AID = 0x4F,

            ///<summary>
            /// Application Label
            /// </summary>
            [Description("Application Label")]
            t50_APP_LABEL = 0x50,

            ///<summary>
            ///   Track 2 Equivalent Data (Contains the data elements of track 2
            /// (ISO 7813), including the Primary Account Number (PAN), 
            /// Expiry Date, and for Discretionary Data defined by card issuer, 
            /// excluding Start Sentinel, End Sentinel and Longitudinal 
            /// Redundancy Check (LRC))
            /// </summary>
            [Description("Track 2 Equivalent Data")]
            t57_TRACK2_DATA = 0x57,

            /// <summary>
            /// Application Primary Account Number (PAN)
            /// </summary>
            [Description("Application PAN")]
            t5A_APP_PAN = 0x5A,

            /// <summary>
            /// 71 Issuer Script
            /// </summary>
            [Description("71 Issuer Script")]
            t71_ISSUER_SCRIPT = 0x71,

            /// <summary>
            /// 72 Issuer Script
            /// </summary>
            [Description("72 Issuer Script")]
            t72_ISSUER_SCRIPT = 0x72,

            /// <summary>
            /// Application Interchange Profile (AIP)
            ///  - 2 bytes
            /// </summary>
            [Description("Application Interchange Profile")]
            t82_AIP = 0x82,

            /// <summary>
            /// DF Name - card FID
            /// </summary>
            [Description("Dedicated Filename")]
            t84_DEDICATED_FILENAME = 0x84,
            
            /// <summary>
            /// Approval Code
            /// </summary>
            [Description("Approval Code")]
            t89_APPROVAL_CODE = 0x89,

            /// <summary>
            /// Authorisation Response Code
            /// </summary>
            [Description("Authorization Response Code")]
            t8A_AUTH_RESPONSE_CODE = 0x8A,
            

            /// <summary>
            /// Issuer Authentication Data
            ///  - up to 32 bytes
            /// </summary>
            [Description("Issuer Authorization Data")]
            t91_ISSUER_AUTH_DATA = 0x91,
            


            /// <summary>
            /// Terminal Verification Results (TVR)
            ///  - 5 bytes
            /// </summary>
            [Description("Terminal Verification Result")]
            t95_TVR = 0x95,

            /// <summary>
            /// Transaction Date - yyMMdd
            /// </summary>
            [Description("Transaction Date")]
            t9A_TRANSACTION_DATE = 0x9A,
         
            /// <summary>
            /// Transaction Status Information (TSI)
            ///  - 2 bytes
            /// </summary>
            [Description("Transaction Status Indicator")]
            t9B_TSI = 0x9B,

            /// <summary>
            /// Transaction Type
            /// </summary>
            [Description("EMV Transaction Type")]
            t9C_EMV_TXN_TYPE = 0x9C,
            /// <summary>
            /// Cardholder Name
            /// </summary>
            [Description("Cardholder Name")]
            t5F20_CARDHOLDER_NAME = 0x5F20,
            /// <summary>
            /// Expiry Date
            /// </summary>
            [Description("Expiry Date")]
            t5F24_EXPIRY_DATE = 0x5F24,
            /// <summary>
            /// Application Effective Date
            /// </summary>
            [Description("Application Effective Date")]
            t5F25_APP_EFFECT_DATE = 0x5F25,
            /// <summary>
            /// Issuer Country Code
            /// </summary>
            [Description("Issuer Country Code")]
            t5F28_ISSUER_COUNTRY_CODE = 0x5F28,
            /// <summary>
            /// Transaction Currency
            /// </summary>
            [Description("Currency Code")]
            t5F2A_CURRENCY_CODE = 0x5F2A,
            /// <summary>
            /// Service Code
            /// </summary>
            [Description("Service Code")]
            t5F30_SERVICE_CODE = 0x5F30,
            /// <summary>
            /// Application PAN Sequence number
            /// </summary>
            [Description("Application PAN Sequence Number")]
            t5F34_APP_PAN_SEQ_NUMBER = 0x5F34,

            /// <summary>
            /// Amount, Authorised (Numeric) - 6 bytes
            /// </summary>
            [Description("Primary Amount")]
            t9F02_PRIMARY_AMOUNT = 0x9F02,

            /// <summary>
            /// Amount, Other (Numeric) - 6 bytes
            /// </summary>
            [Description("Secondary Amount")]
            t9F03_SECONDARY_AMOUNT = 0x9F03,

            /// <summary>
            /// Application Identifier (AID) - terminal
            /// </summary>
            [Description("Terminal AID")]
            t9F06_AID_TERMINAL = 0x9F06,

            /// <summary>
            /// Application Usage Control
            ///  - 2 bytes
            /// </summary>
            [Description("Application Usage Control")]
            t9F07_APPLICATION_USAGE_CONTROL = 0x9F07,

            /// <summary>
            /// Application Version Number (card)
            ///  - 2 bytes
            /// </summary>
            [Description("ICC Application Version Number")]
            t9F08_ICC_APP_VERSION_NUMBER = 0x9F08,

            /// <summary>
            /// Application Version Number (terminal)
            ///  - 2 bytes
            /// </summary>
            [Description("ICC Application Version Number")]
            t9F09_ICC_APP_VERSION_NUMBER = 0x9F09,

            /// <summary>
            /// Issuer Action Code - Default
            ///  - 5 bytes
            /// </summary>
            [Description("Issuer Action Code - Default")]
            t9F0D_IAC_DEFAULT = 0x9F0D,

            /// <summary>
            /// Issuer Action Code - Denial
            ///  - 5 bytes
            /// </summary>
            [Description("Issuer Action Code - Denial")]
            t9F0E_IAC_DENIAL = 0x9F0E,

            /// <summary>
            /// Issuer Action Code - Online
            ///  - 5 bytes
            /// </summary>
            [Description("Issuer Action Code - Online")]
            t9F0F_IAC_ONLINE = 0x9F0F,
          
            /// <summary>
            /// Issuer Application Data
            /// </summary>
            [Description("Issuer Application Data")]
            t9F10_ISSUER_APP_DATA = 0x9F10,
            /// <summary>
            /// Codetable index of card as chosen by card issuer
            /// </summary>
            [Description("Issuer Codetable")]
            t9F11_ISSUER_CODETABLE = 0x9F11,
            /// <summary>
            /// Application Preferred Name
            /// </summary>
            [Description("Application Preferred Name")]
            t9F12_APP_PREFERRED_NAME = 0x9F12,

            /// <summary>
            /// Terminal Country Code
            ///  - 2 bytes
            /// </summary>
            [Description("Terminal Country Code")]
            t9F1A_TERMINAL_COUNTRY_CODE = 0x9F1A,

            /// <summary>
            /// Interface Device (IFD) serial number - terminal
            /// </summary>
            [Description("Interface Device Serial Number")]
            t9F1E_IFD_SERIAL_NUMBER = 0x9F1E,

            /// <summary>
            /// Transaction Time HH:mm:sss
            /// </summary>
            [Description("Transaction Time")]
            t9F21_TRANSACTION_TIME = 0x9F21,


            /// <summary>
            /// Application Cryptogram (Visa - AAC, TC or ARQC)
            /// </summary>
            [Description("Cryptogram")]
            t9F26_CRYPTOGRAM = 0x9F26,

            /// <summary>
            /// Cryptogram Information Data (Visa - CID)
            /// </summary>
            [Description("Cryptogram Information Data")]
            t9F27_CRYPTO_INFO_DATA = 0x9F27,

            /// <summary>
            /// Terminal Capabilities
            ///  - 3 bytes
            /// </summary>
            [Description("EMV Terminal Capabilities")]
            t9F33_TERMINAL_CAPABILITIES = 0x9F33,

            /// <summary>
            /// Cardholder Verification Method (CVM) used
            ///  - 3 bytes
            /// </summary>
            [Description("Cardholder Verification Method")]
            t9F34_CVM = 0x9F34,

            /// <summary>
            /// Terminal Type
            /// </summary>
            [Description("EMV Terminal Type")]
            t9F35_TERMINAL_TYPE = 0x9F35,

            /// <summary>
            /// Application Transaction Counter
            ///  - 2 bytes
            /// </summary>
            [Description("Application Transaction Counter")]
            t9F36_ATC = 0x9F36,

            /// <summary>
            /// Unpredictable Number (random)
            ///  - 4 bytes
            /// </summary>
            [Description("Unpredictable Number")]
            t9F37_UNPREDICTABLE_NUMBER = 0x9F37,

            /// <summary>
            /// POS entry mode
            /// </summary>
            [Description("POS Entry Mode")]
            t9F39_POS_ENTRY_MODE = 0x9F39,

            /// <summary>
            /// Additional Terminal Capabilities
            /// </summary>
            [Description("Additional Terminal Capabilities")]
            T9F40_ADDITIONAL_TERMINAL_CAPABILITIES = 0x9F40,

            /// <summary>
            /// Transaction Sequence Counter
            /// </summary>
            [Description("Transaction Sequence Counter")]
            t9F41_TRANSACTION_SEQUENCE_COUNTER = 0x9F41,

            /// <summary>
            /// Issuer Script Results
            /// </summary>
            [Description("Issuer Script Results")]
            t9F5B_ISSUER_SCRIPT_RESULTS = 0x9F5B,

            /// <summary>
            /// Visa Terminal Transaction Qualifiers
            /// </summary>
            [Description("Visa Terminal Transaction Qualifiers")]
            t9F66_VISA_TTQ = 0x9F66,

            /// <summary>
            /// Visa Card Transaction Qualifiers
            /// </summary>
            [Description("Visa Card Transaction Qualifiers")]
            t9F6C_VISA_CTQ = 0x9F6C,

            /// <summary>
            /// Proprietary Data
            /// </summary>
            [Description("Proprietary Data")]
            t9F6E_PROPRIETARY_BRAND_DATA = 0x9F6E,

            /// <summary>
            /// Visa Customer Exclusive Data including Form Factor Indicator
            /// </summary>
            [Description("Visa Customer Exclusive Data")]
            t9F7C_VISA_CUSTOMER_EXCLUSIVE_DATA = 0x9F7C,



            /// <summary>
            /// Proprietary tag - Min MagStripe Data sent in Auth
            /// </summary>
            [Description("Proprietary Tag")]
            tDF53_PROPRIETARY_TAG = 0xdf53,

            /// <summary>
            /// Proprietary tag - Min MagStripe Data sent in Clearing
            /// </summary>
            [Description("Proprietary Tag")]
            tDF54_PROPRIETARY_TAG = 0xdf54,

            /// <summary>
            /// Proprietary tag - Indicates if Unique DUKPT is supported
            /// </summary>
            [Description("Proprietary Tag")]
            tDF55_PROPRIETARY_TAG = 0xdf55,

            /// <summary>
            /// Proprietary tag - Expiry Time For Pre Auth Txn
            /// </summary>
            [Description("Proprietary Tag")]
            tDF56_PROPRIETARY_TAG = 0xdf56,

            /// <summary>
            /// Proprietary tag - Token Type
            /// </summary>
            [Description("Proprietary Tag")]
            tDF57_PROPRIETARY_TAG = 0xdf57,

            /// <summary>
            /// Proprietary Tag -    Tells terminal to log all transactions locally in a transaction file
            /// </summary>
            [Description("Proprietary Tag")]
            tDF58_PROPRIETARY_TAG = 0xdf58,

            /// <summary>
            /// Proprietary Tag -    Link Start UID (to know what contactless device was completed)
            /// </summary>
            [Description("Proprietary Tag")]
            tDF59_PROPRIETARY_TAG = 0xdf59,



            /// <summary>
            /// Previous cryptogram, kept when a new cryptogram is set
            /// </summary>
            [Description("1st Cryptogram")]
            t19F26_1ST_CRYPTOGRAM = 0x19F26,

            /// <summary>
            /// Previous cryptogram information data, kept when new data is set
            /// </summary>
            [Description("1st Cryptogram Information Data")]
            t19F27_1ST_CRYPTO_INFO_DATA = 0x19F27,

            
        }
        #endregion

        #region Private Elements
        /// <summary>
        /// Numeric IDs of the private elements. They share their number range with EMV tags, so
        /// only the IsPrivateElement flag tells the two apart once an item is stored.
        /// </summary>
        public enum PrivateElement
        {
            /// <summary>
            /// The requested command -- 1 byte numeric
            /// </summary>
            [Description("Command")]
            T001_COMMAND = 0x01,
            /// <summary>
            /// The pinpad EMV application version
            /// </summary>
            [Description("PINPad EMV Application Version")]
            T002_PINPAD_EMV_APPLICATION_VERSION = 0x02,
            /// <summary>
            /// Specifies how transaction data was inputted of originated from
            /// </summary>
            [Description("Data Origin")]
            T003_DATA_ORIGIN = 0x03,
            /// <summary>
            /// Date and time from the PinPad (YYYYMMDDHHMMSS)
            /// </summary>
            [Description("DataTime")]
            T004_DATETIME = 0x04,
            /// <summary>
            /// Specifies the pre-determined maximum time the pinpad should prompt before timing out
            /// </summary>
            [Description("Timeout")]
            T005_TIMEOUT = 0x05,
            /// <summary>
            /// The requested terminalID that should be used on the transaction -- 8 byte ascii
            /// </summary>
            [Description("Terminal ID")]
            T006_TERMINAL_ID = 0x06,
            /// <summary>
            /// The requested card entry types that are allowed (bitmask)
            /// </summary>
            [Description("Allowed Input Type")]
            T007_ALLOWED_INPUT_TYPE = 0x07,
            /// <summary>
            /// Specifies the needed parameters checksum.  TMS should run update needed parameters in respsonse
            /// </summary>
            [Description("Parameters Checksum")]
            T008_PARAMETERS_CHECKSUM = 0x08,
            /// <summary>
            /// The slot number that was used for the transaction
            /// </summary>
            [Description("Slot")]
            T009_SLOT = 0x09,
            /// <summary>
            /// The result code for the transaction
            /// </summary>
            [Description("Result code")]
            T00A_RESULT_CODE = 0x0A,
            /// <summary>
            /// The card's RID
            /// </summary>
            [Description("RID")]
            T00B_RID = 0x0B,

            /// <summary>
            /// The Password for remote management
            /// </summary>
            [Description("Password")]
            T00C_PASSWORD = 0x0C,

            /// <summary>
            /// The AID cotains the application identifier
            /// </summary>
            [Description("AID")]
            T00D_AID = 0x0D,

            /// <summary>
            /// The serial number of the pinpad
            /// </summary>
            [Description("PINPad Serial number")]
            T00E_PINPAD_SERIAL_NUMBER = 0x0E,

            /// <summary>
            /// A Description
            /// </summary>
            [Description("Description")]
            T00F_DESCRIPTION = 0x0F,

            /// <summary>
            /// Application Selection Indicator - 02 ( /P ) force cardholde selection in case of multiple applications on card
            /// the cardholder should be asked to select the application to be used
            /// </summary>
            [Description("ASI - Application Selection Indicator")]
            T010_APPLICATION_SELECTION_INDICATOR = 0x10,

            /// <summary>
            /// The CA Public key Exponent
            /// </summary>
            [Description("CA Public Key Exponent")]
            T011_CAPK_EXPONENT = 0x11,

            /// <summary>
            /// The CA Public key Modulus
            /// </summary>
            [Description("CA Public Key Modulus")]
            T012_CAPK_MODULUS = 0x12,

            /// <summary>
            /// The CA Public key Expiry date
            /// </summary>
            [Description("CA Public Key Expiry Date")]
            T013_CAPK_EXPIRY_DATE = 0x13,
            /// <summary>
            /// The CA Public key Hash
            /// </summary>
            [Description("CA Public Key Hash")]
            T014_CAPK_HASH = 0x14,

            /// <summary>
            /// Target Telium Application type can be 0-ready to get request, 1=Direct_MSR,2=Direct_CT ,3=Direct_CTLESS,4=RSP_CTLESS
            /// </summary>
            [Description("Target Telium Application Type")]
            T015_TARGET_TELIUM_APPLICATION_TYPE = 0x15,

            /// <summary>
            /// Internal Error Code
            /// </summary>
            [Description("Evtetec Error Code")]
            T016_EVTETEC_ERROR_CODE = 0x16,

            /// <summary>
            /// PC (Dll) software version
            /// </summary>
            [Description("PC (Dll) software version")]
            T017_PC_SOWTWARE_VERSION = 0x17,

            /// <summary>
            /// After Transaction in Read card return to 0-ready received,return to TeliumApplicationType 
            /// </summary>
            [Description("Return to Telium Application Type")]
            T018_RETURN_TO_ELIUM_APPLICATION_TYPE = 0x18,

            /// <summary>
            /// At read transaction file flag to show if another record exists besides this one
            /// </summary>
            [Description("Another record exists flag")]
            T019_ANOTHER_RECORD_EXISTS_FLAG = 0x19,

            /// <summary>
            /// Send message from POS using T021-T026
            /// </summary>
            [Description("Send Message from POS flag")]
            T01A_SEND_MESSAGE_FROM_POS_FLAG = 0x1a,

            /// <summary>
            /// Display message on PinPad screen: Line 1
            /// </summary>
            [Description("Message Line 1")]
            T01B_MESSAGE_LINE_1 = 0x1b,
            /// <summary>
            /// Display message on PinPad screen: Line 2
            /// </summary>
            [Description("Message Line 2")]
            T01C_MESSAGE_LINE_2 = 0x1c,
            /// <summary>
            /// Display message on PinPad screen: Line 3
            /// </summary>
            [Description("Message Line 3")]
            T01D_MESSAGE_LINE_3 = 0x1d,
            /// <summary>
            /// Display message on PinPad screen: Line 4
            /// </summary>
            [Description("Message Line 4")]
            T01E_MESSAGE_LINE_4 = 0x1e,
            /// <summary>
            /// Display message on PinPad screen: Line 5
            /// </summary>
            [Description("Message Line 5")]
            T01F_MESSAGE_LINE_5 = 0x1f,
            /// <summary>
            /// Display message on PinPad screen: Line 6
            /// </summary>
            [Description("Message Line 6")]
            T020_MESSAGE_LINE_6 = 0x20,
            /// <summary>
            /// Display message on PinPad: message_code is code of message no need to use messages sent by POS
            /// </summary>
            [Description("Message Code")]
            T021_MESSAGE_CODE = 0x21,

            /// <summary>
            /// After TMS transaction, need to know how many blocks to send
            /// </summary>
            [Description("Block Number")]
            T022_BLOCK_NUMBER = 0x22,

            /// <summary>
            /// SHVA Time of transaction
            /// </summary>
            [Description("Shva Time")]
            T023_SHVATIME = 0x23,

            /// <summary>
            /// Token Type: 0=Token else (P)AN token
            /// </summary>
            [Description("Token Type")]
            T024_TOKEN_TYPE = 0x24,

            /// <summary>
            /// Model name of the device
            /// </summary>
            [Description("Model Name")]
            T025_MODEL_NAME = 0x25,

            [Description("Is Cless Device")]
            T026_IS_CLESS_DEVICE = 0x26,

            /// <summary>
            /// Folder Name of File to download
            /// </summary>
            [Description("Folder Name")]
            T027_FOLDER_NAME = 0x27,

            /// <summary>
            /// ECR Number
            /// </summary>
            [Description("ECR Number")]
            T028_ECR_NUMBER = 0x28,

            /// <summary>
            /// Action - 0=parameter update only, 1=parameters and software update
            /// </summary>
            [Description("Action")]
            T029_ACTION = 0x29,

            /// <summary>
            /// File Session Number
            /// </summary>
            [Description("File Session number")]
            T02A_FILE_SESSION_NUMBER = 0x2A,

            /// <summary>
            /// 1 byte - bitmask - 00000001 for tms available,00000010 for waiting for client attention
            /// </summary>
            [Description("Device Status")]
            T02B_DEVICE_STATUS = 0x2B,

            /// <summary>
            /// 2 bytes to show which fields are marked as Manaul fields from POS
            /// </summary>
            [Description("Manual Input Type Vector")]
            T02C_MANUAL_INPUT_TYPE_VECTOR = 0x2C,

            /// <summary>
            /// To be used by the POS 'as is'
            /// </summary>
            [Description("Message Code 2")]
            T02D_MESSAGE_CODE_2 = 0x2D,
            /// <summary>
            /// To be used by the POS 'as is'
            /// </summary>
            [Description("Message Code 3")]
            T02E_MESSAGE_CODE_3 = 0x2E,
            /// <summary>
            /// 1 byte numeric - 0 for direct connection, 1 for Linux ECR, 2 for USB, 3 for Serial port, 4 for ethernet
            /// </summary>
            [Description("Communication Method")]
            T02F_COMMUNICATION_METHOD = 0x2F,
            /// <summary>
            /// Application type if needed
            /// </summary>
            [Description("AppType")]
            T030_APPLICATION_TYPE = 0x30,
            /// <summary>
            /// Amount to add on card (bounceback)
            /// </summary>
            [Description("Amount")]
            T031_AMOUNT = 0x31,
            /// <summary>
            /// Application string if needed
            /// </summary>
            [Description("AppString")]
            T032_APPLICATION_STRING = 0x32,
            /// <summary>
            /// 1 byte binary - Request ID
            /// </summary>
            [Description("RequestId")]
            T033_REQUEST_ID = 0x33,
            /// <summary>
            /// 1 byte binary - Sender,format like Type=PINPAD
            /// </summary>
            [Description("Sender Telium Application type")]
            T034_SENDER_TELIUM_APPLICATION_TYPE = 0x34,
            /// <summary>
            /// Encrypted PAN - ascii formatted
            /// </summary>
            [Description("Encrypted PAN")]
            T035_ENCRYPTED_PAN = 0x35,
            /// <summary>
            /// Format YYYYMMDDhhmmss
            /// </summary>
            [Description("PINPad Date Time")]
            T036_PINPAD_DATETIME = 0x36,
            /// <summary>
            /// 1 byte binary - reponse from CheckModeReq PaCom
            /// </summary>
            [Description("Terminal State")]
            T037_TERMINAL_STATE = 0x37,
            /// <summary>
            /// 1 byte binary - reponse from CheckModeReq PaCom
            /// </summary>
            [Description("Terminal State Status")]
            T038_TERMINAL_STATE_STATUS = 0x38,
            [Description("Authorization Telium Application Type")]
            T039_AUTHORIZATION_TELIUM_APPLICATION_TYPE = 0x39,
            [Description("Authorization Telium Service Number")]
            T03A_AUTHORIZATION_TELIUM_SERVICE_NUMBER = 0x3A,
            [Description("Authorization Communication Status")]
            T03B_AUTHORIZATION_COMMUNICATION_STATUS = 0x3B,
            [Description("Block Idle Swipe")]
            T03C_BLOCK_IDLE_SWIPE = 0x3C,
            [Description("Filename")]
            T03D_FILENAME= 0x3D,
            [Description("File Size")]
            T03E_FILESIZE = 0x3E,
            [Description("File block data")]
            T03F_FILE_BLOCK_DATA = 0x3F,
            [Description("Track1")]
            T040_TRACK1 = 0x40,
            [Description("Track2")]
            T041_TRACK2 = 0x41,
            [Description("Track3")]
            T042_TRACK3 = 0x42,
            [Description("Error Description")]
            T043_ERROR_DESCRIPTION = 0x43,
            [Description("Ashrait Decision 1")]
            T044_ASHRAIT_DECISION_1 = 0x44,
            [Description("Ashrait Decision 2")]
            T045_ASHRAIT_DECISION_2 = 0x45,
            /// <summary>
            /// 1 byte numeric. 0=pin not filled (online), 1= pin ok (offline or online) not used anymore. we use t9f34
            /// </summary>
            [Description("PIN Status")]
            T046_PIN_STATUS = 0x46,
            /// <summary>
            /// 1 byte numeric. 0=NO, 1=yes
            /// </summary>
            [Description("Is Card inside")]
            T047_IS_CARD_INSIDE = 0x47,
            [Description("File Number")]
            T048_FILE_NUMBER = 0x48,
            [Description("Total Number of files")]
            T049_TOTAL_NUMBER_OF_FILES = 0x49,
            [Description("PINPad Parameters Vector")]
            T04A_PINPAD_PARAMETERS_VECTOR = 0x4A,
            /// <summary>
            /// When user requests to return last transaction, this holds the last transaction's pan
            /// </summary>
            [Description("PAN")]
            T04B_PAN = 0x4B,
            /// <summary>
            /// When user requests to return last transaction, this holds the last transaction's expiration date
            /// </summary>
            [Description("Expiration Date")]
            T04C_EXPIRATION_DATE = 0x4C,

            [Description("Fallback Reason")]
            T04D_FALLBACK_REASON = 0x4d,

            /// <summary>
            /// Indicates that the chip card removal should not be a part of the transaction,
            /// it will only be removed after approval screen is presented (after Arc request is sent)
            /// </summary>
            [Description("Skip Card Removal")]
            T04E_SKIP_CARD_REMOVAL = 0x4e,

            /// <summary>
            /// Indicator to present the transaction declined message
            /// </summary>
            [Description("Skip Transaction Declined Message")]
            T04F_SKIP_TRANSACTION_DECLINED_MESSAGE = 0x4f,

            /// <summary>
            /// Contactless application version
            /// </summary>
            [Description("Cless Application Version")]
            T050_CLESS_APPLICATION_VERSION = 0x50,

            /// <summary>
            /// Contactless Application Status
            /// </summary>
            [Description("Cless Application Status")]
            T051_CLESS_APPLICATION_STATUS = 0x51,

            /// <summary>
            /// PINPad application status
            /// </summary>
            [Description("PINPad Application Status")]
            T052_PINPAD_APPLICATION_STATUS = 0x52,

            /// <summary>
            /// Applicable only when we don't support given currency exponent
            /// </summary>
            [Description("Currency String")]
            T053_CURRENCY_STRING = 0x53,

            /// <summary>
            /// Applicable only when we don't support given currency exponent
            /// </summary>
            [Description("Currency Exponent")]
            T054_CURRENCY_EXPONENT = 0x54,

            [Description("Ashrait Decision 3")]
            T055_ASHRAIT_DECISION_3 = 0x55,

            [Description("Keypad enabled vector")]
            T056_KEYPAD_ENABLED_VECTOR = 0x56,

            [Description("Packet direction")]
            T057_PACKET_DIRECTION = 0x57,

            [Description("Zip code")]
            T058_ZIP_CODE = 0x58,

            [Description("ID Number")]
            T059_ID_NUMBER = 0x59,

            [Description("CVV")]
            T05A_CVV= 0x5A,

            [Description("Display language")]
            T05B_DISPLAY_LANGUAGE = 0x5B,

            [Description("Pinpad decision")]
            T05C_PINPAD_DECISION = 0x5C,

            [Description("Vehicle number")]
            T05D_VEHICLE_NUMBER = 0x5D,

            [Description("Ashrait decision decline offline")]
            T05E_ASHRAIT_DECISION_DECLINE_OFFLINE = 0x5E,

            [Description("Ashrait decision card blocked")]
            T05F_ASHRAIT_DECISION_CARD_BLOCKED = 0x5F,

            [Description("Ashrait decision above ceiling")]
            T060_ASHRAIT_DECISION_ABOVE_CEILING = 0x60,

            [Description("Ashrait decision force")]
            T061_ASHRAIT_DECISION_FORCE = 0x61,

            [Description("Ashrait decision random")]
            T062_ASHRAIT_DECISION_RANDOM = 0x62,

            [Description("Sound Options")]
            T063_SOUND_OPTIONS = 0x63,

            [Description("Pinpad Parameters Type")]
            T064_PINPAD_PARAMETERS_TYPE = 0x64,

            [Description("Skip Transaction Approved Message")]
            T065_SKIP_TRANSACTION_APPROVED_MESSAGE = 0x65,
            /// <summary>
            /// In download we hold number of blocks to send
            /// </summary>
            [Description("Number of blocks")]
            T066_NUMBER_OF_BLOCKS = 0x66,
            /// <summary>
            /// In Downloadfile this holds the size of the block to send
            /// </summary>
            [Description("Size of block")]
            T067_SIZE_OF_BLOCK = 0x67,
            /// <summary>
            /// During TMS we check if we are in transaction or not
            /// </summary>
            [Description("PA State")]
            T068_PA_STATE = 0x68,

            /// <summary>
            /// Server sends this tag to tell the caller not to present messages,
            /// but instead, wait until the transaction is completed (swipe card, etc.)
            /// </summary>
            [Description("Wait for Finish Transaction")]
            T069_WAIT_FOR_FINISH_TRANSACTION = 0x69,
        }
        #endregion
    }
}
