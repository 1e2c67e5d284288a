/*
 * Plain settings holder; the empty constructor leaves each property at its type default, so
 * strings start null.
 */
namespace EvviZo.Class
{
  public class InteracContactless
  {
    public bool EnableFlash { get; set; }
    public int ReceiptRequiredAmount { get; set; }
    public string TACDefault { get; set; }
    public string TACDenial { get; set; }
    public string TACOnline { get; set; }

    public InteracContactless()
    {
       }
  }
}
