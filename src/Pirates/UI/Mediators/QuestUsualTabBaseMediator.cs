/*
 * Quest tab mediator for quest type 0, using reset item variant 1.
 */
namespace Pirates.UI.Mediators
{
    public class QuestUsualTabBaseMediator : QuestTabBaseMediator
    {
        public override int QuestType
        {
            get
            {
                return 0;
            }
        }
    }
}
