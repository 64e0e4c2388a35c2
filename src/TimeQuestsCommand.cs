/*
 * Stores the quests info from a server message by assigning it to QuestManager.QuestsInfo.
 */
using Pirates.Managers;
using Records.Initialization;

public class TimeQuestsCommand : Net.INetCommand<QuestsInfo> 
{
	[Injection.Inject]
	private QuestManager _questManager;

	public void Execute(QuestsInfo data)
	{
		_questManager.QuestsInfo = data;
	}
}
