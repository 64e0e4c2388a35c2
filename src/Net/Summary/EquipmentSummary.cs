/*
 * Ties an equipment slot number to its array of presets.
 */
namespace Net.Summary
{
	public class EquipmentSummary
	{
		public int slot;

		public PresetSummary[] presets;
	}
}
