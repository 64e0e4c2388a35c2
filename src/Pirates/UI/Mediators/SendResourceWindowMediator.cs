/*
 * Runs the window for sending resources to another user. It builds the top and resource-row child
 * mediators, reads the market building's tax and capacity, and asks the server for the recipient's
 * profile. The content stays behind a preloader until that profile arrives. Each row change
 * arrives in OnResourceChange, which updates a per-resource map, trims the other rows so the total
 * stays within the market capacity, and refreshes the tax figures. OnSendClick checks for a base
 * attack, an empty selection and free marches, then deducts items locally and sends the request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Injection;
using Locations;
using Locations.Managers;
using Map;
using Managers;
using Net;
using Pirates.Managers;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using Pirates.Utilities;
using UnityEngine;

namespace Pirates.UI.Mediators
{
	public class SendResourceWindowMediator : BaseWindowMediator<SendResourceWindowView>
	{
		public override void Mediate(object value)
		{
			base.Mediate(value);
			// The children are created on each Mediate and must be injected before their own
			// Mediate, so that their injected services already exist.
			_topContainer = new SendResourceTopContainerMediator();
			_pbContainerMediator = new SendResourcePBContainerMediator();
			_injector.Inject(_topContainer);
			_injector.Inject(_pbContainerMediator);
			_topContainer.Mediate(Target.TopContainer);
			_pbContainerMediator.Mediate(Target.PBContainer);
			_topContainer.SEND_CLICK += OnSendClick;
			_pbContainerMediator.RESOURCE_CHANGE += OnResourceChange;
		}

		public override void ShowEnd()
		{
			base.ShowEnd();
			Target.TitleLabel = _localizationManager.Get("market_resource_help");
			// The selection is reset on every opening.
			_resourcesForSend.Clear();
			_pbContainerMediator.Clear();
			_buildingManager = _locationModel.Current.Managers.Get<LocationBuildingManager>();
			// The list comes from a pool and is pushed back at the end of this block, so do not
			// keep a reference to it.
			List<LocationBuilding> pop = _buildingManager.GetByBuildingId(global::Types.BuildingId.Market, ListPool<LocationBuilding>.Pop());
			// Without a market building, _taxValue, _maxSendResourceCount and _marketBuilding keep
			// their earlier values, which are 0 and null on the first opening.
			if (pop.Count != 0)
			{
				_marketBuilding = pop.First<LocationBuilding>();
				_taxValue = _marketBuilding.BuildingLevelInfo.param;
				_maxSendResourceCount = _marketBuilding.BuildingLevelInfo.capacity;
			}
			ListPool.Push(pop);
			// The window must be opened with SendResourceWindowData, or this cast throws.
			_data = (SendResourceWindowData)Data;
			_topContainer.SetSelectedResourceCount(0);
			_topContainer.SetTaxValue(_taxValue);
			_topContainer.SetResourceWithTax(CalculateResourceTaxValue(0));
			_topContainer.SetresourceForSend(CalculateResourceWithTax(0));
			_topContainer.SetMarchTimeToUser(_mapResourceManager.GetTimeResourceMarch(_data.Coords));
			Target.BottomContainer.SetMaxResourceValue(_maxSendResourceCount.FormatWhite());
			// The upgrade text is set only when a market building is known.
			if (_marketBuilding != null)
			{
				Target.BottomContainer.SetUpgradeMarketText(_localizationManager.Get((_marketBuilding.Level >= _marketBuilding.BuildingInfo.MaxLevel) ? "max_lvl_reached" : "market_increase_max_quantity"));
			}
			// Shows the preloader in place of the content until UpdatePlayerData calls ShowView.
			HideView();
			// Subscribing before the request means a reply delivered during the call is still
			// handled.
			_userProfileManager.UserProfileReceived += OnUserProfileReceived;
			_serverRequest.userProfile(_data.UserId);
			_pbContainerMediator.WindowShow(true);
			// Applied once now, because CHANGED only reports later changes.
			OnActiveFightsmanagerChange();
			_activeFightsManager.CHANGED += OnActiveFightsmanagerChange;
			// _currentLanguage starts null, so the first showing localizes. Later showings only
			// relocalize after the language changes.
			if (_currentLanguage != _localizationManager.Language)
			{
				_currentLanguage = _localizationManager.Language;
				Localize();
			}
		}

		public override void HideEnd()
		{
			base.HideEnd();
			_pbContainerMediator.WindowShow(false);
			_activeFightsManager.CHANGED -= OnActiveFightsmanagerChange;
		}

		private void OnUserProfileReceived(int userId)
		{
			// Profiles for other users are ignored. The handler removes itself on the first match,
			// so only one profile update is applied per opening.
			if (_data.UserId != userId)
			{
				return;
			}
			_userProfileManager.UserProfileReceived -= OnUserProfileReceived;
			UpdatePlayerData();
		}

		private void UpdatePlayerData()
		{
			_topContainer.SetUserInfo(_userProfileManager.GetById(_data.UserId));
			_pbContainerMediator.SetMaxSendPrice(_maxSendResourceCount);
			_pbContainerMediator.SetResourcesData();
			ShowView();
		}

		/// <summary>
		/// The checks run in order, and the first one that fails shows its error and stops the
		/// send.
		/// </summary>
		private void OnSendClick()
		{
			if (_activeFightsManager.BaseUnderAttack)
			{
				_notificationManager.NotifyError("err_battle_on_base");
				return;
			}
			if (_totalCount <= 0)
			{
				_notificationManager.NotifyError("err_market_resource_empty");
				return;
			}
			if (_marchesManager.Available <= 0)
			{
				_notificationManager.NotifyError("err_mach_limit");
				return;
			}
			if (_totalCount > 0)
			{
				_resourceItemCount.Clear();
				foreach (KeyValuePair<int, int> keyValuePair in _resourcesForSend)
				{
					// Rows at 0 are left out of the request.
					if (keyValuePair.Value > 0)
					{
						_resourceItemCount.Add(new global::Common.Data.ItemCount(keyValuePair.Key, keyValuePair.Value));
					}
				}
				if (_resourceItemCount.Count > 0)
				{
					foreach (global::Common.Data.ItemCount itemCount in _resourceItemCount)
					{
						// Storage is reduced locally before the send request is made.
						_itemManager.UserStorage.DecreaseItemValue(itemCount.id, itemCount.count, 1);
					}
					_mapResourceManager.SendResource(_data.UserId, _resourceItemCount.ToArray());
				}
				Clear();
			}
		}

		private void SetCurrentResoureToTopContainer(int count)
		{
			_topContainer.SetSelectedResourceCount(count);
			_topContainer.SetTaxValue(_taxValue);
			_topContainer.SetResourceWithTax(CalculateResourceTaxValue(_totalCount));
			_topContainer.SetresourceForSend(CalculateResourceWithTax(_totalCount));
		}

		/// <summary>
		/// With a cap of 100, food at 60 and wood at 30, setting ore to 40 makes the total 130 and
		/// the overflow 30. The other rows' shares are food 66% and wood 33%. The cuts are
		/// round(19.8) = 20 and round(9.9) = 10, which together match the overflow.
		/// </summary>
		private void OnResourceChange(int id, int count)
		{
			if (_resourcesForSend.ContainsKey(id))
			{
				_resourcesForSend[id] = count;
			}
			else
			{
				_resourcesForSend.Add(id, count);
			}
			_totalCount = 0;
			foreach (int sendCount in _resourcesForSend.Values)
			{
				_totalCount += sendCount;
			}
			if (_totalCount > _maxSendResourceCount)
			{
				int overflow = _totalCount - _maxSendResourceCount;
				Dictionary<int, int> resourcePrecentValues = GetResourcePrecentValues(id);
				_totalDecreaseValue = 0;
				_resourceForDecrease.Clear();
				// Below the cap, the overflow is shared across the other rows by their share. At
				// or above the cap, every other row is emptied entirely.
				if (count < _maxSendResourceCount)
				{
					foreach (KeyValuePair<int, int> resourcePercent in resourcePrecentValues)
					{
						// Math.Round without a mode rounds midpoints to even, so the sum of the
						// cuts can miss the overflow by a little.
						int rowDecrease = (int)Math.Round(overflow * (resourcePercent.Value / 100f));
						_resourceForDecrease.Add(resourcePercent.Key, rowDecrease);
						_totalDecreaseValue += rowDecrease;
					}
					// Any gap left by rounding is put on the row with the largest share. Key 0
					// stands for "nothing chosen yet".
					if (_totalDecreaseValue < overflow)
					{
						int shortfall = overflow - _totalDecreaseValue;
						KeyValuePair<int, int> largestPercent = new KeyValuePair<int, int>();
						foreach (KeyValuePair<int, int> resourcePercent in resourcePrecentValues)
						{
							if (largestPercent.Key == 0)
							{
								largestPercent = resourcePercent;
							}
							else if (resourcePercent.Value > largestPercent.Value)
							{
								largestPercent = resourcePercent;
							}
						}
						_resourceForDecrease[largestPercent.Key] += shortfall;
					}
					else if (_totalDecreaseValue > overflow)
					{
						int excess = _totalDecreaseValue - overflow;
						KeyValuePair<int, int> largestPercent = new KeyValuePair<int, int>();
						foreach (KeyValuePair<int, int> resourcePercent in resourcePrecentValues)
						{
							if (largestPercent.Key == 0)
							{
								largestPercent = resourcePercent;
							}
							else if (resourcePercent.Value > largestPercent.Value)
							{
								largestPercent = resourcePercent;
							}
						}
						_resourceForDecrease[largestPercent.Key] -= excess;
					}
				}
				else if (count >= _maxSendResourceCount)
				{
					foreach (KeyValuePair<int, int> resourceForSend in _resourcesForSend)
					{
						if (resourceForSend.Key != id)
						{
							_resourceForDecrease.Add(resourceForSend.Key, resourceForSend.Value);
						}
					}
				}
				foreach (KeyValuePair<int, int> decrease in _resourceForDecrease)
				{
					// The row view is lowered first through the container mediator, then the map
					// is kept in step.
					_pbContainerMediator.DecreiceResource(decrease.Key, decrease.Value);
					_resourcesForSend[decrease.Key] -= decrease.Value;
				}
			}
			// The total is summed again after the cuts, so the top panel shows the trimmed amount.
			_totalCount = 0;
			foreach (int sendCount in _resourcesForSend.Values)
			{
				_totalCount += sendCount;
			}
			SetCurrentResoureToTopContainer(_totalCount);
		}

		/// <summary>
		/// Each other row's percentage of the other rows' sum, with the changed row left out. The
		/// dictionary is a shared buffer that is cleared on every call. It is only reached when the
		/// other rows sum above 0, so the divisor is never 0.
		/// </summary>
		private Dictionary<int, int> GetResourcePrecentValues(int addedResource)
		{
			_resourcePercentArray.Clear();
			int otherTotal = 0;
			foreach (KeyValuePair<int, int> resourceForSend in _resourcesForSend)
			{
				if (resourceForSend.Key != addedResource)
				{
					otherTotal += resourceForSend.Value;
				}
			}
			foreach (KeyValuePair<int, int> resourceForSend in _resourcesForSend)
			{
				if (resourceForSend.Key != addedResource)
				{
					_resourcePercentArray.Add(resourceForSend.Key, GetProcentFromValue(resourceForSend.Value, otherTotal));
				}
			}
			return _resourcePercentArray;
		}

		private int GetProcentFromValue(int value, int totalVAlue)
		{
			// Integer division truncates: 60 of 90 gives 66.
			return 100 * value / totalVAlue;
		}

		/// <summary>
		/// The amount actually sent is the selection minus the rounded tax.
		/// </summary>
		private int CalculateResourceWithTax(int resourceCount)
		{
			return resourceCount - CalculateResourceTaxValue(resourceCount);
		}

		private int CalculateResourceTaxValue(int resourceCount)
		{
			// A selection of 50 at 5% gives 2.5, which rounds away from zero to 3, so 47 is sent.
			return (int)Math.Round(resourceCount / 100f * _taxValue, MidpointRounding.AwayFromZero);
		}

		private void OnActiveFightsmanagerChange()
		{
			// Greys the send button while the base is under attack. OnSendClick still checks this
			// itself.
			_topContainer.SetSendButtonActive(!_activeFightsManager.BaseUnderAttack);
		}

		private void ShowView()
		{
			_topContainer.Show();
			_pbContainerMediator.Show();
			Target.BottomContainer.gameObject.SetActive(true);
			Target.Preloader.SetActive(false);
		}

		/// <summary>
		/// The opposite of ShowView: the containers are hidden and the preloader is shown.
		/// </summary>
		private void HideView()
		{
			_topContainer.Hide();
			_pbContainerMediator.Hide();
			Target.BottomContainer.gameObject.SetActive(false);
			Target.Preloader.SetActive(true);
		}

		private void Localize()
		{
			_topContainer.Localize();
			_pbContainerMediator.Localize();
			Target.BottomContainer.SetMaxResourceText(_localizationManager.Get("max_res"));
		}

		private void Clear()
		{
			_totalDecreaseValue = 0;
			_totalCount = 0;
			_resourcesForSend.Clear();
			_topContainer.Clear();
			_pbContainerMediator.Clear();
		}

		[Inject]
		private Injector _injector;

		[Inject]
		private UserProfileManager _userProfileManager;

		[Inject]
		private ServerRequest _serverRequest;

		[Inject]
		private LocationModel _locationModel;

		[Inject]
		private LocalizationManager _localizationManager;

		[Inject]
		private MapUserResourceManager _mapResourceManager;

		[Inject]
		private INotificationManager _notificationManager;

		[Inject]
		private ClanManager _clanManager;

		[Inject]
		private PlayerInfo _playerInfo;

		[Inject]
		private ItemManager _itemManager;

		[Inject]
		private MapUserMarchManager _marchesManager;

		[Inject]
		private ActiveFightsManager _activeFightsManager;

		private LocationBuildingManager _buildingManager;

		private SendResourceTopContainerMediator _topContainer;

		private SendResourcePBContainerMediator _pbContainerMediator;

		private SendResourceWindowData _data;

		private LocationBuilding _marketBuilding;

		/// <summary>
		/// Maps resource id to selected count. Rows that reach 0 stay in the map.
		/// </summary>
		private Dictionary<int, int> _resourcesForSend = new Dictionary<int, int>();

		private Dictionary<int, int> _resourcePercentArray = new Dictionary<int, int>();

		private Dictionary<int, int> _resourceForDecrease = new Dictionary<int, int>();

		private List<global::Common.Data.ItemCount> _resourceItemCount = new List<global::Common.Data.ItemCount>();

		private int _totalDecreaseValue;

		/// <summary>
		/// The market capacity, which caps the sum of all rows.
		/// </summary>
		private int _maxSendResourceCount;

		private int _totalCount;

		private int _taxValue;

		/// <summary>
		/// The language last applied by Localize.
		/// </summary>
		private string _currentLanguage;
	}
}
