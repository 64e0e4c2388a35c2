/*
 * Checks an incoming ShopCategoriesSummary and logs a notice when the summary or its list is null.
 */
using Injection;
using Pirates.Managers;
using Common.Utilities;
using Summary.Shop;

namespace Net.NetCommands.Shop
{
    public class UnwatchedShopCategoriesCommand : INetCommand, INetCommand<ShopCategoriesSummary>
    {
        [Inject] private IWindowsManager _windowsManager;

        public void Execute(ShopCategoriesSummary data)
        {
            if (data == null || data.list == null)
            {
                Logger.Log("UnwatchedShopCategoriesCommand not receive data");
                return;
            }
        }
    }
}
