/*
 * Stores the texts, icon, owner id and two visibility flags that a report's hero panel is filled
 * from. It only holds values set by its creator and does no checking or formatting.
 */
using UnityEngine;

namespace Pirates.UI.Entity
{
	public class ReportHeroEntity
	{
		public int OwnerId{ get; set; }
		public string Title{ get; set; }
		public string Name{ get; set; }
		public AsyncSprite Icon{ get; set; }
		public string LevelTitleText{ get; set; }
		public string LevelValueText{ get; set; }
		public string ExperienceTitleText{ get; set; }
		public string ExperienceValueText{ get; set; }
		public string ExperienceBattleTitleText{ get; set; }
		public string ExperienceBattleValueText{ get; set; }
		public string ErrorLabel{ get; set; }
		public bool MainContainerEnable{ get; set; }
		public bool ErrorContainerEnable{ get; set; }

	}
}
