/*
 * Plain holder of a confirm title, a Gerb entity, a clan name and cancel and confirm texts for a
 * popup view.
 */
namespace Pirates.UI.Windows
{
    public class ClanRevokeInviteEntity
    {
        public string TitleConfirm;

        public GerbEntity Gerb;
        
        public string ClanName;

        public string Cancel;

        public string Confirm;
    }
}
