/*
 * Holds a campaign mission's quests and reports the mission as complete when every quest is
 * completed.
 */
using Net.Summary;

namespace Net.Summary {
	public class CampainMissionSummary {
		public int id;

		public QuestSummary[] quests;


		public bool MissionComplete {
			get {
				if (quests == null) {
					return false;
				}

				int completedQuests = 0;
				foreach (var quest in quests) {
					if (quest.completed) {
						completedQuests++;
					}
				}

				// An empty quest array gives 0 == 0 and so counts as complete, while a null array
				// gives false.
				return completedQuests == quests.Length;
			}
		}
	}
}
