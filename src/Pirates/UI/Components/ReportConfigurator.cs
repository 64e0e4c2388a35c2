/*
 * Maps each report type to its icons, banners, title keys, argument kind and window, in a list
 * filled by Config. Each type has an entry for the normal case and often a second for a failed
 * report, told apart by the failed flag. GetInfo picks the first entry matching the type and
 * whether the state is Failure, falling back to a placeholder, and the title, banner, icon,
 * description and name getters all build on it. Description and name text go through the injected
 * LocalizationManager, so injection must be done before they are called.
 */
using System.Linq;
using System.Collections.Generic;
using MVC.Configurations;
using Context;
using Injection;
using Pirates.Managers;
using Pirates.Net.Summary;
using Pirates.Types;

namespace Pirates.UI.Components
{
	public class ReportConfigurator : IConfigurable
	{
		/// <summary>
		/// A list rather than a dictionary, so duplicate type and flag pairs are allowed and only
		/// the first one added is ever found.
		/// </summary>
		private List<ReportInfo> _types = new List<ReportInfo>();
        
		[Inject]
		private LocalizationManager _localizationManager;

		[Inject]
		private PlayerProfile _playerProfile;

		[Inject]
		private global::Managers.ActionManager _actionManager;

		public ReportConfigurator ()
		{
		}

