/*
 * Shows an alert window for a base move on the map, with the ocean title, the target coordinates,
 * an unavailable message and a close button. MapMoveBaseAlertWindowData carries the coordinates
 * and server id. The mediator subscribes to the view's CLOSE event in Mediate, fills the labels
 * from localized text in ShowStart, and closes the window when the view reports a close click.
 */
using Pirates.Managers;
using Pirates.UI.Views;
using UnityEngine;
using UI.Windows;
using ArabicSupport;

namespace Pirates.UI.Mediators
{
	public class MapMoveBaseAlertWindowData : WindowData
	{
		private readonly Point _coords;
		private readonly int _serverId;

		public MapMoveBaseAlertWindowData(Point coords, int serverId)
		{
			_coords = coords;
			_serverId = serverId;
		}

		public Point Coords { get { return _coords; } }
		public int ServerId { get { return _serverId; } }
	}

	/// <summary>
	/// Mediate and UnMediate pair the CLOSE subscription, so the handler is attached only while the
	/// view is mediated.
	/// </summary>
	public class MapMoveBaseAlertWindowMediator : BaseWindowMediator<MapMoveBaseAlertWindowView>
	{
		[Injection.Inject]
		private LocalizationManager _localizationManager;

		public override void Mediate(object value)
		{
			base.Mediate(value);
			Target.CLOSE += TargetOnClose;
		}

		public override void UnMediate()
		{
			base.UnMediate();
			Target.CLOSE -= TargetOnClose;
		}

		public override void ShowStart()
		{
			base.ShowStart();
			Target.TitleLabel = _localizationManager.Get("ocean");
			// Point.ToString fills the pattern's x and y placeholders, giving a label such as
			// "X:12, Y:40".
			Target.Coords = Data.Coords.ToString("X:{x}, Y:{y}");
			Target.Description 	= _localizationManager.Get(UIText.MAP_BASE_MOVE_UNAVAILABLE);
			Target.ButtonClose 	= _localizationManager.Get(UIText.Close);
		}

		protected override void OnIntentClose()
		{
			base.OnIntentClose();
		}

		public MapMoveBaseAlertWindowData Data { get { return base.Data as MapMoveBaseAlertWindowData; } }

		private void TargetOnClose()
		{
			Close(false);
		}
	}
}
