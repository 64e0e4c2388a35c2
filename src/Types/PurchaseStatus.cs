using Pirates.Editor;
using Records;
using Pirates.UI.WindowsData;
using Pirates.Social;
using Records.Editor;
using Pirates.Models;
using Pirates.Editor.Utilities;
using Pirates.UI.Managers;
using Pirates.UI.Signals;
using Zenject;
using Pirates.Server;
using Pirates.Social.Extensions;
using Pirates.UI.Views;

namespace Types
{
	/// <summary>
	/// Succes is 0, so default(PurchaseStatus) reads as success; any failure has to be set
	/// explicitly.
	/// </summary>
	public enum PurchaseStatus
	{
		Succes,
		AlreadyProcessed,
		ErrorProcessing,
		FailSignature
	}
}
