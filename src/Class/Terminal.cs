/*
 * Holds a payment terminal's configuration as settable properties and checks one of them before
 * use. The constructor only creates the builder and seeds the proprietary tag list with two IDs.
 * The caller has to call SetDefaultValues to fill in the capability strings, the PIN timer and the
 * feature flags. Validate reads PinEntryTimer, so it should run after the defaults or caller
 * values are set.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace EvviZo.Class
{
    public class Terminal
    {
        private StringBuilder data;

        #region Properties
        public string ID { get; set; }
        public string Type { get; set; }
        public string Capabilities { get; set; }
        public string AdditionalTerminalCapabilities { get; set; }
        public string MerchantNameAndLocation { get; set; }
        public string MerchantCategoryCode { get; set; }
        public string CountryCode { get; set; }
        public string EmptyCandidateListFallbackFlag { get; set; }
        public int PinEntryTimer { get; set; }
        public string DefaultCurrencyCode { get; set; }
        public bool EnableEMV { get; set; }
        public List<string> ProprietaryTags { get; set; }
        public bool EnableContactless { get; set; }
        public bool EnableDebitCashback { get; set; }

        #endregion

        #region Public Methods
        public Terminal()
        {
            data = new StringBuilder();
            ProprietaryTags = new List<string>();
            // These two entries are added only here, and SetDefaultValues leaves the list alone,
            // so a reset keeps them.
            ProprietaryTags.Add("DF51");
            ProprietaryTags.Add("DF52");
        }

        public override string ToString()
        {
            return data.ToString();
        }

        /// <summary>
        /// Set the Default Values when the Terminal Class has been created
        /// </summary>
        public void SetDefaultValues()
        {
            ID = "";
            Type = "";
            Capabilities = "E0B8C8";
            AdditionalTerminalCapabilities = "6000F0F001";
            MerchantNameAndLocation = "";
            MerchantCategoryCode = "";
            CountryCode = "";
            EmptyCandidateListFallbackFlag = "";
            // Without this call PinEntryTimer stays at its int default of 0, and Validate throws
            // on it.
            PinEntryTimer = 60;
            DefaultCurrencyCode = "";
            EnableEMV = true;
            EnableContactless = false;
            EnableDebitCashback = false;
        }

        /// <summary>
        /// Run simple business rules for terminal transaction values
        /// </summary>
        public void Validate()
        {

            // Only 0 and values of 120 or more are rejected, so the default 60 passes while 120
            // throws.
            if (PinEntryTimer == 0) 
            { 
                throw new TxnException("PinEntryTimeout has an invalid value"); 
            }
            if (PinEntryTimer >= 120)
            { 
                throw new TxnException("PinEntryTimeout must be less than " + 120 + " (seconds)"); 
            }
        }



        #endregion
    }
}
