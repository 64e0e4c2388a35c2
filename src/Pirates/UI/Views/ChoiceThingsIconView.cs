/*
 * Displays one rune cell of an item row as an async icon plus a lock marker. Each property reads
 * or toggles its serialized element and does nothing when that element is not assigned, and its
 * getter then returns null or false.
 */
using System;
using Pirates.UI.Entity;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views {
    public class ChoiceThingsIconView : MonoBehaviour, IDisposable {
        [SerializeField] private ImageOverride _icon;
        [SerializeField] private Image _background;
        [SerializeField] private Image _lockedIcon;

        /// <summary>
        /// The icon object is shown only when the data brought a sprite; Locked follows the entity.
        /// </summary>
        public void SetData(ChoiceThingIconEntity data) {
            IconSprite = data.IconSprite;
            ShowIcon = IconSprite != null;
            Locked = data.Locked;
        }

        /// <summary>
        /// Clears the sprite and shows the lock marker, leaving the icon object's active state as
        /// SetData set it.
        /// </summary>
        public void Dispose() {
            IconSprite = null;
            Locked = true;
        }

        /// <summary>
        /// Destroys this view's whole GameObject, not only its content.
        /// </summary>
        public void Destroy() {
            DestroyObject(gameObject);
        }

        /// <summary>
        /// Gets and sets the sprite through AsyncImageUtils on the ImageOverride.
        /// </summary>
        public AsyncSprite IconSprite {
            get {
                if(_icon != null) {
                    return AsyncImageUtils.GetSprite(_icon);
                }
                return null;
            }

            set {
                if(_icon != null) {
                    AsyncImageUtils.SetSprite(_icon, value);
                }
            }
        }

        public bool ShowIcon {
            get {
                if(_icon != null) {
                    return _icon.gameObject.activeSelf;
                }
                return false;
            }

            set {
                if(_icon != null) {
                    _icon.gameObject.SetActive(value);
                }
            }
        }

        public bool Locked {
            get {
                if(_lockedIcon != null) {
                    return _lockedIcon.gameObject.activeSelf;
                }
                return false;
            }
            set {
                if(_lockedIcon != null) {
                    _lockedIcon.gameObject.SetActive(value);
                }
            }
        }
    }
}
