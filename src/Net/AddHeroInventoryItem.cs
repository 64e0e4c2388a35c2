/*
 * Adds one item to the hero inventory through HeroInventoryManager.AddInventoryItem, passing true
 * as its second argument.
 */
using Common.Data;
using Net;
using Pirates.Managers;

namespace Net
{
    public class AddHeroInventoryItem : INetCommand, INetCommand<IdLevelObjectId>
    {
        [Injection.Inject]
        HeroInventoryManager _heroInventoryManager;


        public AddHeroInventoryItem()
        {
        }

        public void Execute(IdLevelObjectId data)
        {
            // A null payload is dropped before the inventory manager is touched.
            if (data == null)
            {
                return;
            }

            _heroInventoryManager.AddInventoryItem(data, true);
        }
    }
}
