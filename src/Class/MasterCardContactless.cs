/*
 * Plain settings holder; TACode starts null and both flags false.
 */
namespace EvviZo.Class
{
  public class MasterCardContactless
  {
    public bool MStripe { get; set; }
    public bool MChip { get; set; }

    public TAC TACode { get; set; }

    public MasterCardContactless()
    {
    }
  }
}
