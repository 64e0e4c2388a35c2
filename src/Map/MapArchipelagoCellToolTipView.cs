/*
 * A screen-space bubble that follows one map cell and shows details for deposits, NPCs and player
 * bases. SetContent picks a bubble prefab from the cell type, and decor cells get none. Once the
 * loaded View appears, VIEW_UPDATED runs OnViewUpdated, which caches the tooltip component, places
 * it and fills the type-specific fields. UpdatePosition projects the cell through the mediator's
 * camera and turns the object off while the cell centre is off screen. Deposit bubbles refresh on
 * grid changes for their cell, NPC bubbles refresh on localization changes, and Dispose drops both
 * hooks.
 */
using Injection;
using MVC;
using Pirates;
using Pirates.Managers;
using Records;
using UnityEngine;
using Utilities;

namespace Map
{
	public class MapArchipelagoCellToolTipView : ViewLoader
	{
		#region Fields
		
		[Inject] private MapConverter _mapConverter;
		[Inject] private MapDecorRecordMap _mapDecorRecordMap;
		[Inject] private MapDepositRecordMap _mapDepositRecordMap;
		[Inject] private MapNpcRecordMap _mapNpcRecordMap;
		[Inject] private MapUserRecordMap _mapUserRecordMap;
		[Inject] private MapManager _mapManager;
		[Inject] private MapArchipelagoMediator _mediator;
		[Inject] private PlayerInfo _playerInfo;
		[Inject] private MapGridManager _gridManager;
		[Inject] private LocalizationManager _localizationManager;
		[Inject] private ISpriteManager _spriteManager;
		[Inject] private GerbManager _gerbManager;
		
		private Point _mapCoords;
		private string _prefabName;
		private MapCell _mapCell;

		private RectTransform _transform;
		/// <summary>
		/// Set only in OnViewUpdated, so until a bubble View has loaded, UpdatePosition does
		/// nothing.
		/// </summary>
		private MapArchipilagoToolTipView _toolTipView;

		/// <summary>
		/// Grid-change subscription held for a deposit cell; RemoveSubscribe is always called
		/// before a new one is taken, so at most one is live.
		/// </summary>
		private IMapGridSubscribe _subscribe;

		#endregion

		#region Props
		
		public Point MapCoords
		{
			get { return _mapCoords; }
			// Assigning coordinates snaps the bubble to them at once rather than letting it move
			// there.
			set
			{
				_mapCoords = value;
				UpdatePosition(true);
			}
		}

		/// <summary>
		/// Builds two map points from the cell plus the view's top and bottom offsets and turns
		/// them into world points. It gives them to SetData with the camera, and when immediately
		/// is true it also places the top and bottom rects at their screen points.
		/// </summary>
		public void UpdatePosition(bool immediately = false)
		{
			if (_toolTipView)
			{
				var a = (Vector2) _mapCoords + _toolTipView.topOffset;
				var b = (Vector2) _mapCoords + _toolTipView.bottomOffset;

				// topZ and bottomZ are added to the Y component of the world vector, lifting the
				// anchors vertically.
				var wa = _mapConverter.ToWorldVector3(a) + new Vector3(0f, _toolTipView.topZ, 0f);
				var wb = _mapConverter.ToWorldVector3(b) + new Vector3(0f, _toolTipView.bottomZ, 0f);

				_toolTipView.SetData(_mediator.Target.Camera, wa, wb);

				if (immediately)
				{
					_toolTipView.top.position = RectTransformUtility.WorldToScreenPoint(_mediator.Target.Camera, wa);
					_toolTipView.bottom.position = RectTransformUtility.WorldToScreenPoint(_mediator.Target.Camera, wb);
				}

				// Visibility uses only the cell's own centre, not the offset anchors, so the
				// bubble can switch off while its anchors are still on screen.
				var viewPoint = _mediator.Target.Camera.WorldToViewportPoint(_mapConverter.ToWorldVector3(_mapCoords));

				// z > 0 means the point is in front of the camera, and x and y in 0..1 mean it
				// lies inside the viewport. For example, a viewport point of (0.5, 1.2, 10) is
				// above the top edge, so the object is deactivated.
				if (viewPoint.z > 0f && viewPoint.x >= 0f && viewPoint.x <= 1f && viewPoint.y >= 0f && viewPoint.y <= 1f)
				{
					if (!gameObject.activeSelf)
					{
						gameObject.SetActive(true);
					}
				}
				else
				{
					if (gameObject.activeSelf)
					{
						gameObject.SetActive(false);
					}
				}
			}
		}

