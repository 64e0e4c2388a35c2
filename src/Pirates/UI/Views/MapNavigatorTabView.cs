/*
 * Navigator tab that shows the search filters and found-object count and feeds a table of found
 * islands, picking a row view by each island model's type. As the table's data source, it creates
 * or reuses cells. On new cells it chains the row click events and localization callback into its
 * own, so outside listeners subscribe only to this tab. Filter and upgrade buttons are bound on
 * enable and cleared on disable.
 */
using Pirates.UI.Models;
using System;
using System.Collections.Generic;
using Utilities;
using UnityEngine;
using UnityEngine.UI;
using Tacticsoft;

namespace Pirates.UI.Views
{
	public sealed class MapNavigatorTabView : Core.BehaviourWithModel<MapNavigatorTabModel>, ILocalizeableContainer, ITableViewDataSource
	{
		#region Variables
		/// <summary>
		/// GetCellForRowInTableView chains this into each new row and also calls it for that row.
		/// </summary>
		private System.Action<Component> _localeazableCreated;
		public System.Action<Component> LocaleazableCreated { get { return _localeazableCreated; } set { _localeazableCreated = value; } }

		[SerializeField]
		private Text _txtIslandType;
		[SerializeField]
		private Text _txtIslandLevel;
		[SerializeField]
		private Button _btnChangeIslandType;
		[SerializeField]
		private Button _btnChangeIslandLevel;
		[SerializeField]
		private Button _btnUpgradeInfo;

		[SerializeField]
		private GameObject _goNoIslandsFound;

		[SerializeField]
		private ExtendedTableView _extendedTableView;

		[SerializeField]
		private Text _txtRadiusSearch;
		[SerializeField]
		private Text _txtFindedObjectsCount;

		[SerializeField]
		private GameObject _goLoading;


		private readonly OneListener<MapNavigatorItemAction, MapNavigatorModel> _onButtonActionClickListener = new OneListener<MapNavigatorItemAction, MapNavigatorModel>();
		public event Action<MapNavigatorItemAction, MapNavigatorModel> ON_BUTTON_ACTION_CLICK
		{
			add { _onButtonActionClickListener.Add(value); }
			remove { _onButtonActionClickListener.Remove(value); }
		}

		private readonly OneListener<MapNavigatorItemAction, MapNavigatorModel, int> _onButtonMarchActionClickListener = new OneListener<MapNavigatorItemAction, MapNavigatorModel, int>();
		public event Action<MapNavigatorItemAction, MapNavigatorModel, int> ON_BUTTON_MARCH_ACTION_CLICK
		{
			add { _onButtonMarchActionClickListener.Add(value); }
			remove { _onButtonMarchActionClickListener.Remove(value); }
		}

		private readonly OneListener _onChangeIslandTypeClickListener = new OneListener();
		public event Action ON_CHANGE_ISLAND_TYPE_CLICK
		{
			add { _onChangeIslandTypeClickListener.Add(value); }
			remove { _onChangeIslandTypeClickListener.Remove(value); }
		}

		private readonly OneListener _onChangeIslandLevelClickListener = new OneListener();
		public event Action ON_CHANGE_ISLAND_LEVEL_CLICK
		{
			add { _onChangeIslandLevelClickListener.Add(value); }
			remove { _onChangeIslandLevelClickListener.Remove(value); }
		}

		private readonly OneListener _onUpgradeInfoClickListener = new OneListener();
		public event Action ON_UPGRADE_INFO_CLICK
		{
			add { _onUpgradeInfoClickListener.Add(value); }
			remove { _onUpgradeInfoClickListener.Remove(value); }
		}



		#endregion Variables

		#region MonoBehaviour Methods
		protected override void OnEnable()
		{
			base.OnEnable();

			// Each button calls its listener's Invoke directly, and the public events above add
			// and remove handlers on those listeners.
			_btnChangeIslandType.onClick.AddListener(_onChangeIslandTypeClickListener.Invoke);
			_btnChangeIslandLevel.onClick.AddListener(_onChangeIslandLevelClickListener.Invoke);
			_btnUpgradeInfo.onClick.AddListener(_onUpgradeInfoClickListener.Invoke);
		}

		protected override void OnDisable()
		{
			base.OnDisable();

			// RemoveAllListeners clears every runtime listener on these buttons, not only the ones
			// added in OnEnable.
			_btnChangeIslandType.onClick.RemoveAllListeners();
			_btnChangeIslandLevel.onClick.RemoveAllListeners();
			_btnUpgradeInfo.onClick.RemoveAllListeners();
		}

		/// <summary>
		/// Write-only switch for the loading indicator object.
		/// </summary>
		public bool IsLoading
		{
			set { _goLoading.SetActive(value); }
		}

		#endregion MonoBehaviour Methods

		protected override void OnApplyModel(MapNavigatorTabModel model)
		{
			base.OnApplyModel(model);

			// The table gets this view as its data source even for a null model, in which case
			// GetNumberOfRowsForTableView returns 0.
			_extendedTableView.DataSource = this;

			if (model == null)
				return;

			// The empty marker shows only when Islands is empty, and the count label shows the
			// same count, for example "0".
			_goNoIslandsFound.SetActive(model.Islands.Count == 0);
			_txtFindedObjectsCount.text = model.Islands.Count.ToString();
		}

		protected override void OnModelChanged(MapNavigatorTabModel model)
		{
			_txtIslandType.text = model.IslandTypeName;
			_txtIslandLevel.text = model.IslandLevelIndexName;
			_txtRadiusSearch.text = model.SearchRadiusName;
		}

		public int GetNumberOfRowsForTableView(ITableView tableView)
		{
			return Model == null ? 0 : Model.Islands.Count;
		}

		public ITableViewCell GetCellForRowInTableView(ITableView tableView, int row)
		{
			// Needs a non-null Model and a row within Model.Islands.
			var model = Model.Islands[row];

			// Lookup uses the exact runtime type. A model of any other type, including a subclass
			// of these three, makes the indexer throw KeyNotFoundException.
			var modelsBindinds = new Dictionary<Type, Type>
			{
				{ typeof(MapUserNavigatorModel),	typeof (MapUserNavigatorItemView) },
				{ typeof(MapNpcNavigatorModel),		typeof (MapNpcNavigatorItemView) },
				{ typeof(MapDepositNavigatorModel),	typeof (MapDepositNavigatorItemView) },
			};

			// Get is tried first, and Create runs only when it returns null. Subscriptions are
			// added only to created cells, so a reused cell keeps its earlier ones and is not
			// subscribed twice.
			var itemView = (MapNavigatorItemView)tableView.Get(modelsBindinds[model.GetType()]);
			if (null == itemView)
			{
				itemView = (MapNavigatorItemView)tableView.Create(modelsBindinds[model.GetType()]);

				itemView.ON_BUTTON_ACTION_CLICK
					+= _onButtonActionClickListener.Invoke;

				itemView.ON_BUTTON_MARCH_ACTION_CLICK
					+= _onButtonMarchActionClickListener.Invoke;

				// Row callbacks reach this tab's callback, and the new row itself is reported once
				// right after.
				itemView.LocaleazableCreated += _localeazableCreated.Invoke;
				_localeazableCreated.SafeInvoke(itemView);
			}

			// The model is assigned on every call, for new and reused cells alike.
			itemView.Model = model;

			return itemView;
		}
	}
}
