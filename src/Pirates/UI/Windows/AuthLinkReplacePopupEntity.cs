/*
 * Holds every string and sprite for the account-replace popup. Fields with FB in the name describe
 * the linked account taken from the summary, the others describe the current player, and the rest
 * are hint, button and warning texts. AuthLinkReplacePopupMediator fills the entity in ShowStart,
 * and AuthLinkReplacePopupView.SetContent copies each field to its label.
 */
using Pirates.Types;
using UnityEngine;

namespace Pirates.UI.Windows
{
    public class AuthLinkReplacePopupEntity
    {
        public string HintTopText;
        public string TitleFBText;
        public AsyncSprite SocialIcon;
        public AsyncSprite AvatarFBImage;
        public string UserNameFBText;
        public string PowerFBText;
        public string PowerValueFBText;
        public string LevelFBText;
        public string LevelValueFBText;
        public string IslandFBText;
        public string IslandValueFBText;
        public string StartFBText;
        public string StartValueFBText;
        public string DataLinkFBText;
        public string DataLinkValueFBText;
        public string HintText;
        public string TitleText;
        public AsyncSprite AvatarImage;
        public string UserNameText;
        public string PowerText;
        public string PowerValueText;
        public string LevelText;
        public string LevelValueText;
        public string IslandText;
        public string IslandValueText;
        public string StartText;
        public string StartValueText;
        public string DataLinkText;
        public string DataLinkValueText;
        public string RewriteText;
        public string CancelText;
        public string Warning;
    }
}