		public MapCell MapCell
		{
			get { return _mapCell; }
		}

		#endregion

		#region Settings
		
		/// <summary>
		/// Order matters. Old handlers and the grid subscription are dropped before the new cell is
		/// stored, and CellType must be set before SetViewByMapCell because the prefab choice reads
		/// it. SetContent can be called again to reuse the bubble for another cell.
		/// </summary>
		public void SetContent(MapCell mapCell)
		{
			_localizationManager.LocalizationChanged -= LocalizationManagerOnLocalizationChangedAdjustNpcView;

			VIEW_UPDATED += OnViewUpdated;

			RemoveSubscribe();

			_mapCell = mapCell;
			ResetX = true;
			ResetY = true;
			ResetZ = true;
			if (Application.isEditor)
			{
				name = "UI: " + mapCell.Type + " " + MapCoords;
			}
			Verbose = false;
			// Uses the MapCoords setter, so the bubble is repositioned if a View is already
			// cached.
			MapCoords = mapCell.Coords;
			CellType = mapCell.Type;
			
			SetViewByMapCell(mapCell);

			// Also runs the fill step directly, so a View that is already present shows the new
			// cell's data.
			OnViewUpdated(this);
		}

		private void RemoveSubscribe()
		{
			if (_subscribe != null)
			{
				_subscribe.CHANGE -= SubscribeOnChange;
				_subscribe = null;
			}
		}

		#endregion
		
		#region UserMarker

		/// <summary>
		/// True only for a user cell whose user id equals the local player's id.
		/// </summary>
		private bool IsUser
		{
			get
			{
				if (_mapCell.Type == MapCellType.User)
				{
					return _mapCell.GetData<MapUser>().id == _playerInfo.UserId;
				}
				return false;
			}
		}

		/// <summary>
		/// True when the local player has a clan and the cell's user is in that clan; a missing
		/// user or clan info counts as not in the clan.
		/// </summary>
		private bool IsClan
		{
			get
			{
				if (_mapCell.Type == MapCellType.User && _playerInfo.HasClan)
				{
					var user = _mapCell.GetData<MapUser>();
					if (user == null) return false;
					var clanInfo = user.clanInfo;
					if (clanInfo == null) return false;
					return clanInfo.id == _playerInfo.ClanId;
				}
				return false;
			}
		}

		/// <summary>
		/// Checks run in order, so the player's own base wins over a clan match, and anything else
		/// gets the enemy marker.
		/// </summary>
		private AsyncSprite UserMarkerSprite
		{
			get
			{
				string spriteName = null;

				
				if (IsUser)
				{
					spriteName = "marker_player_medium";
				}
				else if (IsClan)
				{
					spriteName = "marker_clan_medium";
				}
				else
				{
					spriteName = "marker_enemy_medium";
				}
				return _spriteManager.GetSprite(spriteName);
			}
		}

		#endregion

		#region DepositMarkers

		private bool IsUserDeposit
		{
			get
			{
				if (_mapCell.Type == MapCellType.Deposit)
				{
					return _mapCell.GetData<MapDeposit>().OwnerId == _playerInfo.UserId;
				}
				return false;
			}
		}

		private bool IsClanDeposit
		{
			get
			{
				if (_mapCell.Type == MapCellType.Deposit && _playerInfo.HasClan)
				{
					return _mapCell.GetData<MapDeposit>().OwnerClanId == _playerInfo.ClanId;
				}
				return false;
			}
		}
		
