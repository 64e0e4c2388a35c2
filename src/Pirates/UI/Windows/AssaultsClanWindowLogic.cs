/*
 * Fills an AssaultClanModel from a clan assault's map data: avatars, participant and troop
 * counters, the localized timer title, and progress with remaining time. UpdateAssault sets the
 * model's Info and then calls UpdateAssaultProgress, which reads only the stored Info, so it can
 * also be called alone. The model is marked changed after a progress update, except while the
 * assault is in battle.
 */
using System.Collections.Generic;
using Injection;
using Locations.Logics;
using Pirates.Managers;
using Pirates.UI.Models;
using Pirates.Utilities;
using UnityEngine;
using Utilities;

namespace Pirates.UI.Windows
{
    public class AssaultsClanWindowLogic
    {
        #region Dependencies

        [Inject] private LocalizationManager _localizationManager;
        [Inject] private ISpriteManager _spriteManager;

		[Inject] private TimeFormat _timeFormat;
		#endregion
        #region Update methods

		#region UpdateAssault methods

		public void UpdateAssault(AssaultClanModel result, Map.AssaultClanData data)
        {
            result.Info = data;
			result.DefendingPlayerAvatar = _spriteManager.GetSprite(data.DefendingPlayer.Avatar);
			result.AttackingPlayerAvatar = _spriteManager.GetSprite(data.Sender.Avatar);
			// Counters read as current/total, e.g. 3 of 10 participants gives "3/10"; the troop
			// counter uses the CountTroops value already on the model.
			result.CountMembersName = string.Format("{0}/{1}", data.Participants.Length, data.TotalParticipants);
			result.CountTroopsName = string.Format("{0}/{1}", result.CountTroops, data.TotalCountTroops);

	        // labelMap has titles for these three statuses only.
	        var labelMap = new Dictionary<Map.AssaultStatus, string>
	        {
		        {Map.AssaultStatus.InBattle, _localizationManager.Get("march_in_battle")},
		        {Map.AssaultStatus.GatheringForces, _localizationManager.Get("storm_time_to_start")},
		        {Map.AssaultStatus.GoesToTarget, _localizationManager.Get("storm_time_to_travel")}
	        };

			// The status label is looked up once: labelMap already holds localized text, and that
			// text is used as it is.
			result.TimerTitleLabel = labelMap[data.Status];

			UpdateAssaultProgress(result);
        }
		#endregion

		public void UpdateAssaultProgress(AssaultClanModel result)
		{
			// In battle, progress, remaining time and the change flag are left as they were.
			if (result.Info.Status == Map.AssaultStatus.InBattle)
			{
				return;
			}

			var now = TimeManager.unscaledTime;
			var progressDifference = now - result.Info.CreatedTime;
			
			// Progress is elapsed time over duration, clamped to 0..1: created at 100, duration 60
			// and now 115 give 0.25, shown as 0.75 while gathering forces.
			result.Progress = Mathf.Clamp01((float)(progressDifference / result.Info.DurationTime));

			// Инвертируем вид прогресс бара:
			if (result.Info.Status == Map.AssaultStatus.GatheringForces)

				result.Progress = 1f - result.Progress;

		    // Remaining time is duration minus elapsed; in that example it is 45.
		    result.LabelRemainingTime = _timeFormat.BuildFormat(result.Info.DurationTime - progressDifference, false, true, true, true, true);

			result.SetChanged();
		}
		#endregion
	}
}
