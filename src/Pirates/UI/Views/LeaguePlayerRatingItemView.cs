/*
 * Player variant of a league rating row, which shows the model's Avatar sprite as its avatar.
 */
namespace Pirates.UI.Views {
    using Models;
    using UnityEngine;
    using UnityEngine.UI;

    public sealed class LeaguePlayerRatingItemView : LeagueRatingItemView {
        [SerializeField]
        private ImageOverride _imgIcon;
        
        protected override void SetAvatar(LeagueRatingItemModel model) {
            AsyncImageUtils.SetSprite(_imgIcon, model.Avatar);
        }
    }
}