		/// <summary>
		/// A deposit with an owner that is neither the player nor the player's clan.
		/// </summary>
		private bool IsEnemyDeposit
		{
			get
			{
				if (_mapCell.Type == MapCellType.Deposit)
				{
					return _mapCell.GetData<MapDeposit>().owner != null && !IsUserDeposit && !IsClanDeposit;
				}
				return false;
			}
		}

		/// <summary>
		/// Checks run in the same order: own, then clan, then enemy, and a deposit without an owner
		/// falls to the free marker. A deposit whose OwnerId is the player's id gets the player
		/// marker even if its clan id also matches.
		/// </summary>
		private AsyncSprite DepositMarkerSprite
		{
			get
			{
				string spriteName = null;
				if (IsUserDeposit)
				{
					spriteName = "marker_player_small";
				}
				else if (IsClanDeposit)
				{
					spriteName = "marker_clan_small";
				}
				else if (IsEnemyDeposit)
				{
					spriteName = "marker_enemy_small";
				}
				else
				{
					spriteName = "marker_free_small";
				}
				return _spriteManager.GetSprite(spriteName);
			}
		}

		#endregion

		#region ViewHandlers

		/// <summary>
		/// With no View loaded this does nothing. Otherwise it caches the tooltip component, snaps
		/// the position and fills fields by cell type, and decor has nothing to fill.
		/// </summary>
		private void OnViewUpdated(ViewLoader viewLoader)
		{
			if (View)
			{
				_toolTipView = View.GetComponent<MapArchipilagoToolTipView>();
				UpdatePosition(true);

				switch (_mapCell.Type)
				{
					case MapCellType.Decor:
						break;

					case MapCellType.Deposit:
						AdjustDepositView();
						break;

					case MapCellType.Npc:
						AdjustNpcView();
						break;

					case MapCellType.User:
						AdjusteUserView();
						break;
				}
			}
		}
		
		/// <summary>
		/// If the component or the user data is missing, an error is logged and the fill stops.
		/// Level shows the command centre level, the clan part is shown only when clan info exists,
		/// and Crowd is on when premiumId is above zero.
		/// </summary>
		private void AdjusteUserView()
		{
			MapArchipelagoPlayerBaseToolTipView playerBaseView = View.GetComponent<MapArchipelagoPlayerBaseToolTipView>();
            
			if (playerBaseView == null)
			{
				Log.Error("playerBase view not found");
				return;
			}

			MapUser userInfo = _mapCell.GetData<MapUser>();

			if (userInfo == null)
			{
				Log.Error("mapUserInfo is null");
				return;
			}

			playerBaseView.Name = userInfo.name;
			playerBaseView.Level = userInfo.commandCenterLevel.ToString();

			var hasClanView = userInfo.clanInfo != null;

			playerBaseView.SetActiveClanView(hasClanView);
			if (hasClanView)
			{
				playerBaseView.ClanName = userInfo.clanInfo.name;
				playerBaseView.GerbEntity = _gerbManager.GetGerb(userInfo.clanInfo.icon);
			}
			
			playerBaseView.Marker = UserMarkerSprite;
			playerBaseView.Crowd = userInfo.premiumId > 0;
		}

		private void AdjustNpcView()
		{
			MapArchipelagoNpcToolTipView npcView = View.GetComponent<MapArchipelagoNpcToolTipView>();
			MapNpc npcInfo = _mapCell.GetData<MapNpc>();
			// The NPC record supplies the localization key for the name and the per-level max hp
			// that current hp is shown against.
			MapNpcRecord npcRecord = _mapNpcRecordMap.Get(npcInfo.id);

			npcView.Name = _localizationManager.Get(npcRecord.name);
			npcView.Level = npcInfo.level.ToString();
			npcView.SetHp(npcInfo.hp, npcRecord.GetLevel(npcInfo.level).hp);
			
			// Removing before adding keeps exactly one localization handler however often this
			// runs.
			_localizationManager.LocalizationChanged -= LocalizationManagerOnLocalizationChangedAdjustNpcView;
			_localizationManager.LocalizationChanged += LocalizationManagerOnLocalizationChangedAdjustNpcView;
		}

