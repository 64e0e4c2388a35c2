using DG.Tweening;
using Injection;
using Records.Initialization;
using Locations;
using Windows;
using Utility;
using SRF;
using Pirates.Windows;
using Records;
using Locations.Components;
using Locations.Point;
using UI;
using Pirates;

namespace Pirates.Managers
{
	/// <summary>
	/// Holds only the injected window manager and declares no members of its own.
	/// </summary>
	public class PopupDonateMenuManager : global::Managers.Manager
	{
		[Inject]
		private IWindowsManager _windowsManager;
	}
}
