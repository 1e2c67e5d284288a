namespace EvviZo.Class
{
    /// <summary>
    /// A stored transaction handed to a host's settlement.
    /// </summary>
    public class TxnRecord
    {
    }
}
