/*
 * Drives the deposit info window for one map cell. It reads the cell's coordinates and server id
 * from MapDepositInfoWindowData, looks the deposit up in the grid, and fills the view with one
 * MapDepositBaseInfoEntity plus a state name. ShowStart calls UpdateData, which calls SetDeposit.
 * SetDeposit subscribes UpdateData to grid, march and active-march changes and TimerManagerOnTick
 * to the timer, so any change redraws the whole window; OnIntentClose removes those handlers. View
 * button events are hooked in Mediate and unhooked in UnMediate, and most actions first check that
 * the cell is on the player's own server, otherwise showing an error.
 */
namespace Pirates.UI.Mediators
{
	using System;
	using System.Linq;
	using MVC;
	using Managers;
	using global::Managers;
	using Managers.Actions;
	using Injection;
	using Extensions;
	using global::Records;
	using global::Records.Initialization;
	using UnityEngine;
	using Utilities;
	using global::Utilities;
	using Map;
	using Common.Data;
	using Views;
	using Windows;

	public class MapDepositBaseInfowWindowMediator : BaseWindowMediator<Views.MapDepositBaseInfoWindowView>
	{
		[Inject]
		private MapFavoriteManager _favoriteManager;
		[Inject]
		private MapWorldManager _worldManager;
		[Inject]
		private MapGridManager _gridManager;
		[Inject]
		private MapDepositRecordMap _mapDepositRecordMap;
		[Inject]
		private MapNpcRecordMap _mapNpcRecordMap;
		[Inject]
		private LocalizationManager _localizationManager;
		[Inject]
		private PlayerInfo _playerInfo;
		[Inject]
		private MapUserMarchManager _mapUserMarchManager;
		[Inject]
		private MapMarchManager _mapMarchManager;
		[Inject]
		private MapActiveMarchesManager _activeMarchesManager;
		[Inject]
		private ISpriteManager _spriteManager;
		[Inject]
		private ItemsMap _itemsMap;
		[Inject]
		private ActionManager _actionManager;
		[Inject]
		private TimerManager _timerManager;
		[Inject]
		private MapUserDepositManager _mapUserDepositManager;
		[Inject]
		private INotificationManager _notificationManager;
		[Inject]
		private TimeFormat _timeFormat;

		/// <summary>
		/// Extraction progress the deposit manager holds for this cell, fetched again on each
		/// SetDeposit. It is null when nothing is being extracted, which makes the next tick
		/// unsubscribe the timer handler.
		/// </summary>
		private DepositMarchInfo _depositMarchInfo;

		/// <summary>
		/// Hooks every view button to its handler. UnMediate removes the same eight handlers, so
		/// the two lists must be kept in step.
		/// </summary>
		public override void Mediate(object value)
		{
			base.Mediate(value);
			Target.CAPTURE += TargetOnCapture;
			Target.ATTACK += TargetOnAttack;
			Target.CANCEL += TargetOnCancel;
			Target.FAVOURITE += TargetOnFavourite;
			Target.SPY += TargetOnSpy;
			Target.INFO += TargetOnInfo;
			Target.MARCH_CANCEL += TargetOnMarchCancel;
			Target.USER_INFO += TargetOnUserInfo;
		}

		public override void UnMediate()
		{
			base.UnMediate();
			Target.CAPTURE -= TargetOnCapture;
			Target.ATTACK -= TargetOnAttack;
			Target.CANCEL -= TargetOnCancel;
			Target.FAVOURITE -= TargetOnFavourite;
			Target.SPY -= TargetOnSpy;
			Target.INFO -= TargetOnInfo;
			Target.MARCH_CANCEL -= TargetOnMarchCancel;
			Target.USER_INFO -= TargetOnUserInfo;
		}

		/// <summary>
		/// Opens the owner's player info only when the cell still holds a deposit with an owner; a
		/// click on a free deposit does nothing.
		/// </summary>
		private void TargetOnUserInfo()
		{
			MapDeposit deposit = Deposit;
			if (deposit != null && deposit.owner != null)
			{
				_actionManager.AddAction(new ActionOpenPlayerInfo(deposit.OwnerId, PlayerInfoTab.Player, new PathWindow(Id, Data)));
			}
		}

		private void NotifyBaseOnAnotherServer()
		{
			_notificationManager.NotifyError(_localizationManager.Get(UIText.ERR_MAP_OTHER_ARCH));
		}

