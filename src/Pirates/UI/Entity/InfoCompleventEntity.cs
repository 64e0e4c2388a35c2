/*
 * Data holder for one info-panel entry: ids and level, texts, two async sprites, button and
 * container flags, two table titles, a list of bonus entries and a state value. It has no logic.
 * Unassigned properties keep the language defaults, so Bonuses and the strings stay null until
 * they are set.
 */
using System.Collections.Generic;

namespace Pirates.UI.Entity
{
	public class InfoCompleventEntity {

		public InfoCompleventEntity ()
		{
		}

		public int Id { get; set;}

		public int Level { get; set;}

	    public int SetId { get; set; }

		public string Title { get; set; }

		public string Description { get; set;}

		public UnityEngine.AsyncSprite IconSprite { get; set;}

		public UnityEngine.AsyncSprite BackgroundSprite { get; set; }

		public string ButtonText { get; set; }

		public string DressedContainerText { get; set; }

		public bool ButtonEnable { get; set;}

        public bool ButtonGrayscale { get; set;}

        public bool DressedContainerEnable { get; set; }

		public string FirstTableTitle { get; set; }

		public string SecondTableTitle { get; set; }

		public List<InfoComplementBonusEntity> Bonuses { get; set;}

		public Types.InfoComplementState State { get; set; }
	}
}
