/*
 * SetDefaultValues fills the three settings, and Validate throws TxnException when SerialCommPort
 * is null or empty; the tests show that exception reaching the caller of Open.
 */
namespace EvviZo.Class
{
    /// <summary>
    /// PIN pad settings, written inside the CTESettings file.
    /// </summary>
    public class PINPad
    {
        public bool UsePing { get; set; }
        public string SerialCommPort { get; set; }
        public bool KeepPortOpen { get; set; }

        public override string ToString()
        {
            return "PIN Pad Settings";
        }

        public void SetDefaultValues()
        {
            UsePing = false;
            SerialCommPort = "COM1";
            KeepPortOpen = true;
        }

        public void Validate()
        {
            if (string.IsNullOrEmpty(SerialCommPort))
                throw new TxnException("PINPad SerialCommPort field is empty");
        }
    }
}
