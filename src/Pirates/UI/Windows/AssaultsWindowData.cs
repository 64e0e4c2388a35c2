/*
 * Carries the clicked assault row's model to the assaults window that the clan assaults list
 * opens.
 */
using Pirates.Managers;
using Pirates.UI.Models;

namespace Pirates.UI.Windows
{
    public sealed class AssaultsWindowData : WindowData
    {
        public readonly AssaultClanModel AssaultClan;

        public AssaultsWindowData(AssaultClanModel assaultClan)
        {
            AssaultClan = assaultClan;
        }
    }
}
