/*
 * Empty base type for shop lot data such as BaseLotEntity and TimeLotEntity.
 */
namespace UI.Windows.ShopGems
{
	public class LotEntity
	{
	}
}