		private void TargetOnMarchCancel()
		{
			if (IsUserServer)
			{
				// Finds the player's own march bound for this cell with IsMarchStatus set. If none
				// matches, the click does nothing.
				MapMarch march = _mapMarchManager.Get(WindowData.ServerId).GetMarchesOnCoord(_playerInfo.UserId, WindowData.Coords).FirstOrDefault(m => m.To == WindowData.Coords && m.IsMarchStatus);
				if (march != null)
				{
					this._windowManager.Open(WindowId.MARCH_CANCEL, new MarchCancelUpPopupWindowData(march.MarchId));
				}
			}
			else
			{
				NotifyBaseOnAnotherServer();
			}
		}

		private void TargetOnFavourite()
		{
			if (IsUserServer)
			{
				this._windowManager.Open(WindowId.MAP_EDIT_FAVOURITE, new EditorFavouriteWindowData(WindowData.Coords, WindowData.ServerId), this);
			}
			else
			{
				NotifyBaseOnAnotherServer();
			}
		}

		private void TargetOnCancel()
		{
			if (IsUserServer)
			{
				_actionManager.AddAction(new ActionMapOpenCaptureCancel(WindowData.Coords));
			}
			else
			{
				NotifyBaseOnAnotherServer();
			}
		}

		/// <summary>
		/// Attack and spy are refused with the same error when the deposit's owner is in the
		/// player's clan; capture has no clan check.
		/// </summary>
		private void TargetOnAttack()
		{
			if (IsUserServer)
			{
				if (IsTargetClanMember)
				{
					_notificationManager.NotifyError(_localizationManager.Get(UIText.ERR_MAP_DEPOS_FRIEND));
				}
				else
				{
					_actionManager.AddAction(new ActionMapOpenMarch(MarchCreateType.Attack, WindowData.Coords, WindowData.ServerId, MapFightMode.User));
				}
			}
			else
			{
				NotifyBaseOnAnotherServer();
			}
		}

		private void TargetOnSpy()
		{
			if (IsUserServer)
			{
				if (IsTargetClanMember)
				{
					_notificationManager.NotifyError(_localizationManager.Get(UIText.ERR_MAP_DEPOS_FRIEND));
				}
				else
				{
					_actionManager.AddAction(new ActionMapOpenMarch(MarchCreateType.Spy, WindowData.Coords, WindowData.ServerId, MapFightMode.User));
				}
			}
			else
			{
				NotifyBaseOnAnotherServer();
			}
		}

		private void TargetOnCapture()
		{
			if (IsUserServer)
			{
				_actionManager.AddAction(new ActionMapOpenMarch(MarchCreateType.Capture, WindowData.Coords, WindowData.ServerId, MapFightMode.User));
			}
			else
			{
				NotifyBaseOnAnotherServer();
			}
		}

		/// <summary>
		/// Opens the about window with no server check, unlike the other buttons.
		/// </summary>
		private void TargetOnInfo()
		{
			this._windowManager.Open(WindowId.MAP_DEPOSIT_ABOUT, null, this);
		}

		public override void ShowStart()
		{
			base.ShowStart();
			UpdateData();
		}

		/// <summary>
		/// Removes the change and tick handlers that SetDeposit added, before the base close logic
		/// runs.
		/// </summary>
		protected override void OnIntentClose()
		{
			_mapMarchManager.Get(WindowData.ServerId).Subscribe(WindowData.Coords).CHANGE -= UpdateData;
			_gridManager.Get(WindowData.ServerId).Subscribe(WindowData.Coords).CHANGE -= UpdateData;
			_activeMarchesManager.Subscribe(WindowData.Coords).CHANGE -= UpdateData;
			_timerManager.TICK -= TimerManagerOnTick;
			base.OnIntentClose();
		}

		/// <summary>
		/// True when the window's server id equals the player's own server id; it gates every
		/// march-related button.
		/// </summary>
		private bool IsUserServer
		{
			get { return _worldManager.UserServerId == WindowData.ServerId; }
		}

