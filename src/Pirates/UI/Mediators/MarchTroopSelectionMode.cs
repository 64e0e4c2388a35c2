/*
 * Troop selection modes: Add at zero, the default, and Edit at one.
 */
namespace Pirates.UI.Mediators
{
	public enum MarchTroopSelectionMode
	{
		Add 				= 0x00,
		Edit				= 0x01
	}
}