		/// <summary>
		/// Registration order matters: for Assault with failed set, the entry added right after the
		/// normal Assault entry is found before the later one, since lookups take the first match.
		/// </summary>
		public void Config(IContext context)
		{
			var attackInfo = new ReportInfo 
			{
				type = ReportType.Attack,
				failed = false,
				successfulIcon = "event_attack_base_successful",
				unsuccessfulIcon = "event_attack_base_unsuccessful",
				successfulBanner = "report_base_attack",
				unsuccessfulBanner = "base_attack_fail",
				successfulKey = "attack_successful",
				unsuccessfulKey = "attack_unsuccessful",
				argumentType = ReportArgumentType.LocationName,
				windowId = WindowId.REPORT_ATTACK_DEFENSE,
			};
			RegisterInfo (attackInfo);
			attackInfo = new ReportInfo 
			{
				type = ReportType.Defense,
				failed = false,
				successfulIcon = "event_protection_successful",
				unsuccessfulIcon = "event_protection_unsuccessful",
				successfulBanner = "report_base_defence",
				unsuccessfulBanner = "base_defence_fail",
				successfulKey = "defence_successful",
				unsuccessfulKey = "defence_unsuccessful",
				argumentType = ReportArgumentType.LocationName,
				windowId = WindowId.REPORT_ATTACK_DEFENSE,
			};
			RegisterInfo (attackInfo);

			attackInfo = new ReportInfo 
			{
				type = ReportType.Assault,
				failed = false,
				successfulIcon = "event_attack_base_successful",
				unsuccessfulIcon = "event_attack_base_unsuccessful",
				successfulBanner = "report_assault",
				unsuccessfulBanner = "assault_fail",
				successfulKey = "storm_successful",
				unsuccessfulKey = "storm_unsuccessful",
				argumentType = ReportArgumentType.LocationName,
				windowId = WindowId.REPORT_ATTACK_DEFENSE,
			};
			RegisterInfo (attackInfo);
			// This failed Assault entry comes first, so its icon values are the ones GetIcon
			// returns for a failed assault.
			RegisterInfo (new ReportInfo 
				{
					type = ReportType.Assault,
					failed = true,
					successfulIcon = "event_sturm_successful",
					unsuccessfulIcon = "event_sturm_unsuccessful",
					failedBanner = "assault_fail",
					failedKey = "storm_unsuccessful",
					argumentType = ReportArgumentType.LocationName,
					windowId = WindowId.REPORT_UNSUCCESSFUL
				});

			attackInfo = new ReportInfo 
			{
				type = ReportType.ScoutAttack,
				failed = false,
				successfulIcon = "event_spying_successful",
				unsuccessfulIcon = "event_spying_unsuccessful",
				successfulBanner = "report_espionage",
				unsuccessfulBanner = "espionage_fail",
				successfulKey = "spy_successful",
				unsuccessfulKey = "spy_unsuccessful",
				argumentType = ReportArgumentType.LocationName,
				windowId = WindowId.REPORT_SPY,
			};
			RegisterInfo (attackInfo);

			attackInfo = new ReportInfo 
			{
				type = ReportType.ScoutDefense,
				failed = false,
				successfulIcon = "event_spying_successful",
				unsuccessfulIcon = "event_spying_unsuccessful",
				successfulBanner = "report_espionage",
				unsuccessfulBanner = "espionage_fail",
				successfulKey = "spy_exposure",
				unsuccessfulKey = "spy_performed",
				argumentType = ReportArgumentType.LocationName,
				windowId = WindowId.REPORT_SPY,
			};
			RegisterInfo (attackInfo);
			RegisterInfo (new ReportInfo 
				{
					type = ReportType.Attack,
					failed = true,
					unsuccessfulIcon = "event_attack_base_unsuccessful",
					failedBanner = "base_attack_fail",
					failedKey = "attack_unsuccessful",
					argumentType = ReportArgumentType.LocationName,
					windowId = WindowId.REPORT_UNSUCCESSFUL
				});
			// A second failed Assault entry; GetInfo always stops at the earlier one.
			RegisterInfo (new ReportInfo 
				{
					type = ReportType.Assault,
					failed = true,
					unsuccessfulIcon = "event_sturm_unsuccessful",
					failedBanner = "assault_fail",
					failedKey = "storm_unsuccessful",
					argumentType = ReportArgumentType.LocationName,
					windowId = WindowId.REPORT_UNSUCCESSFUL
				});
			RegisterInfo (new ReportInfo 
				{
					type = ReportType.ScoutAttack,
					failed = true,
					unsuccessfulIcon = "event_spying_unsuccessful",
					failedBanner = "espionage_fail",
					failedKey = "spy_unsuccessful",
					argumentType = ReportArgumentType.LocationName,
					windowId = WindowId.REPORT_UNSUCCESSFUL
				});


			// Reinforcement entries set no unsuccessfulKey, so GetTitle gives null for them in any
			// state other than Successfull and Failure.
			var attackTroopsInfo = new ReportInfo 
			{
				type = ReportType.ReinforcementArrived,
				failed = false,
				successfulIcon = "event_successful_sending_troops",
				unsuccessfulIcon = "event_unsuccessful_sending_troops",
				successfulBanner = "report_reinforcement_troops",
				unsuccessfulBanner = "reinforcement_troops_fail",
				successfulKey = "reinforcement_send_2",
				argumentType = ReportArgumentType.PlayerName,
				windowId = WindowId.REPORT_REINFORCEMENT,
			};
			RegisterInfo (attackTroopsInfo);
			attackTroopsInfo = new ReportInfo 
			{
				type = ReportType.ReinforcementLeft,
				failed = false,
				successfulIcon = "event_successful_sending_troops",
				unsuccessfulIcon = "event_unsuccessful_sending_troops",
				successfulBanner = "report_reinforcement_troops",
				unsuccessfulBanner = "reinforcement_troops_fail",
				successfulKey = "reinforcement_returned",
				argumentType = ReportArgumentType.PlayerName,
				windowId = WindowId.REPORT_REINFORCEMENT,
			};
			RegisterInfo (attackTroopsInfo);
			attackTroopsInfo = new ReportInfo 
			{
				type = ReportType.ReinforcementRejected,
				failed = false,
				successfulIcon = "event_successful_sending_troops",
				unsuccessfulIcon = "event_unsuccessful_sending_troops",
				successfulBanner = "report_reinforcement_troops",
				unsuccessfulBanner = "reinforcement_troops_fail",
				successfulKey = "reinforcement_returned",
				argumentType = ReportArgumentType.PlayerName,
				windowId = WindowId.REPORT_REINFORCEMENT,
			};
			RegisterInfo (attackTroopsInfo);
			RegisterInfo (new ReportInfo 
				{
					type = ReportType.ReinforcementArrived,
					failed = true,
					unsuccessfulIcon = "event_unsuccessful_sending_troops",
					failedBanner = "reinforcement_troops_fail",
					failedKey = "reinforcement_unsuccessful",
					argumentType = ReportArgumentType.PlayerName,
					windowId = WindowId.REPORT_UNSUCCESSFUL
				});

			attackTroopsInfo = new ReportInfo 
			{
				type = ReportType.ResourceMarch,
				failed = false,
				successfulIcon = "event_successful_sending_resources",
				unsuccessfulIcon = "event_unsuccessful_sending_resources",
				successfulBanner = "report_reinforcement_resources",
				unsuccessfulBanner = "reinforcement_resources_fail",
				successfulKey = "recource_recieved_up",
				argumentType = ReportArgumentType.PlayerName,
				windowId = WindowId.REPORT_HELP_RESOURCES,
			};
			RegisterInfo (attackTroopsInfo);
			RegisterInfo (new ReportInfo 
				{
					type = ReportType.ResourceMarch,
					failed = true,
					unsuccessfulIcon = "event_unsuccessful_sending_resources",
					failedBanner = "reinforcement_resources_fail",
					failedKey = "recource_send_unsuccessful",
					argumentType = ReportArgumentType.PlayerName,
					windowId = WindowId.REPORT_UNSUCCESSFUL
				});
			attackTroopsInfo = new ReportInfo 
			{
				type = ReportType.ResourceYield,
				failed = false,
				successfulIcon = "event_resource_gathering_successful",
				unsuccessfulIcon = "event_resource_gathering_unsuccessful",
				successfulBanner = "report_resources_collect",
				unsuccessfulBanner = "resources_collect_fail",
				successfulKey = "recource_collected_successful",
				argumentType = ReportArgumentType.MapLocationName,
				windowId = WindowId.REPORT_RECOURCE_COLLECTED,
			};
			RegisterInfo (attackTroopsInfo);

			RegisterInfo (new ReportInfo 
				{
					type = ReportType.ResourceYield,
					failed = true,
					unsuccessfulIcon = "event_resource_gathering_unsuccessful",
					failedBanner = "resources_collect_fail",
					failedKey = "recource_collection_unsuccessful",
					argumentType = ReportArgumentType.MapLocationName,
					windowId = WindowId.REPORT_UNSUCCESSFUL
				});

			//NPC
			var npcAttack = new ReportInfo 
			{
				type = ReportType.NPCAttack,
				failed = false,
				successfulIcon = "event_attack_enemy_successful",
				unsuccessfulIcon = "event_attack_enemy_unsuccessful",
				successfulBanner = "report_monster_attack",
				unsuccessfulBanner = "monster_attack_fail",
				successfulKey = "monster_attack",
				argumentType = ReportArgumentType.AttackerName,
				windowId = WindowId.REPORT_NPC,
			};
			RegisterInfo (npcAttack);
			npcAttack = new ReportInfo 
			{
				type = ReportType.NPCDestroy,
				failed = false,
				successfulIcon = "event_attack_enemy_successful",
				unsuccessfulIcon = "event_attack_enemy_unsuccessful",
				successfulBanner = "report_monster_attack",
				unsuccessfulBanner = "report_base_attack",
				successfulKey = "monster_destroyed",
				argumentType = ReportArgumentType.AttackerName,
				windowId = WindowId.REPORT_NPC,
			};
			RegisterInfo (npcAttack);
			RegisterInfo (new ReportInfo 
				{
					type = ReportType.NPCAttack,
					failed = true,
					unsuccessfulIcon = "event_attack_enemy_unsuccessful",
					failedBanner = "monster_attack_fail",
					failedKey = "monster_attack_unsuccessful",
					argumentType = ReportArgumentType.AttackerName,
					windowId = WindowId.REPORT_UNSUCCESSFUL
				});
		}

