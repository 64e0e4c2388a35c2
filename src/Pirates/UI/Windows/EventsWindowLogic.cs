/*
 * Turns event and competition records into display models and refreshes their time labels.
 * UpdateEvent fills texts, icons, action and type from an event record; UpdateEventProgress then
 * sets the remaining-time text and reports whether the event is still running. UpdateCompetition
 * fills a competition model, lets UpdateCompetitionProgress pick its status, and then chooses the
 * time prefixes for that status. The injected fields must be filled before any call, which the
 * pop-up mediator does right after creating this object.
 */
using System.Collections.Generic;
using Facebook.Unity;
using Injection;
using Locations.Logics;
using Pirates.Managers;
using Pirates.Records;
using Pirates.UI.Models;
using Pirates.Utilities;
using Records.Initialization;
using UnityEngine;
using Utilities;

namespace Pirates.UI.Windows
{
    public sealed class EventsWindowLogic
    {
        [Inject]
        private LocalizationManager _localizationManager;

        [Inject]
        private ISpriteManager _spriteManager;

        [Inject]
        private TimeFormat _timeFormat;

        public void UpdateEvent(EventItemModel result, EventItemData data)
        {
            // A record without a buff is a monster event: it has no value, no action button and
            // the Monster type.
            if (null == data.Buff)
            {
                result.Value = string.Empty;
                result.Description1 = _localizationManager.Get("events_monsters_descr_1");
                result.ActionName = string.Empty;
                result.Type = EventItemType.Monster;
            }
            else
            {
                result.Value = TextsUtilites.GetBuffValue(data.Buff);
                result.Description1 = _localizationManager.Get("events_buffs_descr");
                result.Type = GetEventType(data.Buff);
                // The action key is built in steps. None gives an empty key, CreateUnits and
                // ResurrectUnits get their own keys, and every other type, Researches included,
                // keeps UIText.Researches. The chosen key is then localized.
                result.ActionName = result.Type == EventItemType.None ? string.Empty : UIText.Researches;
                result.ActionName = result.Type == EventItemType.CreateUnits ? "create_units" : result.ActionName;
                result.ActionName = result.Type == EventItemType.ResurrectUnits ? "resurrect_units" : result.ActionName;
                result.ActionName = _localizationManager.Get(result.ActionName);
            }

            result.Name = _localizationManager.Get(data.Name);
            result.Description = _localizationManager.Get(data.Description);
            result.Icon = _spriteManager.GetSprite(data.Icon);
            // Monster events get the red backing sprite and buffed events the grey one.
            result.BackIcon = null == data.Buff ? _spriteManager.GetSprite("placeholder_red") : _spriteManager.GetSprite("placeholder_grey");
            result.Info = data;

            // Info must be assigned before this call, because the progress update reads its start
            // and end times.
            UpdateEventProgress(result);
        }

        /// <summary>
        /// Maps a buff to the window its action opens, using the action and actor types;
        /// resurrection also requires a cost buff. Any combination that does not match returns
        /// None.
        /// </summary>
        private EventItemType GetEventType(BuffRecord buff)
        {
            if (buff == null)
            {
                return EventItemType.None;
            }

            if (buff.actionType == Pirates.Types.GameActionType.ChangeLevel
                && buff.actorType == Pirates.Types.GameObjectType.Card)
            {
                return EventItemType.Researches;
            }

            if (buff.actionType == Pirates.Types.GameActionType.Produce
                && buff.actorType == Pirates.Types.GameObjectType.Unit)
            {
                return EventItemType.CreateUnits;
            }

            if (buff.actionType == Pirates.Types.GameActionType.Revive
                && buff.actorType == Pirates.Types.GameObjectType.Unit
                && buff.buffType == Pirates.Types.BuffType.Cost)
            {
                return EventItemType.ResurrectUnits;
            }

            return EventItemType.None;
        }

