namespace EvviZo.Class
{
    /// <summary>
    /// Terminal action codes: default, denial and online, each ten hex characters.
    /// </summary>
    public class TAC
    {
        public string TACDefault { get; set; }
        public string TACDenial { get; set; }
        public string TACOnline { get; set; }
    }
}
