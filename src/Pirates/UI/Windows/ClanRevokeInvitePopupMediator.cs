/*
 * Drives a confirmation popup for revoking a join request to a clan. Mediate and UnMediate attach
 * and detach the view's CONFIRM and CANCEL events. ShowStart reads the clan id, Gerb and clan name
 * from ClanRevokeInvitePopupData, fills the view with localized texts and keeps the id.
 * ConfirmHandler passes that id to ClanManager.RevokeJoinRequest and closes the popup, while
 * cancel only closes it.
 */
using Pirates.Managers;

namespace Pirates.UI.Windows
{
    public class ClanRevokeInvitePopupMediator : BaseWindowMediator<ClanRevokeInvitePopupView>
    {
        [Injection.Inject]
        private GerbManager _gerbManager;
        [Injection.Inject]
        private LocalizationManager _localize;
        [Injection.Inject]
        private ClanManager _clanManager;

        private int _clanId;

        public ClanRevokeInvitePopupMediator() { }

        public override void Mediate(object value)
        {
            base.Mediate(value);

            Target.CONFIRM += ConfirmHandler;
            Target.CANCEL += CancelHandler;
        }

        public override void UnMediate()
        {
            Target.CONFIRM -= ConfirmHandler;
            Target.CANCEL -= CancelHandler;

            base.UnMediate();
        }

        public override void ShowStart()
        {
            base.ShowStart();

            ClanRevokeInvitePopupData data = Data as ClanRevokeInvitePopupData;
            // Without popup data the method returns before storing an id, so _clanId keeps its
            // earlier value (0 on a fresh instance) and no content is set.
            if (data == null)
                return;

            _clanId = data.ClanId;

            Target.TitleLabel = _localize.Get("warning");

            ClanRevokeInviteEntity entity = new ClanRevokeInviteEntity();
            entity.TitleConfirm = _localize.Get(UIText.ClanConfirmText);
            entity.Gerb = _gerbManager.GetGerb(data.Gerb);
            entity.ClanName = data.ClanName;
            entity.Cancel = _localize.Get(UIText.Cancel);
            entity.Confirm = _localize.Get("confirm");
            Target.SetContent(entity);
        }

        private void ConfirmHandler()
        {
            _clanManager.RevokeJoinRequest(_clanId);
            Close(false);
        }

        private void CancelHandler()
        {
            Close(false);
        }
    }
}