		/// <summary>
		/// Appends without checking for duplicates.
		/// </summary>
		private void RegisterInfo(ReportInfo value)
		{
			_types.Add (value);
		}

		/// <summary>
		/// Only Failure selects failed entries; every other state uses the normal entry. Example:
		/// GetInfo(Defense, Failure) finds no failed Defense entry and returns the placeholder.
		/// </summary>
		public ReportInfo GetInfo(ReportType type,ReportStateType state)
		{
			bool isFailed = state == ReportStateType.Failure;
			var result = _types.FirstOrDefault (x => x.type == type && x.failed == isFailed);
			if (result == null) {
				return DefaultInfo;
			}

			return result;
		}

		/// <summary>
		/// Reads only the report's type and state.
		/// </summary>
		public string GetTitle(MapActionReportSummary report)
		{
			return GetTitle (report.type, report.state);
		}

		/// <summary>
		/// Failed entries always give failedKey; otherwise Successfull gives successfulKey and any
		/// other state unsuccessfulKey. Example: (Attack, Successfull) gives "attack_successful"
		/// and (Attack, Failure) gives "attack_unsuccessful" from the failed entry.
		/// </summary>
		public string GetTitle(ReportType type, ReportStateType state)
		{
			var info = GetInfo (type, state);
			if (info != null) {
				if (info.failed) {
					return info.failedKey;
				}

				return state == ReportStateType.Successfull ? info.successfulKey : info.unsuccessfulKey;
			}

			return string.Empty;
		}

