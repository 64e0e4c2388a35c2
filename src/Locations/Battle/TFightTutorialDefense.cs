/*
 * A realtime fight with no behaviour of its own beyond FightRealtime.
 */
namespace Locations.Battle
{
  public class TFightTutorialDefense : FightRealtime
  {
    public TFightTutorialDefense(TFightContext info)
      : base(info)
    {
    }
  }
}
