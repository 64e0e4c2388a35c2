/*
 * Adds a serialized background Graphic to ButtonIcon, readable and writable as a plain Sprite
 * through UIUtils or as an AsyncSprite through AsyncImageUtils; unlike ButtonIcon's setters, these
 * pass null through.
 */
using UnityEngine;
using Pirates.UI;

namespace UnityEngine.UI
{
    [ExecuteInEditMode()]
    public class ButtonBackgroundIcon : ButtonIcon
    {
        [SerializeField]
        Graphic _backgroundGraphic;

        public Sprite nativeBackgroundSprite
        {
            get { return UIUtils.GetSprite(this._backgroundGraphic); }
            set { UIUtils.SetSprite(this._backgroundGraphic, value); }
        }

        public AsyncSprite backgroundSprite
        {
            get { return AsyncImageUtils.GetSprite(this._backgroundGraphic); }
            set { AsyncImageUtils.SetSprite(this._backgroundGraphic, value); }
        }
    }
}
