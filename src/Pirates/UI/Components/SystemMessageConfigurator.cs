/*
 * Maps each system-message type to display settings and an action type, then uses that table to
 * build the title, the message text and the follow-up action for an incoming message. The display
 * settings are an icon key, localization keys, an argument kind and a label flag. Config must run
 * before any lookup. Until then the table is empty: GetInfo and GetTitle return null, GetMessage
 * returns an empty string, and DoAction does nothing except for the two tournament types, which
 * skip the table.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Injection;
using MVC.Configurations;
using Context;
using Pirates.Managers;
using Pirates.UI.Types;

namespace Pirates.UI.Components
{
	public class SystemMessageConfigurator : IConfigurable
	{

		[Inject] LocalizationManager _localizationManager;
		[Inject] PlayerProfile _playerProfile;
		[Inject] global::Managers.ActionManager _actionManager;

		Dictionary<SystemMessageType, SystemMessageInfo> _types = new Dictionary<SystemMessageType, SystemMessageInfo>();


		public SystemMessageConfigurator()
		{
			
		}

		/// <summary>
		/// Fills the table with one entry per handled message type; the context argument is not
		/// read. Any type not listed here gets null or empty results from the lookups below.
		/// </summary>
		public void Config(IContext context)
		{ 
			Register(SystemMessageType.PROMOTE, new SystemMessageInfo() { 
				iconKey = "event_increase", 
				localizationKey = "player_promoted", localizationSecondKey = "now_you_are", localizationArgumentType = SystemMessageArgumentType.ClanStatus, needLabel = true, 
				action = typeof(Managers.Actions.ActionOpenClanRotation),
			});

			Register(SystemMessageType.DEMOTE, new SystemMessageInfo() { 
				iconKey = "event_decrease",
				localizationKey = "player_reduced", localizationSecondKey = "now_you_are", localizationArgumentType = SystemMessageArgumentType.ClanStatus, needLabel = true, 
				action = typeof(Managers.Actions.ActionOpenClanRotation),
			});

			Register(SystemMessageType.CLAN_INVITE, new SystemMessageInfo() { 
				iconKey = "event_invitation_to_clan",
				localizationKey = "player_invited_to_clan", localizationSecondKey = UIText.Clan, localizationArgumentType = SystemMessageArgumentType.ClanName, needLabel = true, 
				action = typeof(Managers.Actions.ActionOpenInboxRequests),
			});

			Register(SystemMessageType.REQUEST_APPROVED, new SystemMessageInfo() { 
				iconKey = "event_order_accepted",
				localizationKey = "player_request_approved", localizationSecondKey = UIText.Clan, localizationArgumentType = SystemMessageArgumentType.ClanName, needLabel = true, 
				action = typeof(Managers.Actions.ActionOpenClanMenu),
			});

			Register(SystemMessageType.REQUEST_REJECTED, new SystemMessageInfo() { 
				iconKey = "event_order_rejected",
				localizationKey = "player_request_rejected", localizationSecondKey = UIText.Clan, localizationArgumentType = SystemMessageArgumentType.ClanName, needLabel = true,
				action = typeof(Managers.Actions.ActionOpenClanSearch),
			});

			Register(SystemMessageType.EXCLUDE_FROM_CLAN, new SystemMessageInfo() { 
				iconKey = "event_exclusion_from_clan",
				localizationKey = "player_excluded_from_clan", localizationSecondKey = UIText.Clan, localizationArgumentType = SystemMessageArgumentType.ClanName, needLabel = true, 
				action = typeof(Managers.Actions.ActionOpenClanSearch),
			});

			Register(SystemMessageType.CLAN_WALL_RECORD, new SystemMessageInfo() { 
				iconKey = "event_new_message_on_wall",
				localizationKey = "clan_new_wall_record", needLabel = false, 
				action = typeof(Managers.Actions.ActionOpenClanWall),
			});

			Register(SystemMessageType.CLAN_CAPTAIN, new SystemMessageInfo() { 
				iconKey = "event_new_captain",
				localizationKey = "new_clan_captain", localizationSecondKey = "name", localizationArgumentType = SystemMessageArgumentType.ClanLeaderName, needLabel = true, 
				action = typeof(Managers.Actions.ActionOpenYourPlayerInfo),
			});

			Register(SystemMessageType.CHECKPOINT_PASSED, new SystemMessageInfo() { 
				iconKey = "event_checkpoint_competition",
				localizationKey = "checkpoint_reached", localizationArgumentType = SystemMessageArgumentType.CompetitionName, needLabel = true, 
				action = typeof(Managers.Actions.ActionOpenTournament),
			});

			Register(SystemMessageType.CLAN_PLACE_OF_POWER, new SystemMessageInfo() { 
				iconKey = "event_seized_power_spot",
				localizationKey = "clan_grab_place_of_power", localizationSecondKey = "grab_place_of_power", localizationArgumentType = SystemMessageArgumentType.WithoutArgument, needLabel = false, 
				action = typeof(Managers.Actions.ActionOpenMapPlaceOfPower),
			});

			Register(SystemMessageType.LEFT_CLAN, new SystemMessageInfo() {
				iconKey = "event_leave_clan",
				localizationKey = "player_left_clan", localizationSecondKey = UIText.Clan, localizationArgumentType = SystemMessageArgumentType.ClanName, needLabel = true,
				action = typeof(Managers.Actions.ActionOpenClanSearch),
			});

			Register(SystemMessageType.COMPETITION_WIN, new SystemMessageInfo() {
				iconKey = "event_Check_point",
				localizationKey = "event_check_point_win", localizationArgumentType = SystemMessageArgumentType.CompetitionName, needLabel = true,
				action = typeof(Managers.Actions.ActionOpenTournament),
			});
		}


		/// <summary>
		/// Registering a type again replaces its entry; Dictionary.Add alone would throw on a
		/// duplicate key.
		/// </summary>
		void Register(SystemMessageType type, SystemMessageInfo value)
		{
			if(_types.ContainsKey(type))
			{
				_types[type] = value;
			}
			else
			{
				_types.Add(type, value);
			}
		}

		public SystemMessageInfo GetInfo(SystemMessageType type)
		{
			SystemMessageInfo info;
			return _types.TryGetValue(type, out info) ? info : null;
		}

		/// <summary>
		/// Localizes the first key; the second key is used only by GetMessage.
		/// </summary>
		public string GetTitle(SystemMessageType type)
		{
			SystemMessageInfo info;
			return _types.TryGetValue(type, out info) ? _localizationManager.Get(info.localizationKey) : null;
		}

		/// <summary>
		/// Builds the text as an optional localized label from the second key, followed by ": " and
		/// an argument taken from the message. For example, a CLAN_INVITE whose clan is named X
		/// gives the localized Clan label, then ": X".
		/// </summary>
		public string GetMessage(Net.Summary.SystemMessage message)
		{
			string rez = string.Empty;
			SystemMessageInfo localizeInfo;
			if(!_types.TryGetValue(message.type, out localizeInfo))
				return string.Empty;


			// When needLabel is false the text starts empty. CLAN_WALL_RECORD and
			// CLAN_PLACE_OF_POWER take this path.
			rez = localizeInfo.needLabel ? _localizationManager.Get(localizeInfo.localizationSecondKey) + string.Empty : string.Empty;

			switch(localizeInfo.localizationArgumentType)
			{
				case SystemMessageArgumentType.ClanName:
					// With no clan on the message, neither the separator nor a name is added.
					rez += message.clan != null ? ": " + message.clan.name : string.Empty;
					break;
				case SystemMessageArgumentType.ClanStatus:
					// Unlike the other cases, the separator is added even without a user; in that
					// case Get is called with an empty key.
					rez += ": " + _localizationManager.Get(message.user != null ? global::Types.ClanMemberStatus.GetStatusText(message.user.status) : string.Empty);
					break;
				case SystemMessageArgumentType.ClanLeaderName:
					rez += message.user != null ? ": " + message.user.name : string.Empty;
					break;
				case SystemMessageArgumentType.CompetitionName:
					// Competition messages add no argument text, so they yield only their label.
					// WithoutArgument and any other kind fall through the switch and add nothing.
					rez += string.Empty;
					break;
			}
			return rez;
		}

		/// <summary>
		/// Queues the follow-up action for a message on the action manager.
		/// </summary>
		public void DoAction(Net.Summary.SystemMessage record)
		{
			// Tournament messages pass the record itself into the action, together with a path to
			// the post window on tab index 2. The parameterless action registered for them is not
			// used.
			if(record.type == SystemMessageType.CHECKPOINT_PASSED || record.type == SystemMessageType.COMPETITION_WIN)
			{
				_actionManager.AddAction(new Pirates.Managers.Actions.ActionOpenTournament(record,
						new Pirates.Managers.PathWindow(Pirates.Managers.WindowId.POST, new Pirates.UI.WindowsData.PostWindowWindowData()
						{ 
							TabIndex = 2
						})
					));   

				return;
			}
			SystemMessageInfo info = null;
			_types.TryGetValue(record.type, out info);
			if(info == null) return;
			// Creates the registered type through its parameterless constructor. The cast throws
			// if that type does not derive from ActionBase.
			Managers.Actions.ActionBase action = (Managers.Actions.ActionBase)Activator.CreateInstance(info.action);
			if(action != null)
				_actionManager.AddAction(action);
		}
	}
}
