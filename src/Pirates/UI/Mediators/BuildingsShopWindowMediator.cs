/*
 * Runs the buildings shop window and its five tabs. Mediate registers one tab mediator per tab
 * label and subscribes to its events. It then injects and mediates each one, and feeds it its shop
 * record and the resource name map. ShowStart only continues on the player's own location: it
 * reads the town hall, subscribes to upgrade and research events, pushes the town-hall level to
 * every tab, and chooses which tab to show. Tab clicks hide the previous tab, show the new one and
 * refresh the bottom count line. HideStart and UnMediate undo the subscriptions. Only the
 * resources and army tabs get a per-town-hall-level building limit.
 */
using Common.Data;
using Injection;
using Pirates.BuildingsShop;
using Pirates.Mediators;
using Pirates.Managers;
using Pirates.Records;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Pirates.UI.Mediators
{
	public class BuildingsShopWindowMediator : LocalizedWindowMediator<BuildingsShopWindowView>
	{
		[Inject]
		private IInject _inject;

		[Inject]
		private global::Records.WindowsRecordMap _shopRecord;

		[Inject]
		private RequirementRecordMap _requirement;

		[Inject]
		private global::Locations.LocationModel _locationModel;

		[Inject]
		private ValidationManager _validationManager;

		[Inject]
		private global::Managers.ActionManager _actionManager;

		[Inject]
		private LocalizationManager _localizationManager;

		[Inject]
		private BuildingsCountPerCCLevelRecordMap _buildingsCountPerCcLevelRecordMap;

		[Inject]
		private BuildingRecordMap _buildingRecordMap;

		/// <summary>
		/// Set in ShowStart from the first town hall found; while it is null,
		/// GetMaxBuildingCountOnTab returns 0.
		/// </summary>
		private global::Locations.LocationBuilding _townHall;

		/// <summary>
		/// The tab currently shown; only ShowCurrentView assigns it, and the update handlers act on
		/// it alone.
		/// </summary>
		private BuildingShopMediatorView _selected;

		/// <summary>
		/// Only the first ShowStart without window data selects the resources tab; later ones
		/// refresh whatever tab was left selected.
		/// </summary>
		private bool _wasFirstOpened;

		private global::Locations.Logics.LocationUpgradeLogic _locationUpgradeLogic;

		private ResearchCardLogic _locationResearchCardLogic;

		/// <summary>
		/// Maps resource type id to localization key; the same dictionary instance is handed to
		/// every tab in SetBaseData.
		/// </summary>
		private Dictionary<int, string> _resourceLocalizationMap = new Dictionary<int, string>();

		/// <summary>
		/// Keyed by tab label; Map ignores a label that is already present, so the first
		/// registration wins.
		/// </summary>
		private Dictionary<string, BuildingShopMediatorView> _mediatorCollection = new Dictionary<string, BuildingShopMediatorView>();

		/// <summary>
		/// The order here decides which tab GetTabByBuildingId returns when several shop records
		/// list the same building id.
		/// </summary>
		private List<string> _tabIds = new List<string>();

		private global::Locations.Location _location;

		public BuildingsShopWindowMediator()
		{
		}

		/// <summary>
		/// Order matters: the collection is cleared and refilled, then the tabs are injected and
		/// mediated, and only then do they receive base data. The resource map is filled before the
		/// loop because SetBaseData passes it along.
		/// </summary>
		public override void Mediate(object value)
		{
			base.Mediate(value);
			base.Target.Initialize(_localizationManager);
			base.Target.TAB_BUTTON_CLICK += new System.Action<string>(this.OnTabClick);
			this._resourceLocalizationMap.Clear();
			this._mediatorCollection.Clear();
			this.RegisterTabMediators();
			this.MediateTabMediators();
			this._tabIds.Add("buildings_resources");
			this._tabIds.Add("buildings_army");
			this._tabIds.Add("buildings_strategic");
			this._tabIds.Add("buildings_defense");
			this._tabIds.Add("buildings_decor");
			this._resourceLocalizationMap.Add(2, UIText.FOOD);
			this._resourceLocalizationMap.Add(6, UIText.GOLD);
			this._resourceLocalizationMap.Add(4, UIText.ORE);
			this._resourceLocalizationMap.Add(5, UIText.STONE);
			this._resourceLocalizationMap.Add(3, UIText.WOOD);
			foreach (string _tabId in this._tabIds)
			{
				global::Records.Initialization.ShopWindowRecord byLabel = this._shopRecord.GetByLabel(_tabId);
				// A label with no shop record is skipped, so that tab gets no base data and no
				// max-count mode.
				if (byLabel == null)
				{
					continue;
				}
				this.SetBaseData(byLabel);
			}
			base.LinkUIKey(UILinkKey.BuildingsShopWindowView_DefenseButton, base.Target.DefenseButton);
			base.LinkUIKey(UILinkKey.BuildingsShopWindowView_ResourceButton, base.Target.ResourceButton);
			base.LinkUIKey(UILinkKey.BuildingsShopWindowView_StrategicButton, base.Target.StrategicButton);
			base.LinkUIKey(UILinkKey.BuildingsShopWindowView_ArmyButton, base.Target.ArmyButton);
			base.LinkUIKey(UILinkKey.BuildingsShopWindowView, base.Target);
		}

		/// <summary>
		/// For each pair, the view is cast and the four handlers are subscribed. Dependencies are
		/// injected into the mediator before Initialize and Mediate run, so both calls see injected
		/// fields.
		/// </summary>
		private void MediateTabMediators()
		{
			foreach (KeyValuePair<string, BuildingShopMediatorView> mediatorCollection in this._mediatorCollection)
			{
				BuildingShopTabBaseView value = mediatorCollection.Value.View as BuildingShopTabBaseView;
				BuildingShopTabBaseMediator mediator = mediatorCollection.Value.Mediator;
				mediator.BUILDING_BUILD += new Action<int, List<ValidationResult>>(this.OnBuildingBuild);
				mediator.NEED_UPGRADE_BUILDING += new Action<global::Locations.LocationBuilding>(this.OnNeedUpgardeBuilding);
				mediator.NEED_FOCUS_ON_ITEM += new Action<int>(this.OnNeedFocusOnItem);
				mediator.INFO_CLICK += new Action<BuildingRecord>(this.OnInfoButtonClick);
				this._inject.Inject(mediator);
				mediator.Initialize(mediatorCollection.Key);
				mediator.Mediate(value);
			}
		}

		/// <summary>
		/// Only the failed validation results are passed on. The action manager receives them
		/// together with upgrade data for the id and a callback. That callback queues
		/// ActionPlaceBuildingOnLocation for the same id.
		/// </summary>
		private void OnBuildingBuild(int id, List<ValidationResult> validationResult)
		{
			List<ValidationResult> list = (
				from x in validationResult
				where !x.IsValid
				select x).ToList<ValidationResult>();
			this._actionManager.AddAction(list, new Pirates.Managers.Actions.ActionUpgradeBuildingData(id, true), () => {
				this._actionManager.AddAction(new Pirates.Managers.Actions.ActionBase[] { new Pirates.Managers.Actions.ActionPlaceBuildingOnLocation(id) });
			}, null);
		}

		/// <summary>
		/// Passes this window's id and data as a PathWindow so that the info window carries a
		/// reference back to the shop state.
		/// </summary>
		private void OnInfoButtonClick(BuildingRecord buildingRecord)
		{
			_windowManager.Open(WindowId.INFO_BUILDING_RECORD, new InfoBuildingWindowData(buildingRecord), new PathWindow(base.Id, base.Data));
		}

		private void OnNeedFocusOnItem(int id)
		{
			this.FocusOnItem(id);
		}

		private void OnNeedUpgardeBuilding(global::Locations.LocationBuilding building)
		{
			_windowManager.Open(WindowId.INFO_UPGRADE, new InfoUpgradeWindowData(building, false), new PathWindow(base.Id, base.Data));
		}

		/// <summary>
		/// Only the visible tab is refreshed; hidden tabs update when they are next shown through
		/// UpdateTab paths.
		/// </summary>
		private void OnCardResearchComplete(int cardId)
		{
			if (this._selected != null)
			{
				this._selected.Mediator.UpdateTab();
			}
		}

		/// <summary>
		/// Does nothing for a label that has no registered tab. Resources and army are switched to
		/// max-count mode before they receive the map and the record.
		/// </summary>
		private void SetBaseData(global::Records.Initialization.ShopWindowRecord tabData)
		{
			if (this._mediatorCollection.TryGetValue(tabData.label, out BuildingShopMediatorView buildingShopMediatorView))
			{
				if (tabData.label == "buildings_resources" || tabData.label == "buildings_army")
				{
					buildingShopMediatorView.Mediator.SetMaxBuildingCountMode();
				}
				buildingShopMediatorView.Mediator.SetResourseLocalizationMap(this._resourceLocalizationMap);
				buildingShopMediatorView.Mediator.SetBaseData(tabData);
			}
		}

		/// <summary>
		/// Active tabs are hidden before they are detached. Removing a freshly created delegate
		/// works because delegates compare equal by target and method.
		/// </summary>
		private void UnmediateChildViews()
		{
			foreach (KeyValuePair<string, BuildingShopMediatorView> mediatorCollection in this._mediatorCollection)
			{
				BuildingShopTabBaseMediator mediator = mediatorCollection.Value.Mediator;
				if (mediator == null)
				{
					continue;
				}
				if (mediator.Active)
				{
					mediator.OnHide();
				}
				mediator.BUILDING_BUILD -= new Action<int, List<ValidationResult>>(this.OnBuildingBuild);
				mediator.NEED_UPGRADE_BUILDING -= new Action<global::Locations.LocationBuilding>(this.OnNeedUpgardeBuilding);
				mediator.NEED_FOCUS_ON_ITEM -= new Action<int>(this.OnNeedFocusOnItem);
				mediator.INFO_CLICK -= new Action<BuildingRecord>(this.OnInfoButtonClick);
				mediator.UnMediate();
			}
		}

		public override void UnMediate()
		{
			base.UnMediate();
			base.Target.TAB_BUTTON_CLICK -= new System.Action<string>(this.OnTabClick);
			this.UnmediateChildViews();
		}

		/// <summary>
		/// Returns early when there is no current location or it is not the player's own, leaving
		/// _townHall and the event subscriptions as they were.
		/// </summary>
		public override void ShowStart()
		{
			base.ShowStart();
			global::Locations.Location current = this._locationModel.Current;
			if (current == null || !current.IsSelf)
			{
				return;
			}
			global::Locations.Managers.LocationBuildingManager locationBuildingManager = current.Managers.Get<global::Locations.Managers.LocationBuildingManager>();
			// The list is borrowed from ListPool and pushed back once the first entry is read.
			// Indexing [0] expects at least one town hall and throws on an empty list.
			List<global::Locations.LocationBuilding> byBuildingId = locationBuildingManager.GetByBuildingId(global::Types.BuildingId.TownHall, ListPool<global::Locations.LocationBuilding>.Pop());
			this._townHall = byBuildingId[0];
			ListPool.Push<global::Locations.LocationBuilding>(byBuildingId);
            this._locationResearchCardLogic = current.Logics.Get<ResearchCardLogic>();
            this._locationUpgradeLogic = current.Logics.Get<global::Locations.Logics.LocationUpgradeLogic>();
			// These subscriptions are made on every ShowStart and removed in HideStart, so each
			// show/hide pair stays balanced.
			this._locationUpgradeLogic.CHANGE += new System.Action<int>(this.OnUpgradeLogicChange);
			this._locationResearchCardLogic.COMPLETE += new Action<int>(this.OnCardResearchComplete);            
			base.Target.TitleLabel = this._localizationManager.Get("shop");
			foreach (BuildingShopMediatorView value in this._mediatorCollection.Values)
			{
				value.Mediator.SetTownHallLevel(this._townHall.Level);
			}
			// There are three cases. With no data, the first open selects the resources tab, and
			// later opens refresh _selected, which must already be set. With data where
			// SwitchOnlyTab is false, the view focuses the given building. Otherwise it only
			// switches to data.TabId.
			BuildingsShopWindowData data = base.Data as BuildingsShopWindowData;
			if (data == null)
			{
				if (!this._wasFirstOpened)
				{
					base.Target.SelectTab("buildings_resources");
					this._wasFirstOpened = true;
				}
				else
				{
					this.UpdateMaxBuildingCountOnTab(this._selected);
					this._selected.Mediator.UpdateTab();
					this.SetBottomContainerData(this._selected.Mediator.Index);
				}
			}
			else if (!data.SwitchOnlyTab)
			{
				this.FocusOnItem(data.BuildingId);
			}
			else
			{
				base.Target.SelectTab(data.TabId);
			}
		}

		/// <summary>
		/// Disposes only the visible tab's mediator. The null checks cover a ShowStart that
		/// returned early before the logics were fetched.
		/// </summary>
		public override void HideStart()
		{
			base.HideStart();
			if (this._selected != null)
			{
				this._selected.Mediator.Dispose();
			}
			if (this._locationUpgradeLogic != null)
			{
				this._locationUpgradeLogic.CHANGE -= new System.Action<int>(this.OnUpgradeLogicChange);
			}
			if (this._locationResearchCardLogic != null)
			{
				this._locationResearchCardLogic.COMPLETE -= new Action<int>(this.OnCardResearchComplete);
			}
		}

		/// <summary>
		/// ShowCurrentView runs first so the new tab's limit is applied before the bottom line
		/// reads its counts.
		/// </summary>
		private void OnTabClick(string index)
		{
			this.ShowCurrentView(index);
			this.SetBottomContainerData(index);
		}

		/// <summary>
		/// When the tab needs the bottom line, it shows the localized quantity label and
		/// "current/total". For example, 3 built of a limit of 5 reads "3/5". Otherwise the
		/// container is hidden.
		/// </summary>
		private void SetBottomContainerData(string tabIndex)
		{
			BuildingShopTabBaseMediator mediator = this._mediatorCollection.GetValue<string, BuildingShopMediatorView>(tabIndex).Mediator;
			if (mediator.NeedBottomContainer)
			{
				base.Target.BottomContainer.gameObject.SetActive(true);
				base.Target.SetBottomLineText(string.Concat(this._localizationManager.Get(UIText.QuantityBuilding), ": "));
				base.Target.SetBuildingCountOnTab(string.Concat(mediator.GetCurrentBuildingCountOnTab(), "/", mediator.GetTotalBuildingCountOnTab()));
			}
			else
			{
				base.Target.BottomContainer.gameObject.SetActive(false);
			}
		}

		private void RegisterTabMediators()
		{
			// The labels must match the ones in _tabIds and the shop records, because every lookup
			// uses these strings.
			this.Map("buildings_resources", new BuildingsShopProductionMediator(), base.Target.ResourceView);
			this.Map("buildings_army", new BuildingsShopArmyMediator(), base.Target.ArmyView);
			this.Map("buildings_strategic", new BuildingsShopStrategicMediator(), base.Target.StrategicView);
			this.Map("buildings_defense", new BuildingsShopDefenceMediator(), base.Target.DefenceView);
			this.Map("buildings_decor", new BuildingsShopDecorMediator(), base.Target.DecorView);
		}

		private void Map(string index, BuildingShopTabBaseMediator mediator, BuildingShopTabBaseView view)
		{
			if (this._mediatorCollection.ContainsKey(index))
			{
				return;
			}
			this._mediatorCollection.Add(index, new BuildingShopMediatorView(mediator, view));
		}

		/// <summary>
		/// The previous tab is hidden even if the new label is unknown; in that case _selected
		/// keeps pointing at the hidden tab.
		/// </summary>
		private void ShowCurrentView(string index)
		{
			if (this._selected != null)
			{
				this._selected.Mediator.OnHide();
			}
			if (this._mediatorCollection.TryGetValue(index, out BuildingShopMediatorView value))
			{
				this.UpdateMaxBuildingCountOnTab(value);
				value.Mediator.OnShow();
				this._selected = value;
			}
		}

		/// <summary>
		/// An id found in no tab yields an empty label. The null check then skips the item focus
		/// when no pair comes back.
		/// </summary>
		private void FocusOnItem(int buildingId)
		{
			string tabByBuildingId = this.GetTabByBuildingId(buildingId);
			base.Target.SelectTab(tabByBuildingId);
			BuildingShopMediatorView value = this._mediatorCollection.GetValue<string, BuildingShopMediatorView>(tabByBuildingId);
			if (value != null)
			{
				value.Mediator.FocusOnItem(buildingId);
			}
		}

		/// <summary>
		/// Uses the first item of the tab's shop record to find a building baseId, then looks up
		/// the limit for that baseId at the town-hall level. For example, a resources tab whose
		/// first item has baseId B gives GetLimit(B, level). The record must exist and have items,
		/// or First throws.
		/// </summary>
		private int GetMaxBuildingCountOnTab(string tabId)
		{
			int limit = 0;
			if (this._townHall != null)
			{
				global::Records.Initialization.ShopWindowRecord byLabel = this._shopRecord.GetByLabel(tabId);
				int id = byLabel.items.First<IdLevel>().id;
				BuildingRecord buildingRecord = this._buildingRecordMap.GetBuildingRecord(id);
				limit = this._buildingsCountPerCcLevelRecordMap.GetLimit(buildingRecord.baseId, this._townHall.Level);
			}
			return limit;
		}

		/// <summary>
		/// Returns the first tab, in _tabIds order, whose shop record lists the id. Unlike Mediate,
		/// it does not skip a missing record.
		/// </summary>
		private string GetTabByBuildingId(int id)
		{
			foreach (string _tabId in this._tabIds)
			{
				global::Records.Initialization.ShopWindowRecord byLabel = this._shopRecord.GetByLabel(_tabId);
				if (!byLabel.items.Any<IdLevel>((IdLevel x) => x.id == id))
				{
					continue;
				}
				return byLabel.label;
			}
			return string.Empty;
		}

		/// <summary>
		/// Only resources and army receive a limit, which matches the tabs put in max-count mode by
		/// SetBaseData.
		/// </summary>
		private void UpdateMaxBuildingCountOnTab(BuildingShopMediatorView mediatorView)
		{
			string index = mediatorView.Mediator.Index;
			if (index == "buildings_resources" || index == "buildings_army")
			{
				int maxBuildingCountOnTab = this.GetMaxBuildingCountOnTab(index);
				mediatorView.Mediator.SetMaxBuildingCountOnTab(maxBuildingCountOnTab);
			}
		}

		/// <summary>
		/// The object id is not used. Any upgrade change refreshes the visible tab's limit, its
		/// contents and the bottom count.
		/// </summary>
		private void OnUpgradeLogicChange(int opbjectId)
		{
			if (this._selected != null)
			{
				this.UpdateMaxBuildingCountOnTab(this._selected);
				this._selected.Mediator.UpdateTab();
				this.SetBottomContainerData(this._selected.Mediator.Index);
			}
		}
	}
}
