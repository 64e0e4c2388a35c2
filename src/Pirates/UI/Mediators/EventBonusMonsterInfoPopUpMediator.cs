/*
 * Inherits all event bonus pop-up behaviour without adding or overriding anything.
 */
namespace Pirates.UI.Mediators
{
    public sealed class EventBonusMonsterInfoPopUpMediator : EventBonusInfoPopUpMediator
    {

    }
}
