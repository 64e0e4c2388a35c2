/*
 * Shows one parameter row of an item: a name, a value text and an optional icon taken from a
 * ChoiseThingParamEntity. SetData copies all three, Dispose blanks them, and every accessor skips
 * elements that are not assigned.
 */
using System;
using Pirates.UI.Entity;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views {
    public class ChoiceThingsParamView : MonoBehaviour, IDisposable {
        [SerializeField] private Text _paramName;
        [SerializeField] private Text _paramValue;
        [SerializeField] private Image _icon;

        /// <summary>
        /// A null text or sprite in the entity is passed on to the element as it is.
        /// </summary>
        public void SetData(ChoiseThingParamEntity data) {
            Name = data.Key;
            Value = data.Text;
            IconSprite = data.IconSprite;
        }

        /// <summary>
        /// Resets both texts to empty strings and the sprite to null so the row keeps nothing from
        /// its last data.
        /// </summary>
        public void Dispose() {
            Name = string.Empty;
            Value = string.Empty;
            IconSprite = null;
        }

        public void Destroy() {
            DestroyObject(gameObject);
        }

        public string Name {
            get {
                if(_paramName != null) {
                    return _paramName.text;
                }
                return null;
            }

            set {
                if(_paramName != null) {
                    _paramName.text = value;
                }
            }
        }

        public string Value {
            get {
                if(_paramValue != null) {
                    return _paramValue.text;
                }
                return null;
            }

            set {
                if(_paramValue != null) {
                    _paramValue.text = value;
                }
            }
        }

        /// <summary>
        /// Write-only. After setting the sprite it calls SetNativeSize, so the image takes the size
        /// of the sprite it holds at that moment.
        /// </summary>
        public AsyncSprite IconSprite {
            set {
                if(_icon != null) {
                    AsyncImageUtils.SetSprite(_icon, value);
                    _icon.SetNativeSize();
                }
            }
        }
    }
}
