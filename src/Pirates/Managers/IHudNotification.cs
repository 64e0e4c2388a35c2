/*
 * Takes a HudMessage to show and declares a ShowNotification event carrying one.
 */
using System;
using Pirates.UI.HudNotification.Data;

namespace Pirates.Managers {

	public interface IHudNotification {
		event Action<HudMessage> ShowNotification;
		
		void ShowMessage(HudMessage message);
	}
}
