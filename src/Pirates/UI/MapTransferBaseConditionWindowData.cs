/*
 * Carries the archipelago name for the transfer window; the mediator localizes it into the
 * subtitle.
 */
using Pirates.Managers;

namespace Pirates.UI
{
	public sealed class MapTransferBaseConditionWindowData : WindowData
	{
		public readonly string ArchipelagoName;
		public MapTransferBaseConditionWindowData(string archipelagoName)
		{
			ArchipelagoName = archipelagoName;
		}
	}
}
