/*
 * Holds the fixed setup for the combine screen: four item tabs keyed by index and the slot count
 * for levels 1 to 6. Config must run before any lookup, since both tables start empty. Tab lookups
 * that miss fall back to a materials tab built on demand, whose name comes from the injected
 * LocalizationManager. Slot lookups that miss return null, so callers must check.
 */
using System.Collections.Generic;
using System.Linq;
using MVC.Configurations;
using Context;
using Common.Data;
using Injection;
using Pirates.Managers;

namespace Pirates.UI.Components
{
	public class CombineObjectsConfigurator : IConfigurable
	{
		/// <summary>
		/// Returned by SlotsCount as a fixed value, separate from the per-level counts, which reach
		/// at most 6.
		/// </summary>
		private const int SLOTS_COUNT = 6;

		/// <summary>
		/// Tabs keyed by their own index field, 0 to 3, so GetTabIndex(i) equals i for a registered
		/// tab.
		/// </summary>
		private Dictionary<int, CombineTabInfo> _tabs = new Dictionary<int, CombineTabInfo>();
		private Dictionary<int, CombineSlotsInfo> _slots = new Dictionary<int, CombineSlotsInfo>();

		[Inject]
		private LocalizationManager _localizationManager;

		public CombineObjectsConfigurator ()
		{
		}

		public void Config(IContext context)
		{
			RegisterTabs ();
			RegisterSlots ();
		}

		/// <summary>
		/// Builds a new list on each read; changing the list does not change the registered tabs.
		/// </summary>
		public List<CombineTabInfo> Tabs
		{
			get { return _tabs.Values.ToList(); }
		}

		public int SlotsCount
		{
			get { return SLOTS_COUNT; }
		}

		/// <summary>
		/// An unknown index such as 9 returns the default tab, whose index is 0, rather than null.
		/// </summary>
		public CombineTabInfo GetTab(int index)
		{
			if (!_tabs.TryGetValue(index,out CombineTabInfo result))
			{
				return DefaultTab;
			}

			return result;
		}

		/// <summary>
		/// Looks up by the item's level; a null item or a level outside 1 to 6 gives null.
		/// </summary>
		public CombineSlotsInfo GetSlots(IdLevelCount item)
		{
			if (item == null) {
				return null;
			}

			if (!_slots.TryGetValue (item.level, out CombineSlotsInfo result)) {
				return null;
			}

			return result;
		}

		public CombineSlotsInfo GetSlots(int level)
		{
			if (!_slots.TryGetValue (level, out CombineSlotsInfo result)) {
				return null;
			}

			return result;
		}

		/// <summary>
		/// Linear scan over the tabs, returning the first tab with a matching type; a type with no
		/// tab, such as one outside the four registered, maps to index 0.
		/// </summary>
		public int GetTabIndexByType(global::Types.ItemTypes type)
		{
			foreach (var item in _tabs) {
				if (item.Value.type == type) {
					return item.Value.index;
				}
			}

			return DefaultTab.index;
		}

		/// <summary>
		/// Example: GetTabIndex(2) returns 2, while GetTabIndex(7) falls back to 0 through the
		/// default tab.
		/// </summary>
		public int GetTabIndex(int index)
		{
			var result = GetTab (index);
			return result.index;
		}

