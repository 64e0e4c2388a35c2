/*
 * Drives the archipelago info popup. On show it requests server info, fills the view from the
 * window data, and then listens to the world manager's UPDATE_SERVER. An update for this server
 * overwrites the window data and refills the view. The Move button closes the popup and opens that
 * archipelago through the map manager. The UPDATE_SERVER handler is removed both on close intent
 * and on unmediate.
 */
using Injection;
using Map;
using Pirates.Managers;
using Pirates.UI.Views;
using System;
using System.Globalization;
using Pirates.Utilities;
using Utilities;

namespace Pirates.UI.Mediators
{
	public class MapInfoAboutArchipelagoPopupWindowMediator : BaseWindowMediator<MapInfoAboutArchipelagoPopupWindowView>
	{
		[Inject]
		private MapManager _mapManager;
		[Inject]
		private LocalizationManager _localization;
		[Inject]
		private TimeFormat _timeFormat;
		[Inject]
		private ISpriteManager _spriteManager;
		[Inject]
		private MapWorldManager _mapWorldManager;
		[Inject]
		private MapServerRequest _mapServer;

		/// <summary>
		/// This is null when the mediator holds data of another type, and every later member access
		/// through it then throws.
		/// </summary>
		public MapInfoAboutArchipelagoWindowData WindowData
		{
			get { return Data as MapInfoAboutArchipelagoWindowData; }
		}

		public override void Mediate(object value)
		{
			base.Mediate(value);
			Target.CLICK_MOVE += TargetOnClickMove;
		}

		public override void UnMediate()
		{
			base.UnMediate();
			Target.CLICK_MOVE -= TargetOnClickMove;
			_mapWorldManager.UPDATE_SERVER -= MapWorldManagerOnUpdateServer;
		}

		public override void ShowStart()
		{
			base.ShowStart();
			_mapServer.mapGetServerInfo(WindowData.ServerId);
			UpdateData();
			// Subscribed after the first fill, so the view first shows the passed-in values, and a
			// later update replaces them.
			_mapWorldManager.UPDATE_SERVER += MapWorldManagerOnUpdateServer;
		}

		private void UpdateData()
		{
			Target.TitleLabel = _localization.Get(UIText.ARCH_INFO_UP);
			Target.NameTitle = _localization.Get(UIText.ARCH);
			Target.CountTitle = _localization.Get(UIText.ARCH_USER_QUANTITY);
			Target.CreateTimeTitle = _localization.Get(UIText.ARCH_CRATION_DATE);
			Target.MoveButtonLabel = _localization.Get(UIText.Move);

			// Grouped with commas whatever the device culture, e.g. 12345 becomes "12,345" and 0
			// stays "0".
			Target.Count = WindowData.UsersCount.ToString("#,0", CultureInfo.InvariantCulture);
			Target.Name = _localization.Get(WindowData.ServerName);
			// CreationDate is treated as an age in seconds. For example, 86400 gives a date one
			// day before the local current time, printed as day/month/year with no zero padding.
			var archipelagoTime = new TimeSpan(0, 0, WindowData.CreationDate);
			var archipelagoDate = DateTime.Now.Subtract(archipelagoTime);
			Target.CreateTime = string.Format("{0}/{1}/{2}", archipelagoDate.Day, archipelagoDate.Month,
				archipelagoDate.Year);
			Target.SetIcon(_spriteManager.GetSprite(WindowData.Icon));
		}

		protected override void OnIntentClose()
		{
			base.OnIntentClose();
			_mapWorldManager.UPDATE_SERVER -= MapWorldManagerOnUpdateServer;
		}

		private void MapWorldManagerOnUpdateServer(int serverId)
		{
			// Any server update triggers this, not only the shown one, so updates for other
			// servers are ignored.
			if (serverId != WindowData.ServerId)
				return;
			var server = _mapWorldManager.Get(serverId);
			WindowData.Set(server.id, server.name, server.count, server.created, server.icon);
			UpdateData();
		}

		private void TargetOnClickMove()
		{
			// The id is read before Close, so OpenArchipelago does not depend on window data after
			// the window closes.
			var serverId = WindowData.ServerId;
			Close(false);
			_mapManager.OpenArchipelago(serverId);
		}
	}
}