		private void LocalizationManagerOnLocalizationChangedAdjustNpcView()
		{
			AdjustNpcView();
		}

		/// <summary>
		/// Level is written before the record check, and the timer is always hidden here. A missing
		/// record stops the fill before the grid subscription, marker and icon are set.
		/// </summary>
		private void AdjustDepositView()
		{
			MapArchipelagoDepositToolTipView depositView = View.GetComponent<MapArchipelagoDepositToolTipView>();
			MapDeposit depositInfo = _mapCell.GetData<MapDeposit>();
            
			if (depositInfo == null)
			{
				Log.Error("mapDeposit is null");
				return;
			}
            
			depositView.Level = depositInfo.level.ToString();
			depositView.IsTimer = false;

			MapDepositRecord depositRecord = _mapDepositRecordMap.Get(depositInfo.id);
			if (depositRecord == null)
			{
				Log.Error("Deposit record is null");
				return;
			}
			
			// Each grid CHANGE re-runs OnViewUpdated, which comes back here. Dropping the old
			// subscription first stops the handlers from piling up.
			RemoveSubscribe();
			_subscribe = _gridManager.Current.Subscribe(_mapCell.Coords);
			_subscribe.CHANGE += SubscribeOnChange;

			depositView.Marker = DepositMarkerSprite;
			depositView.ResourceIcon = depositRecord.resourceId;
		}

		private void SubscribeOnChange()
		{
			OnViewUpdated(this);
		}

		#endregion

		public MapCellType CellType { get; private set; }

		/// <summary>
		/// All three hooks are detached before the base class disposes the view.
		/// </summary>
		public override void Dispose()
		{
			_localizationManager.LocalizationChanged -= LocalizationManagerOnLocalizationChangedAdjustNpcView;
			VIEW_UPDATED -= OnViewUpdated;
			RemoveSubscribe();
			base.Dispose();
		}

		/// <summary>
		/// Each branch ends in LoadDefaultView, so the bubble prefab depends only on CellType.
		/// </summary>
		private void SetViewByMapCell(MapCell mapCell)
		{
			switch (mapCell.Type)
			{
				case MapCellType.Decor:
					SetMapDecor(mapCell);
					break;

				case MapCellType.Deposit:
					SetMapDeposit(mapCell.GetData<MapDeposit>());
					break;

				case MapCellType.Npc:
					SetMapNpc(mapCell.GetData<MapNpc>());
					break;

				case MapCellType.User:
					SetMapUser(mapCell.GetData<MapUser>());
					break;
			}
		}

		private void SetMapDecor(MapCell cell)
		{
			LoadDefaultView();
		}

		private void SetMapDeposit(MapDeposit deposit)
		{
			LoadDefaultView();
		}

		private void SetMapNpc(MapNpc npc)
		{
			LoadDefaultView();
		}

		private void SetMapUser(MapUser user)
		{
			LoadDefaultView();
		}
		
		/// <summary>
		/// Remembers the prefab name so ReloadView can load the same one again.
		/// </summary>
		public override void LoadView(string prefabName, bool destroyCurrent = false, bool reloading = false, bool callEvent = true)
		{
			_prefabName = prefabName;
			base.LoadView(prefabName, destroyCurrent, reloading, callEvent);
		}
		
		public void ReloadView()
		{
			if (!string.IsNullOrEmpty(_prefabName))
			{
				LoadView(_prefabName);
			}
			else
			{
				LoadDefaultView();
			}
		}

		/// <summary>
		/// Decor loads nothing, so decor cells never get a View and OnViewUpdated never fills them.
		/// </summary>
		protected override void LoadDefaultView()
		{
			switch (CellType)
			{
				case MapCellType.Decor:
					break;

				case MapCellType.Deposit:
					LoadView("UI/DepositBubble");
					break;

				case MapCellType.Npc:
					LoadView("UI/NpcBubble");
					break;

				case MapCellType.User:
					LoadView("UI/PlayerBaseBubble");
					break;
			}
		}

		public void ResetTransform()
		{
			transform.localScale = Vector3.one;
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
		}
	}
}
