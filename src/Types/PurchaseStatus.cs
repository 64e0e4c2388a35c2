/*
 * Purchase outcomes; Success is 0, so an unset status reads as Success.
 */
using Records;
using Pirates.UI.WindowsData;
using Pirates.UI.Views;

namespace Types
{
	public enum PurchaseStatus
	{
		Success,
		AlreadyProcessed,
		ErrorProcessing,
		FailSignature
	}
}