		public string GetBanner(MapActionReportSummary report)
		{
			return GetBanner (report.type, report.state);
		}

		/// <summary>
		/// Same choice as GetTitle but over banners; the placeholder has no banners set, so an
		/// unknown type gives null.
		/// </summary>
		public string GetBanner(ReportType type, ReportStateType state)
		{
			var info = GetInfo (type, state);
			if (info != null) {
				if (info.failed) {
					return info.failedBanner;
				}

				return state == ReportStateType.Successfull ? info.successfulBanner : info.unsuccessfulBanner;
			}

			return string.Empty;
		}

		/// <summary>
		/// Returns only a localized caption plus ": ", not the name itself. Location and map
		/// location share the location caption; an unknown type falls back to the placeholder's
		/// LocationName.
		/// </summary>
		public string GetDescription(ReportType type,ReportStateType state)
		{
			var title = string.Empty;
			var info = GetInfo (type, state);
			switch (info.argumentType) {
			case ReportArgumentType.LocationName:
			case ReportArgumentType.MapLocationName:
				title = _localizationManager.Get("location")+": ";
				break;
			case ReportArgumentType.PlayerName:
				title = _localizationManager.Get("player")+": ";
				break;
			case ReportArgumentType.AttackerName:
				title =  _localizationManager.Get(UIText.Attacked)+": ";
				break;
			}

			return title;
		}

		/// <summary>
		/// Chooses by state alone, without looking at the failed flag; a failed entry therefore
		/// gives its unsuccessfulIcon for a Failure state.
		/// </summary>
		public string GetIcon(ReportType type,ReportStateType state)
		{
			var info = GetInfo (type, state);
			if (info != null) {
				return state == ReportStateType.Successfull ? info.successfulIcon : info.unsuccessfulIcon;
			}

			return string.Empty;
		}

		/// <summary>
		/// Player names are shown as given; every other argument kind treats the name as a
		/// localization key.
		/// </summary>
		public string GetObjectName(ReportType type,ReportStateType state,string name)
		{
			var info = GetInfo (type, state);
			if (info.argumentType == ReportArgumentType.PlayerName) {
				return name;
			}

			return _localizationManager.Get(name);
		}

		/// <summary>
		/// A new placeholder on each read, with the failed flag false, no banners and no failed
		/// key; its titles come from successfulKey or unsuccessfulKey.
		/// </summary>
		private ReportInfo DefaultInfo
		{
			get 
			{
				return new ReportInfo ()
				{
					type = ReportType.Unknown,
					successfulIcon = "event_attack_base_successful",
					unsuccessfulIcon = "event_attack_base_unsuccessful",
					successfulKey = "empy",
					unsuccessfulKey = "empy",
					argumentType = ReportArgumentType.LocationName,
					windowId = WindowId.REPORT_ATTACK_DEFENSE,
				};
			}
		}
	}

	/// <summary>
	/// Plain data for one report case; which fields are set depends on the failed flag, and the
	/// rest stay null.
	/// </summary>
	public class ReportInfo
	{
		public Pirates.Types.ReportType type;
		public string successfulIcon;
		public string unsuccessfulIcon;
		public string successfulBanner;
		public string unsuccessfulBanner;
		public string failedBanner;
		/// <summary>
		/// Set on entries that describe a failed report; GetInfo matches it against a Failure
		/// state.
		/// </summary>
		public bool failed;
		public string successfulKey;
		public string unsuccessfulKey;
		public string failedKey;
		/// <summary>
		/// Selects the caption in GetDescription and whether GetObjectName localizes the name.
		/// </summary>
		public ReportArgumentType argumentType;
		public WindowId windowId;
	}
}
