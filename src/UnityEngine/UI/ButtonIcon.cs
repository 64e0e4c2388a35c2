/*
 * Button with an image whose sprite can be set directly or asynchronously. Awake resolves the
 * Button and the Image from this object, then from its children including inactive ones, and marks
 * the image layout dirty. Both sprite setters ignore null, so the current sprite stays. It also
 * runs in edit mode.
 */
using UnityEngine;
using Pirates.UI;

namespace UnityEngine.UI
{
    [ExecuteInEditMode()]
    public class ButtonIcon : ButtonBehaviour
    {
        [SerializeField]
        Button _button;

        [SerializeField]
        Graphic _image;

        void Awake()
        {
            if (this._button == null)
                this._button = this.GetComponent<Button>();
            if (this._button == null)
                this._button = this.GetComponentInChildren<Button>(true);

            if (this._image == null)
                this._image = this.GetComponent<Image>();
            if (this._image == null)
                this._image = this.GetComponentInChildren<Image>(true);

            // Needs a serialized Graphic or an Image on this object or below it.
            this._image.SetLayoutDirty();
        }

        public Sprite nativeSprite
        {
            get { return UIUtils.GetSprite(this._image); }
            set
            {
                if (value == null)
                {
                    return;
                }

                UIUtils.SetSprite(_image, value);
            }
        }

        public AsyncSprite sprite
        {
            get { return AsyncImageUtils.GetSprite(this._image); }
            set
            {
                if (value == null)
                {
                    return;
                }

                AsyncImageUtils.SetSprite(this._image, value);
            }
        }

        /// <summary>
        /// Base event subscription uses the Button on this object, else the serialized or found
        /// one, which may sit on a child.
        /// </summary>
        protected override Button Button
        {
            get
            {
                Button button = base.Button;
                return button != null ? button : this._button;
            }
        }

        public virtual Graphic image
        {
            get { return this._image; }
        }

        /// <summary>
        /// Hides the base onClick and reads _button directly; the base OnClick event goes through
        /// the Button override instead, which prefers a Button on this object.
        /// </summary>
        public Button.ButtonClickedEvent onClick
        {
            get { return this._button.onClick; }
        }
    }
}
