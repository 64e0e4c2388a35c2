/*
 * Window view that shows a hero picture by handing a HeroAvatarEntity to its serialized
 * HeroAvatarView, which it also exposes.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Pirates.UI.Entity;

namespace Pirates.UI.Views
{
    public class PlayerAvatarWindowView : LocalizedWindowView
    {
        [SerializeField]
        private HeroAvatarView _heroAvatarView;

        public HeroAvatarView AvatarView
        {
            get { return _heroAvatarView; }
        }

        public void SetData(HeroAvatarEntity data)
        {
            _heroAvatarView.SetData(data);
        }

        #region Implementation of ILocalizedComponent

        public override IEnumerable<ALocalizedField> LocalizedFields
        {
            // Passing true includes inactive children, so fields on hidden parts of the window are
            // localized too.
            get { return GetComponentsInChildren<ALocalizedField>(true); }
        }

        #endregion
    }
}
