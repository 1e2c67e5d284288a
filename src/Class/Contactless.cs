/*
 * Holds the settings for one contactless application identifier, such as limits, capability
 * strings and terminal action codes, and checks them before use. The constructor supplies an empty
 * TAC holder and turns on Enable and EnablePartialSelection. Validate then uppercases and checks
 * the hex fields, throwing TxnException at the first failure, and ToString supplies the label that
 * ends every error message.
 */
namespace EvviZo.Class
{
    public class Contactless
    {
        public string ID { get; set; }
        public TxnObject.TxnClass CardType { get; set; }
        public bool EnablePartialSelection { get; set; }
        public bool Enable { get; set; }
        public string FloorLimit { get; set; }
        public string CVMLimit { get; set; }
        public string TransactionLimit { get; set; }
        public TAC TACode { get; set; }
        public string VisaTTQ { get; set; }
        public string PayPassMagstripeVersionNumber { get; set; }
        public string AppVersion { get; set; }
        public string UDOLDefault { get; set; }
        public string Capabilities { get; set; }
        public string AdditionalTerminalCapabilities { get; set; }

        public Contactless()
        {
            // Creating the holder here lets Validate read its three code fields without first
            // checking TACode itself.
            TACode = new TAC();
            EnablePartialSelection = true;
            Enable = true;
        }

        public void SetDefaultValues()
        {
        }

        public override string ToString()
        {
            // For example, an ID of "AB12" gives "AB12 EMV Contactless AID".
            return string.Format("{0} EMV Contactless AID", ID);
        }

        public void Validate()
        {
            // Only uppercase hex digits match, and "+" needs at least one character. AppVersion
            // and the codes are uppercased before matching, but ID is not, so a lowercase ID fails
            // here.
            var regex = new System.Text.RegularExpressions.Regex("^[A-F0-9]+$");

            // The length is tested before the pattern so an empty ID gets its own message instead
            // of the invalid-character one.
            if (ID.Length == 0)
            {
                throw new TxnException("AID is empty for " + ToString());
            }
            if (!(regex).IsMatch(ID))
            {
                throw new TxnException("AID has invalid character(s) for " + ToString());
            }
            // Only identifiers starting with A000000003 skip the version and action code checks.
            if (!ID.StartsWith("A000000003", System.StringComparison.Ordinal))
            {
                // The uppercased value is written back to the property, so "0a1b" is stored as
                // "0A1B" and then passes both checks.
                AppVersion = AppVersion.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
                if (AppVersion.Length != 4)
                {
                    throw new TxnException("AppVersion is incorrect length for " + ToString());
                }
                if (!(regex).IsMatch(AppVersion))
                {
                    throw new TxnException("AppVersion has invalid character(s) for " + ToString());
                }

                // Each code must be exactly ten hex characters. Since checking stops at the first
                // failure, fields checked earlier may already have been rewritten in uppercase
                // when an exception is thrown.
                TACode.TACDefault = TACode.TACDefault.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
                if (TACode.TACDefault.Length != 10)
                {
                    throw new TxnException("TACDefault is incorrect length for " + ToString());
                }
                if (!(regex).IsMatch(TACode.TACDefault))
                {
                    throw new TxnException("TACDefault has invalid character(s) for " + ToString());
                }

                TACode.TACDenial = TACode.TACDenial.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
                if (TACode.TACDenial.Length != 10)
                {
                    throw new TxnException("TACDenial is incorrect length for " + ToString());
                }
                if (!(regex).IsMatch(TACode.TACDenial))
                {
                    throw new TxnException("TACDenial has invalid character(s) for " + ToString());
                }

                TACode.TACOnline = TACode.TACOnline.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
                if (TACode.TACOnline.Length != 10)
                {
                    throw new TxnException("TACOnline is incorrect length for " + ToString());
                }
                if (!(regex).IsMatch(TACode.TACOnline))
                {
                    throw new TxnException("TACOnline has invalid character(s) for " + ToString());
                }
            }
        }
    }
}
