/*
 * Receives an item update summary, with location, item, profile and things managers injected; a
 * null summary returns at once.
 */
using Locations;
using Locations.Logics;
using Pirates;
using Pirates.Managers;
using Pirates.UI.WindowsData;
using UnityEngine;
using Net.Summary.Items;
using Records.Initialization;

namespace Net
{
	public class UpdateItemsCommand : INetCommand<UpdateItemsSummary>
	{
		[Injection.Inject]
		private LocationModel _locationModel;

		[Injection.Inject]
		private ItemManager _itemManager;

		[Injection.Inject]
		private PlayerProfile _playerProfile;

		[Injection.Inject]
		private ThingsManager _thingsManager;

		public void Execute(UpdateItemsSummary data)
		{
			if (data == null)
			{
				return;
			}
		}
	}
}
