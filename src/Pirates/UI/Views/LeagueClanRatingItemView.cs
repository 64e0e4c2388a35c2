/*
 * Clan variant of a league rating row: its avatar is the model's Flag sprite plus a GerbView
 * filled from model.Gerb.
 */
namespace Pirates.UI.Views {
    using Models;
    using UnityEngine;
    using UnityEngine.UI;
    using Windows;

    public sealed class LeagueClanRatingItemView : LeagueRatingItemView {
        [SerializeField]
        private GerbView _gerbView;
        
        [SerializeField]
        private Image _flagImage;
        
        protected override void SetAvatar(LeagueRatingItemModel model) {
            AsyncImageUtils.SetSprite(_flagImage, model.Flag);
            _gerbView.SetContent(model.Gerb);
        }
    }
}