		/// <summary>
		/// The local index and the tab's own index field are set separately and must stay equal, or
		/// GetTabIndex and GetTabIndexByType disagree with the dictionary key.
		/// </summary>
		private void RegisterTabs()
		{
			int firstIndex=0;
			var first = new CombineTabInfo ();
			first.index = 0;
			first.name = "materials";
			first.type = global::Types.ItemTypes.Material;
			first.errorText = "no_materials";
			first.popupInfo = new ComponentsPopupInfo 
			{
				titleLabel = "materials",
				buyTitleLabel = "buy_materials",
				chestsDescription = "info_popup_materials_chests",
				questsDescription = "info_popup_materials_quests",
				showQuests = true,
				showChests = true
			};

			RegisterTab (firstIndex, first);

			int secondIndex=1;
			var second = new CombineTabInfo ();
			second.index = 1;
			second.name = "runes";
			second.type = global::Types.ItemTypes.Rune;
			second.errorText = "no_runes";
			second.popupInfo = new ComponentsPopupInfo 
			{
				titleLabel = "runes",
				buyTitleLabel = "buy_runes",
				chestsDescription = string.Empty,
				questsDescription = "info_popup_runes_quests",
				showQuests = true,
				showChests = false
			};
			RegisterTab (secondIndex, second);

			int thirdIndex=2;
			var third = new CombineTabInfo ();
			third.index = 2;
			third.name = "details";
			third.type = global::Types.ItemTypes.Piece;
			third.errorText = "no_details";
			third.popupInfo = new ComponentsPopupInfo 
			{
				titleLabel = "details",
				buyTitleLabel = "buy_datails",
				chestsDescription = "info_popup_details_chests",
				questsDescription = "info_popup_materials_quests",
				showQuests = false,
				showChests = true
			};
			RegisterTab (thirdIndex, third);

			int fourthIndex=3;
			var fourth = new CombineTabInfo ();
			fourth.index = 3;
			fourth.name = "cores";
			fourth.type = global::Types.ItemTypes.Core;
			fourth.errorText = "no_cores";
			fourth.popupInfo = new ComponentsPopupInfo 
			{
				titleLabel = "cores",
				buyTitleLabel = "buy_cores",
				chestsDescription = "info_popup_cores_chests",
				questsDescription = "info_popup_materials_quests",
				showQuests = false,
				showChests = true
			};
			RegisterTab (fourthIndex, fourth);
		}

		/// <summary>
		/// Each level's count is one more than its level for levels 1 to 5; level 6 is registered
		/// with a count of 0.
		/// </summary>
		private void RegisterSlots()
		{
			RegisterSlot (1, new CombineSlotsInfo {
				level = 1, 
				count = 2
			});
			RegisterSlot (2, new CombineSlotsInfo {
				level = 2, 
				count = 3
			});
			RegisterSlot (3, new CombineSlotsInfo {
				level = 3, 
				count = 4
			});
			RegisterSlot (4, new CombineSlotsInfo {
				level = 4, 
				count = 5
			});
			RegisterSlot (5, new CombineSlotsInfo {
				level = 5, 
				count = 6
			});
			RegisterSlot (6, new CombineSlotsInfo {
				level = 6, 
				count = 0
			});
		}

		/// <summary>
		/// Re-registering an index replaces the earlier tab, so a repeated Config call does not
		/// throw.
		/// </summary>
		private void RegisterTab(int index,CombineTabInfo info)
		{
			if (_tabs.ContainsKey (index)) {
				_tabs[index]=info;
			}else{
				_tabs.Add(index,info);
			}
		}

		private void RegisterSlot(int level,CombineSlotsInfo info)
		{
			if (_slots.ContainsKey (level)) {
				_slots[level]=info;
			}else{
				_slots.Add(level,info);
			}
		}

		/// <summary>
		/// Built anew on each read and needs the injected localization manager. Unlike the
		/// registered tabs, its name is already localized, and it has no error text or popup info,
		/// so those fields are null.
		/// </summary>
		private CombineTabInfo DefaultTab 
		{
			get 
			{
				var result = new CombineTabInfo ();
				result.index = 0;
				result.name = _localizationManager.Get( "materials");
				result.type = global::Types.ItemTypes.Material;
				return result;
			}
		}
	}

	/// <summary>
	/// Number of slots shown for one level.
	/// </summary>
	public class CombineSlotsInfo
	{
		public int level;
		public int count;
	}

	/// <summary>
	/// One tab of the combine screen; name, errorText and the popup labels hold keys, not display
	/// text.
	/// </summary>
	public class CombineTabInfo
	{
		public int index;
		public string name;
		public global::Types.ItemTypes type;
		public string errorText;
		public ComponentsPopupInfo popupInfo;
	}

	/// <summary>
	/// Keys for the info popup of a tab plus flags that choose whether the quests and chests
	/// sections show.
	/// </summary>
	public class ComponentsPopupInfo
	{
		public string titleLabel;
		public string buyTitleLabel;
		public string chestsDescription;
		public string questsDescription;
		public bool showQuests;
		public global::Types.ItemTypes type;
		public bool showChests;
	}
}
