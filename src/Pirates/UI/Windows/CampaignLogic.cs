/*
 * Turns march, reinforcement, garrison and enemy-march data into UI models made of localized
 * texts, sprites, troop and resource lists, and progress labels. Each Update method writes into a
 * model that the caller owns and reuses: it clears and refills the model's lists, then calls
 * SetChanged so views refresh. Progress is measured as unscaled time since the model's creation,
 * capped at the duration, and the progress methods are meant to be called again on each timer
 * tick. For enemy marches, a numeric detalization level becomes cumulative detail flags that
 * decide which names, troops, counts and times are revealed. The injected managers must be filled
 * before any method is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Locations.Logics;
using Managers;
using Map;
using Pirates.Managers.Data;
using Pirates.UI.Models;
using Pirates.UI.WindowsData;
using TroopsData = Pirates.Managers.Data.TroopsData;
using Utilities;

namespace Pirates.UI.Windows
{
    public sealed class CampaignLogic
    {
        /// <summary>
        /// Enemy marches below this detalization level show an unknown remaining time instead of a
        /// countdown.
        /// </summary>
        private const int AccessTimeDetalizationLevel = 4;
        /// <summary>
        /// Sprite shown in place of an enemy sender's avatar at detalization level 1 or lower.
        /// </summary>
        private const string kUnknownIcon = "player_avatar_icon_0";
        
        [Injection.Inject]
        private ISpriteManager _spriteManager;
        [Injection.Inject]
        private global::Pirates.Utilities.TimeFormat _timeFormat;
        [Injection.Inject]
        private global::Pirates.Managers.LocalizationManager _localizationManager;
        
        public IEnumerable<TroopModel> ConvertTroops(TroopsData[] troops)
        {
            // Entries with zero or negative count are dropped before conversion, e.g. counts 5, 0
            // and 3 give two models.
            return Array.ConvertAll(troops.Where(temp => temp.Count > 0).ToArray(), ConvertTroop);
        }

        private TroopModel ConvertTroop(TroopsData data)
        {
            // The name is a localization key, the count gets a countable display text, and the
            // icon is loaded by sprite name.
            return new TroopModel(data)
            {
                Name = _localizationManager.Get(data.Name),
                CountName = TextsUtilites.GetCountableText(data.Count),
                Icon = _spriteManager.GetSprite(data.Icon)
            };
        }

        public void UpdateMarch(MarchModel result, MarchData data)
        {
            result.Info = data;
            result.Coordinates = TextsUtilites.GetCoordinatesText(data.Coordinates);
            result.Description = GetDescriptionByMarch(data);
            result.Avatar = _spriteManager.GetSprite(data.Sender.Avatar);
            result.AvatarEnemy = _spriteManager.GetSprite(data.AvatarEnemy);
            result.MarchIcon = GetMarchIcon(data);
            result.MarchProgess.ProgressColor = GetProgressColorByType(data.Type);
            result.SenderName = data.Sender.Name;
            // Deposit and NPC marches get the map-icon backing, and their sender name is treated
            // as a localization key; other types keep the raw player name set just above.
            string avatarBackName = result.Type == MarchType.Deposit || result.Type == MarchType.Npc ? "back_map_icons" : "building_type_back";
            result.AvatarBack = _spriteManager.GetSprite(avatarBackName);
            
            if (result.Type == MarchType.Deposit || result.Type == MarchType.Npc)
            {
                result.SenderName = _localizationManager.Get(data.Sender.Name);
            }
            
            // With no hero, HeroIcon keeps whatever value it already had.
            if (data.UserHero != null)
            {
                result.HeroIcon = _spriteManager.GetSprite(data.UserHero.Icon);
            }
            
            // Clearing before refilling lets the same model be updated repeatedly without
            // duplicate entries.
            result.Troops.Clear();
            result.Troops.AddRange(ConvertTroops(data.Sender.Troops));
            // Built only after the troop list has been refilled.
            result.CountUnitsText = string.Format("{0}: {1}", _localizationManager.Get("troops_quantity_overall"), result.CountUnits);
            
            result.Resources.Clear();
            
            // state in returning don't contain resources list.
            if (!data.IsReturned)
            {
                // Resources go through the same converter as troops, so zero-count resources are
                // dropped too.
                result.Resources.AddRange(ConvertTroops(data.Resources));
            }
            
            // Running the progress update here means the first display already has a current time
            // and label.
            UpdateMarchProgress(result);
            result.SetChanged();
        }

        private UnityEngine.AsyncSprite GetMarchIcon(MarchData data)
        {
            Dictionary<MarchType,string> marchIcons = new Dictionary<MarchType,string>();
            marchIcons.Add(MarchType.Fight, "march_attack_base");
            marchIcons.Add(MarchType.Npc, "march_attack_enemy");
            marchIcons.Add(MarchType.DefenceUnits, "march_reinforcement");
            marchIcons.Add(MarchType.Deposit, "march_resource_collection");
            marchIcons.Add(MarchType.Scouting, "march_spy");
            marchIcons.Add(MarchType.Assault, "march_storm");
            marchIcons.Add(MarchType.AttackUnits, "march_storm");
            
            // Types without an entry, such as Resources, get a null icon; Assault and AttackUnits
            // share one sprite.
            return marchIcons.ContainsKey(data.Type) ? _spriteManager.GetSprite(marchIcons[data.Type]) : null;
        }

        public bool UpdateMarchProgress(MarchModel result)
        {
            // While the march waits for an attack, the label is a single space, CurrentTime is not
            // advanced, and the march counts as still running.
            if (result.IsWaitingForAttack)
            {
                result.MarchProgess.LabelRemainingTime = " ";
                return true;
            }
            
            // Example: created at 100 s, now 130 s, duration 60 s gives 30 s elapsed and 30 s
            // remaining; at 170 s, elapsed time caps at 60 and remaining is 0.
            result.MarchProgess.CurrentTime = GetCurrentTimeByMarch(result);
            float remainingTime = (float)(result.DurationTime - result.MarchProgess.CurrentTime);
            // The label never goes below one second, so a finished march still shows a one-second
            // countdown while the return value already reports false.
            result.MarchProgess.LabelRemainingTime = _timeFormat.BuildFormat(Math.Max(1f, remainingTime), false, true, true, true, true);
            result.MarchProgess.SetChanged();
            
            // True while time remains; false once elapsed time reaches the duration.
            return remainingTime > 0;
        }

        private double GetCurrentTimeByMarch(MarchModel data)
        {
            float currenTime = TimeManager.unscaledTime;
            // Only the upper bound is capped; a clock reading earlier than CreatedTime yields a
            // negative elapsed time.
            return Math.Min(currenTime - data.CreatedTime, data.DurationTime);
        }

        private MarchProgressColor GetProgressColorByType(MarchType type)
        {
            Dictionary<MarchType, MarchProgressColor> progressColors = new Dictionary<MarchType, MarchProgressColor>()
            {
                {MarchType.Fight, MarchProgressColor.Red},
                {MarchType.Assault, MarchProgressColor.Red},
                {MarchType.Deposit, MarchProgressColor.Red},
                {MarchType.Npc, MarchProgressColor.Red},

                {MarchType.Scouting, MarchProgressColor.Orange},
                
                {MarchType.Resources, MarchProgressColor.Green},
                
                {MarchType.AttackUnits, MarchProgressColor.Blue},
                {MarchType.DefenceUnits, MarchProgressColor.Blue},
            };
            // Only the eight listed types are mapped; any other type makes the indexer throw
            // KeyNotFoundException.
            return progressColors[type];
        }

        private string GetDescriptionByMarch(MarchData data)
        {
            // Keys combine type and return state, e.g. a returning Fight march looks up
            // "Fight_True". Several return states share one text, AttackUnits uses the same text
            // both ways, and an unlisted combination throws on lookup.
            Dictionary<string, string> marchDescriptions = new Dictionary<string, string>();
            marchDescriptions.Add(GetKeyByMarch(MarchType.Fight, false), "march_attack_player");
            marchDescriptions.Add(GetKeyByMarch(MarchType.Fight, true), "march_attack_player_return");
            marchDescriptions.Add(GetKeyByMarch(MarchType.Assault, false), "march_attack_storm_player");
            marchDescriptions.Add(GetKeyByMarch(MarchType.Assault, true), "march_attack_storm_player_return");
            marchDescriptions.Add(GetKeyByMarch(MarchType.AttackUnits, false), "march_attack_storm_participant_player");
            marchDescriptions.Add(GetKeyByMarch(MarchType.AttackUnits, true), "march_attack_storm_participant_player");
            marchDescriptions.Add(GetKeyByMarch(MarchType.Deposit, false), "march_attack_depos");
            marchDescriptions.Add(GetKeyByMarch(MarchType.Deposit, true), "march_attack_depos_return");
            marchDescriptions.Add(GetKeyByMarch(MarchType.Npc, false), "march_attack_monster");
            marchDescriptions.Add(GetKeyByMarch(MarchType.Npc, true), "march_attack_monster_return");
            marchDescriptions.Add(GetKeyByMarch(MarchType.Scouting, false), "march_spy_player");
            marchDescriptions.Add(GetKeyByMarch(MarchType.Scouting, true), "march_attack_player_return");
            marchDescriptions.Add(GetKeyByMarch(MarchType.DefenceUnits, false), "march_reinforcement_player");
            marchDescriptions.Add(GetKeyByMarch(MarchType.DefenceUnits, true), "march_attack_player_return");
            marchDescriptions.Add(GetKeyByMarch(MarchType.Resources, false), "march_recource_help_player");
            marchDescriptions.Add(GetKeyByMarch(MarchType.Resources, true), "march_recource_help_return");
            return _localizationManager.Get(marchDescriptions[GetKeyByMarch(data.Type, data.IsReturned)]);
        }

        public void UpdateReinforcement(ReinforcementModel result, ReinforcementData data)
        {
            // Reinforcements get the same sender, hero and troop handling as marches, but no
            // type-dependent text or progress.
            result.Info = data;
            result.Avatar = _spriteManager.GetSprite(data.Sender.Avatar);
            result.Coordinates = TextsUtilites.GetCoordinatesText(data.Coordinates);
            result.SenderName = data.Sender.Name;
            
            if (data.UserHero != null)
            {
                result.HeroIcon = _spriteManager.GetSprite(data.UserHero.Icon);
            }
            
            result.Troops.Clear();
            result.Troops.AddRange(ConvertTroops(data.Sender.Troops));
            result.CountUnitsText = string.Format("{0}: {1}", _localizationManager.Get("troops_quantity_overall"), result.CountUnits);
            result.SetChanged();
        }

        private string GetKeyByMarch(MarchType type, bool isReturned)
        {
            // Enum and bool values render by name, giving keys like "Scouting_False".
            return string.Format("{0}_{1}", type, isReturned);
        }

        /// <summary>
        /// Resource garrisons get a timed extraction progress; all other garrison data shows only
        /// the coordinates label and has no progress.
        /// </summary>
        public void UpdateGarrison(GarrisonModel model, MapCampaignData data) {
            model.Info = data;
            model.SenderName = _localizationManager.Get(data.Sender.Name);
            model.Avatar = _spriteManager.GetSprite(data.Sender.Avatar);
            
            if (data.UserHero != null)
            {
                model.HeroIcon = _spriteManager.GetSprite(data.UserHero.Icon);
            }
            
            model.Troops.Clear();
            model.Troops.AddRange(ConvertTroops(data.Sender.Troops));
            model.CountUnitsText = string.Format("{0}: {1}", _localizationManager.Get("troops_quantity_overall"), model.CountUnits);
            model.Coordinates = TextsUtilites.GetCoordinatesText(data.Coordinates);
            string avatarBackName = data is ResourcesGarrisonData ? "back_map_icons" : "building_type_back";
            model.AvatarBack = _spriteManager.GetSprite(avatarBackName);
            // The same runtime type test decides the backing sprite, the progress flag and the
            // branch below.
            model.GarrisonProgress.HasProgress = data is ResourcesGarrisonData;
            if (data is ResourcesGarrisonData) {
                ResourcesGarrisonData resourcesGarrisonData = data as ResourcesGarrisonData;
                // Duration must be set before UpdateGarrisonProgress runs, because that method
                // caps elapsed time with it.
                model.GarrisonProgress.DurationTime = resourcesGarrisonData.DurationTime;
                model.GarrisonProgress.CountResources = resourcesGarrisonData.CountResources;
                model.ActionName = _localizationManager.Get(UIText.MAP_DEPOS_EXTRACTION_IN_PROGRESS);
                UpdateGarrisonProgress(model);
            }
            else {
                model.ActionName = _localizationManager.Get(UIText.COORDINATES);
            }
            model.SetChanged();
        }

        public void UpdateGarrisonProgress(GarrisonModel result) {
            var progress = result.GarrisonProgress;
            // Elapsed time is unscaled time since creation, capped at the duration stored on the
            // progress.
            progress.CurrentTime = GetCurrentTimeByGarrison(result);
            float remainingTime = (float) (progress.DurationTime - progress.CurrentTime);
            progress.LabelRemainingTime = _timeFormat.BuildFormat(
                    Mathf.Max(1f, remainingTime), false, true, true, true, true);
            // Fraction of the duration already elapsed, kept within 0 to 1.
            float precent = Mathf.Clamp01((float)(progress.CurrentTime / progress.DurationTime));
            // Uses the format without parentheses when the time formatter returns an empty label.
            string labelRemainingTimeFormat = string.IsNullOrEmpty(progress.LabelRemainingTime)
                ? "{0:N0}/{1}"
                : "{0:N0}/{1} ({2})";
            // Example: 1000 resources, duration 100 s and 25 s elapsed give "250/1000 (time)";
            // {0:N0} rounds the collected amount to a whole number with group separators.
            progress.LabelRemainingTime = string.Format(labelRemainingTimeFormat, 
                progress.CountResources * precent, progress.CountResources, progress.LabelRemainingTime);
            progress.SetChanged();
        }

        private double GetCurrentTimeByGarrison(GarrisonModel data) {
            float currenTime = TimeManager.unscaledTime;
            return Math.Min(currenTime - data.CreatedTime, data.GarrisonProgress.DurationTime);
        }

        public bool UpdateMarchProgress(EnemyMarchModel result)
        {
            double currentTime = GetCurrentTimeByMarch(result);
            
            // Below level 4 the bar is shown full and the label reads the localized unknown text,
            // hiding the real timing.
            if (result.MarchInfo.DetalizationLevel < AccessTimeDetalizationLevel)
            {
                result.MarchProgess.CurrentTime = result.DurationTime;
                result.MarchProgess.LabelRemainingTime = _localizationManager.Get("unknown");
            }
            else
            {
                result.MarchProgess.CurrentTime = currentTime;
                // Unlike the own-march version, there is no one-second floor; the label is
                // formatted from the raw remaining time.
                result.MarchProgess.LabelRemainingTime = _timeFormat.BuildFormat((float)(result.DurationTime - result.MarchProgess.CurrentTime), false, true, true, true, true);
            }

            result.MarchProgess.SetChanged();
            // Uses the real elapsed time even when timing is hidden, so the result still tells
            // whether the march is under way.
            return result.DurationTime - currentTime > 0;
        }

        public void UpdateMarch(EnemyMarchModel result, EnemyMarchData data)
        {
            // Null data leaves the model untouched.
            if (data == null)
                return;

            // The march model itself is filled as a marcher; hasMarchers is true when the Marchers
            // array has at least one entry.
            UpdateMarcher(result, data, data.DetalizationLevel, data.Marchers != null && data.Marchers.Length > 0);
            result.Description = GetDescriptionByMarch(data);
            result.Avatar = _spriteManager.GetSprite(data.AvatarEnemy);
            // Levels up to 3 colour the bar orange; higher levels colour it red.
            result.MarchProgess.ProgressColor = data.DetalizationLevel <= 3 ? MarchProgressColor.Orange : MarchProgressColor.Red;

            result.Marchers.Clear();
            // AccessLevel is set by UpdateMarcher above, so this check must stay after that call;
            // the Player flag appears from level 2.
            if (result.AccessLevel.HasFlag(EnemyMarchDetailType.Player))
            {
                result.Marchers.AddRange(ConverEnemyMarchers(data.Marchers, data.DetalizationLevel, data.Marchers != null && data.Marchers.Length > 0));
            }

            UpdateMarchProgress(result);
            result.SetChanged();
        }

        private IEnumerable<EnemyMarcherModel> ConverEnemyMarchers(EnemyMarcherData[] marchers, int accessLevel, bool hasMarchers)
        {
            List<EnemyMarcherModel> result = new List<EnemyMarcherModel>();

            // A null array yields an empty list rather than null.
            if (marchers == null)
                return result;

            foreach (var marcher in marchers)
            {
                // Each marcher is converted with the whole march's detalization level and marcher
                // flag.
                result.Add(ConvertMarcher(marcher, accessLevel, hasMarchers));
            }

            return result;
        }

        private EnemyMarcherModel ConvertMarcher(EnemyMarcherData data, int accessLevel, bool hasMarchers)
        {
            EnemyMarcherModel result = new EnemyMarcherModel(data.Id);
            UpdateMarcher(result, data, accessLevel, hasMarchers);
            return result;
        }

        private void UpdateMarcher(EnemyMarcherModel result, EnemyMarcherData data, int accessLevel, bool hasMarchers)
        {
            result.Info = data;
            result.Coordinates = TextsUtilites.GetCoordinatesText(data.Coordinates);
            // The initiator or participant title is chosen first, then blanked when there are no
            // marchers or the level is 1 or lower.
            result.Title = result.IsInitiator ? _localizationManager.Get("storm_initiator") : _localizationManager.Get("storm_participant");
            result.Title = !hasMarchers || accessLevel <= 1 ? string.Empty : result.Title;
            result.AccessLevel = GetMarchDetailsAccessLevel(accessLevel);
            // At level 1 or lower the sender stays anonymous, with a placeholder avatar and an
            // empty name.
            result.AvatarEnemy = accessLevel <= 1 ? _spriteManager.GetSprite(kUnknownIcon) : _spriteManager.GetSprite(data.Sender.Avatar);
            result.SenderName = accessLevel <= 1 ? string.Empty : data.Sender.Name;
            
            if (data.UserHero != null)
            {
                result.HeroIcon = _spriteManager.GetSprite(data.UserHero.Icon);
            }
            
            result.Troops.Clear();
            // Troop rows depend on the detail flags, so AccessLevel must be set before this call.
            // Unlike ConvertTroops, zero-count troops are kept, and the troop array must be
            // non-null.
            result.Troops.AddRange(ConvertEnemyTroops(data.Sender.Troops, result.AccessLevel));
            result.Bonuses.Clear();
            // Bonus lists are filled from the data whatever the detail flags; a null array gives
            // an empty list.
            result.Bonuses.AddRange(ConvertBonuses(data.Bonuses));
            result.HeroBonuses.Clear();
            result.HeroBonuses.AddRange(ConvertBonuses(data.HeroBonuses));

            // From level 6 the title carries the unit count, e.g. "label: 1200", using the
            // per-player label when marchers exist; below that only the generic troops text is
            // shown.
            if (result.AccessLevel.HasFlag(EnemyMarchDetailType.TotalTroopsNumber))
            {
                result.TotalTroopsTitle = hasMarchers ? _localizationManager.Get("troops_quantity_player") : _localizationManager.Get("troops_quantity_overall");
                result.TotalTroopsTitle = string.Format("{0}: {1}", result.TotalTroopsTitle, result.CountUnits);
            }
            else
            {
                result.TotalTroopsTitle = _localizationManager.Get("troops");
            }
        }

        private string GetDescriptionByMarch(EnemyMarchData data)
        {
            // More than one marcher reads as a storm; a single marcher, although it makes
            // hasMarchers true elsewhere, still reads as a plain enemy march.
            string result = data.Marchers != null && data.Marchers.Length > 1 ? _localizationManager.Get("enemy_storm") : _localizationManager.Get("enemy_march");
            // A colon is appended only above level 1.
            return data.DetalizationLevel <= 1 ? result : result + ":";
        }

        private double GetCurrentTimeByMarch(EnemyMarchModel data)
        {
            float currenTime = TimeManager.unscaledTime;
            // Same capping as for own marches, measured from the enemy model's creation time.
            return Math.Min(currenTime - data.CreatedTime, data.DurationTime);
        }

        private IEnumerable<BonusDescription> ConvertBonuses(global::Pirates.Records.BuffRecord[] bonuses)
        {
            if (bonuses == null)
                return new List<BonusDescription>();

            return Array.ConvertAll(bonuses, ConvertBonus);
        }

        private BonusDescription ConvertBonus(global::Pirates.Records.BuffRecord bonus)
        {
            // The value text is built from the buff record itself.
            return new BonusDescription
            {
                Name = _localizationManager.Get(bonus.name),
                Value = global::Utilities.TextsUtilites.GetBuffValue(bonus)
            };
        }

        private IEnumerable<TroopModel> ConvertEnemyTroops(TroopsData[] troops, EnemyMarchDetailType accessLevel)
        {
            List<TroopModel> result = new List<TroopModel>();

            foreach (var troop in troops)
            {
                result.Add(ConvertEnemyTroop(troop, accessLevel));
            }
            
            return result;
        }

        private TroopModel ConvertEnemyTroop(TroopsData data, EnemyMarchDetailType accessLevel)
        {
            var result = new TroopModel(data);
            result.Name = _localizationManager.Get(data.Name);
            // The count text stays empty below level 10.
            result.CountName = string.Empty;
            
            if (accessLevel.HasFlag(EnemyMarchDetailType.TroopsApproximateCount))
            {
                result.CountName = GetApproximateCountText(data.Count);
            }
            // Checked after the approximate count so that from level 14 the exact count overrides
            // it; levels 10 to 13 show only a range text.
            if (accessLevel.HasFlag(EnemyMarchDetailType.TroopsCount))
            {
                result.CountName = TextsUtilites.GetCountableText(data.Count);
            }
            result.Icon = _spriteManager.GetSprite(data.Icon);

            return result;
        }

        private string GetApproximateCountText(int count)
        {
            // Each key is an inclusive upper bound, and the first key the count does not exceed,
            // in the order the dictionary enumerates them, picks the text. With the keys met in
            // ascending order, 5000 gives quantity_2, 500000 gives quantity_4 and a negative count
            // gives quantity_1.
            var marchDetailsApproximateData = new Dictionary<int, string>();
            marchDetailsApproximateData.Add(999, "enemy_march_unit_quantity_1");
            marchDetailsApproximateData.Add(9999, "enemy_march_unit_quantity_2");
            marchDetailsApproximateData.Add(99999, "enemy_march_unit_quantity_3");
            marchDetailsApproximateData.Add(999000, "enemy_march_unit_quantity_4");
            marchDetailsApproximateData.Add(Int32.MaxValue, "enemy_march_unit_quantity_5");

            foreach (int key in marchDetailsApproximateData.Keys)
            {
                if (count <= key)
                {
                    return _localizationManager.Get(marchDetailsApproximateData[key]);
                }
            }

            return _localizationManager.Get("enemy_march_unit_quantity_5");
        }

        private EnemyMarchDetailType GetMarchDetailsAccessLevel(int accessLevel)
        {
            // Flags are cumulative: each threshold from 0 up to the given level adds its flag. For
            // example, level 10 gives Player, TotalTroopsNumber, Troops and
            // TroopsApproximateCount, while level 1 or a negative level gives None.
            Dictionary<int,EnemyMarchDetailType> flags = new Dictionary<int, EnemyMarchDetailType>();
            flags.Add(2, EnemyMarchDetailType.Player);
            flags.Add(6, EnemyMarchDetailType.TotalTroopsNumber);
            flags.Add(8, EnemyMarchDetailType.Troops);
            flags.Add(10, EnemyMarchDetailType.TroopsApproximateCount);
            flags.Add(12, EnemyMarchDetailType.Hero);
            flags.Add(14, EnemyMarchDetailType.TroopsCount);
            flags.Add(16, EnemyMarchDetailType.Bonuses);
            flags.Add(18, EnemyMarchDetailType.HeroBonuses);

            EnemyMarchDetailType result = EnemyMarchDetailType.None;

            // Odd levels add nothing new, so level 11 yields the same flags as level 10.
            for (int i = 0; i <= accessLevel; i++)
            {
                if (flags.ContainsKey(i))
                {
                    EnemyMarchDetailType flag = flags[i];
                    result = result.AddFlag(flag);
                }
            }

            return result;
        }
    }
}