        public void UpdateCompetition(CompetitionItemModel result, CompetitionItemData data)
        {
            result.CompetitionClanIcon = _spriteManager.GetSprite("competition_clan_icon");
            result.CompetitionPersonalIcon = _spriteManager.GetSprite("competition_personal_icon");
            result.Icon = _spriteManager.GetSprite(data.Icon);
            result.Image = _spriteManager.GetSprite(data.Image);
            result.Info = data;
            result.Name = _localizationManager.Get(data.Name);

            // Status must be set before the prefix lookups below, which index by it. This call
            // always leaves it as Waiting, Active or Completed, so both lookups find a key.
            UpdateCompetitionProgress(result);

            var mainPostfixes = new Dictionary<CompetitionStatus, string>();
            mainPostfixes.Add(CompetitionStatus.Waiting, _localizationManager.Get("event_time_to_start"));
            mainPostfixes.Add(CompetitionStatus.Active, _localizationManager.Get("event_time_to_finish"));
            mainPostfixes.Add(CompetitionStatus.Completed, _localizationManager.Get("event_ended"));

            var mainPostfixDetails = new Dictionary<CompetitionStatus, string>();
            mainPostfixDetails.Add(CompetitionStatus.Waiting, _localizationManager.Get("event_time_to_start_2"));
            mainPostfixDetails.Add(CompetitionStatus.Active, _localizationManager.Get("event_time_to_finish_2"));
            mainPostfixDetails.Add(CompetitionStatus.Completed, _localizationManager.Get("event_ended"));

            // The short prefix ends in a colon and a space; the detailed prefix ends in a colon
            // only.
            result.TimePostfix = mainPostfixes[result.Status]+": ";
            result.TimePostfixDetails = mainPostfixDetails[result.Status]+":";

            result.Description = data.Type == CompetitionType.Clan ? "event_clan_descr" : "event_personal_descr";
            result.Description = _localizationManager.Get(result.Description);
        }

        public bool UpdateEventProgress(EventItemModel result)
        {
            var currentTime = TimeManager.unscaledTime;

            // Before the start time the label stays empty; from then on it shows EndTime minus
            // now.
            if (result.Info.StartTime > currentTime)
            {
                result.LabelRemainingTime = string.Empty;
            }
            else
            {
                result.LabelRemainingTime = _timeFormat.BuildDynamicFormat(result.Info.EndTime - currentTime);
            }

            result.SetChanged();

            // Example: with EndTime 500, now 480 returns true; now 500 returns false, which closes
            // the pop-up.
            return result.Info.EndTime - currentTime > 0;
        }

        public bool UpdateCompetitionProgress(CompetitionItemModel result)
        {
            var currentTime = TimeManager.unscaledTime;
            var status = result.Status;

            // Both thresholds are moved one second earlier, so each phase switches just before its
            // exact boundary. Example: start 100 and duration 60 give Waiting at 98.9, Active at
            // 99, and Completed from 159.
            if (currentTime >= result.Info.StartTime + result.Info.Duration - 1f)
            {
                // Completed
                status = CompetitionStatus.Completed;
                // Moves the end to the wall clock by shifting DateTime.Now back by currentTime and
                // forward by StartTime + Duration, then casts the result to Unix seconds.
                var date = (int)DateTimeUtils.ConvertToUnixTime(System.DateTime.Now
                    .Subtract(System.TimeSpan.FromSeconds(currentTime))
                    .AddSeconds(result.Info.StartTime + result.Info.Duration))
                    ;

                result.LabelRemainingTime = _timeFormat.DateFormat(date, "HH:mm dd/MM/yyyy");
            }
            else if (currentTime >= result.Info.StartTime - 1f)
            {
                // Active
                status = CompetitionStatus.Active;
                // Time left until the end is StartTime + Duration - now; for example, start 100,
                // duration 60 and now 120 give 40.
                result.LabelRemainingTime = _timeFormat.BuildDynamicFormat(result.Info.StartTime - currentTime + result.Info.Duration);
            }
            else
            {
                // Waiting
                status = CompetitionStatus.Waiting;
                result.LabelRemainingTime = _timeFormat.BuildDynamicFormat(result.Info.StartTime - currentTime);
            }

            // Returns true when the status is unchanged and false when it has just switched, so
            // callers can react to a phase change; SetChanged is called in both cases.
            if (result.Status == status)
            {
                result.SetChanged();
                return true;
            }

            result.Status = status;
            result.SetChanged();
            return false;
        }
    }
}
