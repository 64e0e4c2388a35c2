/*
 * Observable model carrying the confirmation text shown by the transfer popup.
 */
using Core;

namespace Pirates.UI.Models
{
    public sealed class BaseTransferPopupModel : Observable
    {
        public string ConfirmationText { get; internal set; }
    }
}