		/// <summary>
		/// True only if the cell exists, its deposit has an owner with clan info, the player has a
		/// clan, and the two clan ids match. Any missing piece yields false.
		/// </summary>
		private bool IsTargetClanMember
		{
			get
			{
				MapCell cell = _gridManager.Get(WindowData.ServerId).Get(WindowData.Coords);
				if (cell != null)
				{
					MapDeposit mapDeposit = cell.GetData<MapDeposit>();
					if (mapDeposit != null && mapDeposit.owner != null && mapDeposit.owner.clanInfo != null && _playerInfo.HasClan)
					{
						return _playerInfo.ClanId == mapDeposit.owner.clanInfo.id;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Current deposit of the cell, read fresh from the grid on each access; null when the cell
		/// is gone.
		/// </summary>
		private MapDeposit Deposit
		{
			get
			{
				MapCell cell = _gridManager.Get(WindowData.ServerId).Get(WindowData.Coords);
				if (cell != null)
				{
					return cell.GetData<MapDeposit>();
				}
				return null;
			}
		}

		private void UpdateData()
		{
			// If the grid no longer has a cell at these coordinates, this window closes and a
			// generic cell window opens in its place.
			MapCell cell = _gridManager.Get(WindowData.ServerId).Get(WindowData.Coords);
			if (cell == null)
			{
				// Coordinates and server id go into locals before Close(false), so the follow-up
				// action does not depend on WindowData after the window closes.
				var coords = WindowData.Coords;
				var serverId = WindowData.ServerId;
				Close(false);
				_actionManager.AddAction(new ActionMapOpenCellWindow(coords, serverId));
				return;
			}
			SetDeposit(cell.GetData<MapDeposit>());
		}

		/// <summary>
		/// Per-tick refresh of the extraction line. While extraction runs, it shows collected over
		/// maximum, the percent and the remaining time; for example, Collected 1500.7 and a maximum
		/// of 3000.0 are cast to 1500 and 3000 before formatting. When extraction completes, the
		/// info is dropped and UpdateData redraws the window, which reads the manager again.
		/// </summary>
		private void TimerManagerOnTick()
		{
			if (_depositMarchInfo != null)
			{
				_depositMarchInfo.Update();
				if (!_depositMarchInfo.Completed)
				{
					string resources = PriceFormat.Format((int)_depositMarchInfo.Collected);
					string maxResources = PriceFormat.Format((int)_depositMarchInfo.MaxCollectedResources);
					string time = _timeFormat.BuildFormat(_depositMarchInfo.RemainingTime, false, true, true, true, true);
					Target.UpdateExtraction(resources + "/" + maxResources, _depositMarchInfo.Percent, time);
				}
				else
				{
					_depositMarchInfo = null;
					UpdateData();
				}
			}
			else
			{
				// With no extraction left, the handler removes itself; the next SetDeposit adds it
				// back.
				_timerManager.TICK -= TimerManagerOnTick;
			}
		}

		/// <summary>
		/// Null if the window was opened with data of another type, because the as cast yields null
		/// rather than throwing.
		/// </summary>
		public MapDepositInfoWindowData WindowData
		{
			get { return Data as MapDepositInfoWindowData; }
		}

		private void SetDeposit(MapDeposit data)
		{
			_depositMarchInfo = _mapUserDepositManager.Get(WindowData.Coords);
			// The timer and change events hold a handler only once, so adding them again on each
			// call does not run them twice.
			_timerManager.TICK += TimerManagerOnTick;
			// Favouriting is offered only on the player's own server; the marker shows whether
			// these coordinates are already saved.
			Target.IsFavouriteAvailable = IsUserServer;
			Target.IsFavourite = _favoriteManager.IsFavorite(WindowData.Coords);

			MapDepositBaseInfoEntity entity = GetDefaultEntity();
			MapDepositRecord mapDepositRecordMapRecord = _mapDepositRecordMap.Get(data.id);
			// An NPC record for the deposit's parent id selects the NPC variant of every state
			// below.
			bool parentNpc = _mapNpcRecordMap.Get(data.parentNPCId) != null;
			// Detects whether the player already has a march bound for this cell, which switches a
			// free deposit to its cancel state.
			bool userMarch = _mapMarchManager.Get(WindowData.ServerId).GetMarchesOnCoord(_playerInfo.UserId, data.coords).Any(m => m.To == data.coords && m.IsMarchStatus);
			_gridManager.Get(WindowData.ServerId).Subscribe(data.coords).CHANGE += UpdateData;
			_mapMarchManager.Get(WindowData.ServerId).Subscribe(data.coords).CHANGE += UpdateData;
			// Active-march changes are followed only when the window's server is the world
			// manager's current server.
			if (WindowData.ServerId == _worldManager.ServerId)
			{
				_activeMarchesManager.Subscribe(data.coords).CHANGE += UpdateData;
			}
			// Free tracks only the missing owner and later picks the green subtitle colour. This
			// holds even in the branch where the player's own extraction makes the subtitle read
			// as his.
			entity.Free = data.owner == null;
			// The deposit counts as free only when it has no owner and no extraction is running.
			// The tracked extraction is always the player's own, so an unowned deposit he is
			// extracting falls into the "mine" branch below.
			if ((data.owner == null) && (_depositMarchInfo == null))
			{
				if (parentNpc)
				{
					if (userMarch)
					{
						Target.SetState(MapDepositBaseInfoWindowView.States.NPC_CANCEL);
					}
					else
					{
						Target.SetState(MapDepositBaseInfoWindowView.States.NPC);
					}
				}
				else
				{
					if (userMarch)
					{
						Target.SetState(MapDepositBaseInfoWindowView.States.DEPOSIT_CANCEL);
					}
					else
					{
						Target.SetState(MapDepositBaseInfoWindowView.States.DEPOSIT);
					}
				}
				entity.SubTitle = _localizationManager.Get(UIText.MAP_DEPOS_FREE);
				// An active march targeting the cell replaces the free subtitle with the attack
				// one.
				if (_activeMarchesManager.IsTarget(data.coords))
				{
					entity.SubTitle = _localizationManager.Get(UIText.MAP_DEPOS_ATTACK);
				}
			}
			else if (((data.owner != null) && (data.owner.id == _playerInfo.UserId)) || (_depositMarchInfo != null && _depositMarchInfo.OwnerId == _playerInfo.UserId))
			{
				if (parentNpc)
				{
					Target.SetState(MapDepositBaseInfoWindowView.States.NPC_MY);
				}
				else
				{
					Target.SetState(MapDepositBaseInfoWindowView.States.DEPOSIT_MY);
				}
				entity.SubTitle = _localizationManager.Get(UIText.MAP_DEPOS_YOURS);
			}
			else
			{
				// Only a deposit owned by another player reaches this branch, so data.owner is set.
				if (parentNpc)
				{
					Target.SetState(MapDepositBaseInfoWindowView.States.NPC_ENEMY);
				}
				else
				{
					Target.SetState(MapDepositBaseInfoWindowView.States.DEPOSIT_ENEMY);
				}
				entity.SubTitle = _localizationManager.Get(UIText.MAP_DEPOS_ENEMY);
				entity.UserName = data.owner.name;
				entity.UserIcon = _spriteManager.GetSprite(data.owner.icon);
				entity.PowerTitle = _localizationManager.Get("power");
				entity.Power = data.owner.ToPowerString();
				if (data.owner.clanInfo != null)
				{
					entity.UserClanTitle = _localizationManager.Get(UIText.Clan);
					entity.UserClan = data.owner.clanInfo.name;

					// An owner from the player's own clan turns attack availability off, which
					// shades the attack and spy buttons in the view.
					if (_playerInfo.HasClan && _playerInfo.ClanId == data.owner.clanInfo.id)
					{
						entity.AttackAvailable = false;
					}
				}
				else
				{
					entity.UserClanTitle = string.Empty;
					entity.UserClan = string.Empty;
				}
			}
			// The record is used only if its levels array has an entry at data.level. With three
			// levels, levels 0 to 2 pass and level 3 falls through to the fallback below.
			if (mapDepositRecordMapRecord != null && mapDepositRecordMapRecord.levels != null && mapDepositRecordMapRecord.levels.Length > data.level)
			{
				entity.Title = _localizationManager.Get(mapDepositRecordMapRecord.name);
				entity.Icon = _spriteManager.GetSprite(mapDepositRecordMapRecord.levels[data.level].icon);
				entity.Description = _localizationManager.Get(mapDepositRecordMapRecord.description);
				entity.Level = _localizationManager.Get(UIText.Lvl_b) + ": " + data.level;
				entity.IsCrystalDeposit = mapDepositRecordMapRecord.resourceId == (int)Pirates.Types.ResourceType.CRYSTAL;
				// Resource icon, name and count stay unset when the resource id has no item
				// record.
				ItemRecord itemRecord = _itemsMap.GetItemById(mapDepositRecordMapRecord.resourceId);
				if (itemRecord != null)
				{
					entity.ResourceIcon = _spriteManager.GetSprite(itemRecord.icon);
					entity.ResourceName = _localizationManager.Get(itemRecord.name);
					entity.ResourceCount = PriceFormat.Format(data.resourcesLeft);
				}
				MapNpcRecord npcRecord = _mapNpcRecordMap.Get(data.parentNPCId);
				if (npcRecord != null)
				{
					// Materials come from the parent NPC's entry for the same level. Each missing
					// item record gets the fallback icon, so positions stay aligned with the list.
					ItemLevelCount[] materials = npcRecord.GetLevel(data.level).items;
					if (materials != null)
					{
						entity.Materials = new AsyncSprite[materials.Length];
						for (int i = 0; i < materials.Length; i++)
						{
							ItemRecord materialRecord = _itemsMap.GetItemById(materials[i].id);
							if (materialRecord != null)
							{
								entity.Materials[i] = _spriteManager.GetSprite(materialRecord.icon);
							}
							else
							{
								entity.Materials[i] = _spriteManager.GetSprite("icon_shutka");
							}
						}
					}
					else
					{
						entity.Materials = new AsyncSprite[0];
					}
				}
				else
				{
					entity.Materials = new AsyncSprite[0];
				}
			}
			else
			{
				// Fallback when the record or its level is missing: an empty materials list plus
				// placeholder text and icon.
				entity.Materials = new AsyncSprite[0];
				entity.UserName = _localizationManager.Get(UIText.SHUTKA_BD);
				entity.Icon = _spriteManager.GetSprite("icon_shutka");
				entity.Description = _localizationManager.Get(UIText.SHUTKA_BD);
				entity.Level = _localizationManager.Get(UIText.SHUTKA_BD);
			}
			Target.SetContent(entity);
			// Button shading is enabled only when the cell is on the player's server and attack is
			// still available.
			Target.IsUserServer = IsUserServer && entity.AttackAvailable;
			// Runs one tick at once so the extraction line is filled without waiting. When there
			// is no extraction, it also removes the TICK handler added above.
			TimerManagerOnTick();
		}

		/// <summary>
		/// Builds an entity with the labels every state shares and the window's coordinates.
		/// AttackAvailable starts from the world manager's own IsUserServer, not from this
		/// mediator's check.
		/// </summary>
		private MapDepositBaseInfoEntity GetDefaultEntity()
		{
			return new MapDepositBaseInfoEntity
			       {
					   GrabButton = _localizationManager.Get(UIText.MAP_DEPOS_GRAB),
					   CancelButton = _localizationManager.Get(UIText.Cancel),
					   AttackButton = _localizationManager.Get(UIText.Attack),
					   SpyButton = _localizationManager.Get(UIText.TO_SPY),
					   ExtractionTitle = _localizationManager.Get(UIText.MAP_DEPOS_EXTRACTION_IN_PROGRESS),
					   MaterialTitle = _localizationManager.Get(UIText.MAP_MONSTER_INFO_3),
					   MarchCancelButton = _localizationManager.Get(UIText.Cancel),
					   Coords = WindowData.Coords,
					   AttackAvailable = _worldManager.IsUserServer
				   };
		}
	}

	/// <summary>
	/// Plain carrier from SetDeposit to SetContent. Any string or sprite a branch leaves unset
	/// reaches the view as null, and any flag left unset reaches it as false.
	/// </summary>
	public class MapDepositBaseInfoEntity
	{
		public string Title;
		public string Description;
		public AsyncSprite Icon;
		public Point Coords;
		public string Level;
		public string SubTitle;
		public bool IsCrystalDeposit;

		public AsyncSprite UserIcon;
		public string UserName;
		public string UserClanTitle;
		public string UserClan;
		public string PowerTitle;
		public string Power;

		public string GrabButton;
		public string CancelButton;
		public string AttackButton;
		public string SpyButton;
		public string MarchCancelButton;

		public string ExtractionTitle;
		public string MaterialTitle;

		public AsyncSprite[] Materials;

		public AsyncSprite ResourceIcon;
		public string ResourceName;
		public string ResourceCount;

		public bool AttackAvailable;
		public bool Free;
	}
}
