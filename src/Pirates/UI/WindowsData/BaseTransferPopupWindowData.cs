/*
 * Immutable data for the transfer popup: an Id and an archipelago name, both fixed at
 * construction.
 */
using Pirates.Managers;

namespace Pirates.UI.WindowsData
{
    public sealed class BaseTransferPopupWindowData : WindowData
    {
        /// <summary>
        /// Storage key under which the popup mediator's Cancel records the Id.
        /// </summary>
        public const string kTransferInfoKey = "transferInfo";

        public readonly int Id;
        public readonly string ArchipelagoName;

        public BaseTransferPopupWindowData(int id, string archipelagoName)
        {
            Id              = id;
            ArchipelagoName = archipelagoName;
        }
    }
}
