/*
 * Carries what the troop-selection window needs: the garrison to change and the slot to edit,
 * where -1 asks for a new slot. It also records whether confirming should go back to the garrison
 * window or open a new one.
 */
using UnityEngine;
using Pirates.Managers;
using Locations.Logics;

namespace Pirates.UI.WindowsData
{
	public class GarrisonSelectTroopsWindowData : WindowData
	{
		private GarrisonComponent _garrisonComponent;
		private int _slotId;
		private bool _wasOpenedFromGarrisonWindow;
	
		public GarrisonSelectTroopsWindowData(GarrisonComponent garrison, int slotId, bool wasOpenedFromGarrisonWindow)
		{
			_garrisonComponent = garrison;
			_slotId = slotId;
			_wasOpenedFromGarrisonWindow = wasOpenedFromGarrisonWindow;
		}
		
		public GarrisonComponent GarrisonComponent 
		{ 
			get 
			{ 
				return _garrisonComponent;
			} 
		}
		
		public int SlotId 
		{ 
			get 
			{ 
				return _slotId;
			} 
		}
		
		public bool WasOpenedFromGarrisonWindow 
		{ 
			get 
			{ 
				return _wasOpenedFromGarrisonWindow;
			} 
		}
	}
}
