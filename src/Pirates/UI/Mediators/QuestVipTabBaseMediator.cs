/*
 * Quest tab mediator for quest type 2, using reset variant 3.
 */
namespace Pirates.UI.Mediators
{
    public class QuestVipTabBaseMediator : QuestTabBaseMediator
	{
        public override int QuestType
        {
            get { return 2; }
        }
    }
}
